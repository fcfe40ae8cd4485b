/*
 * A user control's code-behind that handles focus and text selection. When part of it gains focus
 * while the main view model's current variant is a general-ventilation variant, it turns off that
 * variant's row copy and remove flags. Its text boxes take focus on the first click and select all
 * their text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    ///     Interaction logic for RBGroupClimateV.xaml
    /// </summary>
    public partial class RBGroupClimateV
    {
        public RBGroupClimateV()
        {
            InitializeComponent();
        }

        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            // Matches only if DataContext is a MainVM whose current product and variant are
            // non-null and the variant is a GeneralVentilationVariantVM. Otherwise nothing
            // changes.
            if (this.DataContext is MainVM { CurrentProductVM.CurrentVariantVM: GeneralVentilationVariantVM currentVariant })
            {
                currentVariant.IsRemoveQvDpLwRowEnabled = false;
                currentVariant.IsCopyQvDpLwRowEnabled = false;
                currentVariant.IsRemoveADpCurvesRowEnabled = false;
                currentVariant.IsRemoveKoctRowEnabled = false;
                currentVariant.IsCopyKoctRowEnabled = false;
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // Acts on the TextBox that raised the routed event, even when the handler sits on a
            // parent. Marking it handled stops it from being handled again higher up.
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not TextBox textBox) return;
            // If the text box is not yet focused, give it the focus and
            // stop further processing of this click event.
            if (textBox.IsKeyboardFocusWithin) return;
            // The click never reaches the box's own mouse handling, so focusing is its only
            // effect. A later click on the focused box is not intercepted.
            e.Handled = true;
            textBox.Focus();
        }
    }
}
