/*
 * Code-behind for a WPF user control whose handlers work the same way as the flow damper group's.
 * On focus, they reset five row remove/copy flags on the current general ventilation variant.
 * Focusing a TextBox selects all of its text, and a first click on an unfocused TextBox only gives
 * it focus, so the selection survives.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// RBGroupOtherDuctComponentV.xaml 的交互逻辑
    /// </summary>
    public partial class RBGroupOtherDuctComponentV : UserControl
    {

        public RBGroupOtherDuctComponentV()
        {
            InitializeComponent();
        }
        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            // The handler acts only when the DataContext is a MainVM whose current product holds a
            // GeneralVentilationVariantVM; in every other case it is silently ignored.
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
                // Marking the press handled before calling Focus stops the TextBox from placing
                // the caret. Once focus is inside, later clicks pass through and position the
                // caret normally.
                e.Handled = true;
                tb.Focus();
            }
        }
    }
}
