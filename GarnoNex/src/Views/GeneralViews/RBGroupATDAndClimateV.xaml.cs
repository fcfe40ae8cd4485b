/*
 * Code-behind for a user control that turns off the current general ventilation variant's row
 * remove and copy options when focus enters it. It also makes text boxes select their whole text
 * and take focus on the first click.
 */
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for RBGroupATDAndClimateV.xaml
    /// </summary>
    public partial class RBGroupATDAndClimateV : UserControl
    {
        public RBGroupATDAndClimateV()
        {
            InitializeComponent();
        }

        private void General_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            MainVM viewModel = DataContext as MainVM;
            // Any link in this chain may be null, for example before a product or variant is
            // chosen, and then nothing changes.
            if (viewModel != null && viewModel.CurrentProductVM!=null && viewModel.CurrentProductVM.CurrentVariantVM!=null)
            {
                // Variants of other types are left unchanged.
                ViewModels.VariantViewModels.GeneralVentilationVariantVM variant = viewModel.CurrentProductVM.CurrentVariantVM as ViewModels.VariantViewModels.GeneralVentilationVariantVM;
                if (variant!=null)
                {
                    variant.IsRemoveQvDpLwRowEnabled = false;
                    variant.IsCopyQvDpLwRowEnabled = false;
                    variant.IsRemoveADpCurvesRowEnabled = false;
                    variant.IsRemoveKoctRowEnabled = false;
                    variant.IsCopyKoctRowEnabled = false;
                }
            }
        }
        
        private void SelectAll(object sender, System.Windows.RoutedEventArgs e)
        {
            // The event can bubble up from an inner element, so the original source is checked
            // rather than the sender.
            TextBox tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
            {
                if (!tb.IsKeyboardFocusWithin)
                {
                    // Marking the first click handled stops it from placing the caret and undoing
                    // a select-all that runs on focus. Later clicks on an already focused box pass
                    // through.
                    e.Handled = true;
                    tb.Focus();
                }
            }
        }
    }
}
