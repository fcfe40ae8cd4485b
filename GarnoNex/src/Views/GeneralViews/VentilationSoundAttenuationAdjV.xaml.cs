/*
 * Code-behind for a view with text boxes and a sound attenuation data grid. It reports the grid's
 * selection and focus to the current GeneralVentilationVariantVM, reached through MainVM's current
 * product. Text boxes select all their text on focus, and the first click on an unfocused box only
 * focuses it. A selection change stores the newly added row, or null, as SelectedAdLwRow and then
 * calls CheckIfAttenuationAdjButtonsEnabled. Grid focus sets five remove and copy enable flags to
 * false.
 */
using System.Windows;
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews;

/// <summary>
///     Interaction logic for VentilationSoundAttenuationAdjV.xaml
/// </summary>
public partial class VentilationSoundAttenuationAdjV : UserControl
{
    public VentilationSoundAttenuationAdjV()
    {
        InitializeComponent();
    }

    //Select entire text in text box once it takes focus
    private void SelectAll(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is TextBox textBox)
        {
            textBox.SelectAll();
            e.Handled = true;
        }
    }

    //Marks first click at text box as focus not click
    private void OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        var tb = sender as TextBox;

        if (tb != null)
        {
            if (!tb.IsKeyboardFocusWithin)
            {
                // Handling the first press keeps the click from moving the caret, so the
                // select-all done on focus is kept.
                e.Handled = true;
                tb.Focus();
            }
        }
    }

    //Update selected data every time selection is changed
    private void SoundAttenuationAdjDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Stays null when AddedItems is empty, for example when the selection is cleared.
        // SelectedAdLwRow is then reset to null rather than kept.
        QvDpLwPointsGeneralVM selectedRow = null;

        var items = e.AddedItems;
        if (items.Count > 0)
        {
            //Getting last item, depends on added to selected
            selectedRow = (QvDpLwPointsGeneralVM)items[0];
        }

        // Runs on every selection change, including removals, as long as MainVM, the product and a
        // GeneralVentilationVariantVM variant are present.
        if (DataContext is MainVM mainVM)
        {
            if (mainVM.CurrentProductVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM
                        generalVentilationVariantVM)
                    {
                        generalVentilationVariantVM.SelectedAdLwRow = selectedRow;

                        generalVentilationVariantVM.CheckIfAttenuationAdjButtonsEnabled();
                    }
                }
            }
        }
    }

    //Resets all buttons is set to unavailable
    private void SoundAttenuationAdjDataGrid_GotFocus(object sender, RoutedEventArgs e)
    {
        // Expects DataContext to be a MainVM because of the direct cast; the null checks then
        // guard only the product and its variant.
        var mainVM = (MainVM)DataContext;
        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
        {
            if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM)
            {
                // Sets the flags to false directly. CheckIfAttenuationAdjButtonsEnabled is not
                // called here and runs only on the next selection change.
                generalVentilationVariantVM.IsRemoveQvDpLwRowEnabled = false;
                generalVentilationVariantVM.IsCopyQvDpLwRowEnabled = false;
                generalVentilationVariantVM.IsRemoveKoctRowEnabled = false;
                generalVentilationVariantVM.IsCopyKoctRowEnabled = false;
                generalVentilationVariantVM.IsRemoveADpCurvesRowEnabled = false;
            }
        }
    }
}
