/*
 * Code-behind for a control that takes a MainVM from its creator and uses it as the DataContext
 * for its bindings.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Controls;

namespace GarnoNex.Views.OtherPipeComponents
{
    public partial class OtherPipeComponentsProductDetailsV : UserControl
    {
        public OtherPipeComponentsProductDetailsV(MainVM mainVM)
        {
            this.InitializeComponent();
            DataContext = mainVM;
        }
    }
}
