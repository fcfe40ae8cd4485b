/*
 * Code-behind for a WPF user control that handles three kinds of routed events. When focus
 * arrives, it turns off five row remove/copy flags on the current general ventilation variant.
 * When a TextBox gets focus, it selects all of its text. A first mouse press on an unfocused
 * TextBox only moves focus to it, so the press does not reposition the caret and undo that
 * selection.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// RBGroupFlowDamperV.xaml 的交互逻辑
    /// </summary>
    public partial class RBGroupFlowDamperV : UserControl
    {

        public RBGroupFlowDamperV()
        {
            InitializeComponent();
        }
        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            // Each link of the chain is checked. Any other DataContext, a missing product or
            // variant, or a variant of another type makes the handler do nothing.
            if (this.DataContext is MainVM mainVM && mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null
                && mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
            {
                variantVM.IsRemoveQvDpLwRowEnabled = false;
                variantVM.IsCopyQvDpLwRowEnabled = false;
                variantVM.IsRemoveADpCurvesRowEnabled = false;
                variantVM.IsRemoveKoctRowEnabled = false;
                variantVM.IsCopyKoctRowEnabled = false;
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox tb)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox tb && !tb.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                tb.Focus();
            }
        }
    }
}
