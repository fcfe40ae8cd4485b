/*
 * Code-behind for a WPF user control holding ventilation data fields. Focusing a TextBox selects
 * all of its text, and a first click on an unfocused TextBox only focuses it, so that selection is
 * kept. Pressing Enter moves focus to the next element in tab order. Any focus arriving in the
 * control clears five row remove/copy flags on the current general ventilation variant.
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
    /// VentilationDataGeneralV.xaml 的交互逻辑
    /// </summary>
    public partial class VentilationDataGeneralV : UserControl
    {

        public VentilationDataGeneralV()
        {
            InitializeComponent();
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // Uses OriginalSource rather than sender, so a bubbling focus event from any nested
            // TextBox selects that box's text.
            if (e.OriginalSource is TextBox tb)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks on a TextBox that already holds focus fall through, letting the user place
            // the caret inside the selected text.
            if (sender is TextBox tb && !tb.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                tb.Focus();
            }
        }



        // 在TextBox中按回车键移动焦点
        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // 移动焦点到导航方向（取决于IsTabStop和TabIndex），xaml记得设置IsTabStop为true
                if (e.OriginalSource is UIElement uiElement)
                {
                    // Next follows tab order, so Enter acts like Tab from whichever element raised
                    // the key. For example, Enter in the first field lands in the field with the
                    // next TabIndex.
                    uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                // Handled in the preview phase, so the TextBox never sees Return as a normal key
                // press.
                e.Handled = true;
            }
        }
        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            // With no MainVM, product or ventilation variant in place, no flag is touched.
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
    }
}
