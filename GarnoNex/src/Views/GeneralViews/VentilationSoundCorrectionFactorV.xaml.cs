/*
 * Code-behind for a correction factor view. Text boxes select all their text on focus, the first
 * click on an unfocused box only focuses it, and grid focus sets five remove and copy enable flags
 * on the current GeneralVentilationVariantVM to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews;

/// <summary>
///     Interaction logic for VentilationSoundCorrectionFactorV.xaml
/// </summary>
public partial class VentilationSoundCorrectionFactorV : UserControl
{
    public VentilationSoundCorrectionFactorV()
    {
        InitializeComponent();
    }

    //Select entire text in text box once it takes focus
    private void SelectAll(object sender, RoutedEventArgs e)
    {
        // Uses OriginalSource, so any text box inside the element carrying this handler is
        // covered.
        if (e.OriginalSource is TextBox textBox)
        {
            textBox.SelectAll();
            e.Handled = true;
        }
    }

    //Marks first click at text box as focus not click
    private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        var tb = sender as TextBox;

        if (tb != null)
        {
            // Only the first click on an unfocused box is swallowed, which keeps the select-all;
            // later clicks place the caret.
            if (!tb.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                tb.Focus();
            }
        }
    }

    //Resets all buttons is set to unavailable
    private void SoundCorrectionFactorGrid_GotFocus(object sender, RoutedEventArgs e)
    {
        // Expects DataContext to be a MainVM. Nothing changes unless the current variant is a
        // GeneralVentilationVariantVM.
        var mainVM = (MainVM)DataContext;
        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
        {
            if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM)
            {
                generalVentilationVariantVM.IsRemoveQvDpLwRowEnabled = false;
                generalVentilationVariantVM.IsCopyQvDpLwRowEnabled = false;
                generalVentilationVariantVM.IsRemoveKoctRowEnabled = false;
                generalVentilationVariantVM.IsCopyKoctRowEnabled = false;
                generalVentilationVariantVM.IsRemoveADpCurvesRowEnabled = false;
            }
        }
    }
}
