/*
 * Two constructors: the parameterless one leaves the DataContext to be inherited, while the other
 * makes the given MainVM the binding source.
 */
namespace GarnoNex.Views.AirTerminalDevices
{
    using GarnoNex.ViewModels.GeneralViewModels;
    using System.Windows.Controls;

    public partial class ATDProductDetailsV : UserControl
    {
        public ATDProductDetailsV()
        {
            this.InitializeComponent();
        }

        public ATDProductDetailsV(MainVM mainVM)
        {
            this.InitializeComponent();
            this.DataContext = mainVM;
        }
    }
}
