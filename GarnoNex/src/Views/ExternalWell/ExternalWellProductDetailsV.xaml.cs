/*
 * Code-behind for the external-well product details view, which binds to the MainVM passed to its
 * constructor.
 */
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.ExternalWell
{
    public partial class ExternalWellProductDetailsV
    {
        public ExternalWellProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            DataContext = mainVM;
        }
    }
}
