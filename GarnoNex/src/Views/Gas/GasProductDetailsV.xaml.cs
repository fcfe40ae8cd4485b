/*
 * Code-behind for the gas product details view, which binds to the MainVM passed to its
 * constructor.
 */
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.Gas
{
    public partial class GasProductDetailsV
    {
        public GasProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            DataContext = mainVM;
        }
    }
}
