/*
 * Hosts the fan-coil product details view with the shared MainVM as its binding context.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.FanCoil
{
    public partial class FanCoilProductDetailsV : UserControl
    {
        public FanCoilProductDetailsV(MainVM mainVM)
        {
            InitializeComponent();
            DataContext = mainVM;
        }
    }
}
