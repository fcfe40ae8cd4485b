/*
 * Code-behind whose constructor binds the control to the supplied MainVM by making it the
 * DataContext.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.OtherValve
{
    public partial class OtherValveProductDetailsV : UserControl
    {
        public OtherValveProductDetailsV(MainVM mainVM)
        {
            this.InitializeComponent();
            DataContext = mainVM;
        }
    }
}
