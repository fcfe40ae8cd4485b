/*
 * User control whose General_GotFocus handler turns off several row remove and copy flags on the
 * current variant when that variant is a GeneralVentilationVariantVM. The SelectAll and
 * OnPreviewMouseDown handlers make a text box select its text instead of placing the caret.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for RBGroupAirTerminalDeviceV.xaml
    /// </summary>
    public partial class RBGroupAirTerminalDeviceV : UserControl
    {
        public RBGroupAirTerminalDeviceV()
        {
            InitializeComponent();
        }

        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM mainVm = this.DataContext as MainVM;
            // Returns without changes when DataContext is not a MainVM or no product or variant is
            // current; other variant types are left untouched.
            if (mainVm == null || mainVm.CurrentProductVM == null || (mainVm.CurrentProductVM.CurrentVariantVM == null))
                return;
            if (!(mainVm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM currentVariantVm))
                return;
            currentVariantVm.IsRemoveQvDpLwRowEnabled = false;
            currentVariantVm.IsCopyQvDpLwRowEnabled = false;
            currentVariantVm.IsRemoveADpCurvesRowEnabled = false;
            currentVariantVm.IsRemoveKoctRowEnabled = false;
            currentVariantVm.IsCopyKoctRowEnabled = false;

        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            var tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Swallows the first click on an unfocused text box and only focuses it, so the click
            // does not place the caret and clear a selection made on focus; later clicks act
            // normally.
            var tb = sender as TextBox;
            if (tb != null)
            {
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    tb.Focus();
                }
            }
        }
    }
}
