/*
 * Code-behind for a user control with text boxes. When the control gets focus and the variant is a
 * GeneralVentilationVariantVM, it switches off the row remove and copy buttons for the Qv(Dp) LW,
 * custom curve and custom Koct tables. A text box's whole text is selected on the routed event,
 * and the first mouse press on an unfocused box only gives it focus.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TextBox = System.Windows.Controls.TextBox;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for RBGroupFireDamperV.xaml
    /// </summary>
    public partial class RBGroupFireDamperV : UserControl
    {
        public RBGroupFireDamperV()
        {
            InitializeComponent();
        }

        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            var mainVM = this.DataContext as MainVM;

            if (mainVM != null)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    // Variants of any other type leave every flag unchanged.
                    if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM gvVariant)
                    {
                        // Qv(Dp) LW
                        gvVariant.IsRemoveQvDpLwRowEnabled = false;
                        // The curves table has only a remove flag here; the other two tables also
                        // lose copy.
                        gvVariant.IsCopyQvDpLwRowEnabled = false;
                        
                        // CUSTOM CURVES
                        gvVariant.IsRemoveADpCurvesRowEnabled = false;

                        // CUSTOM KOCT
                        gvVariant.IsRemoveKoctRowEnabled = false;
                        gvVariant.IsCopyKoctRowEnabled = false;
                    }
                }
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // Uses OriginalSource, so the handler acts for any text box the event came from inside
            // this control.
            TextBox textBox = e.OriginalSource as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// While the box lacks keyboard focus, the press is marked handled so the text box never
        /// handles it and cannot reset the selection.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }
    }
}
