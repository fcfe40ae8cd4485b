using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews;

/// <summary>
///     Interaction logic for ThrowLengthDataAdjV.xaml
/// </summary>
public partial class ThrowLengthDataAdjV : UserControl
{
    public ThrowLengthDataAdjV()
    {
        InitializeComponent();
    }

    //Ensures that thrown data is transferred to the underlying object
    private void L02Value_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Return moves focus to the next element instead of being typed, so a binding that updates
        // on lost focus writes the value to its source.
        if (e.Key == Key.Return)
        {
            if (e.OriginalSource is UIElement uiElement)
            {
                uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            // Marked handled only for Return; other keys reach the text box as usual.
            e.Handled = true;
        }
    }

    //Select entire text in text box once it takes focus
    private void SelectAll(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource is TextBox textBox)
        {
            textBox.SelectAll();
            // Handled so parent elements do not also react to this focus event.
            e.Handled = true;
        }
    }

    //Marks first click at text box as focus not click
    private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is TextBox textBox)
        {
            // An unfocused box swallows the click and just takes focus, so the mouse-up does not
            // replace the select-all with a caret. Once focused, clicks pass through and place the
            // caret.
            if (!textBox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                textBox.Focus();
            }
        }
    }

    //Make escape and del keys work for a grid
    private void AL02PointsGrid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Escape:
                // Escape cancels the pending edit but is not marked handled, so the grid's own
                // Escape handling still runs.
                AL02PointsDataGrid.CancelEdit();
                break;
            case Key.Delete:
            {
                if (AL02PointsDataGrid.SelectedItem != null)
                {
                    if (AL02PointsDataGrid.SelectedItem is KQvL02PointsVM al02Selected)
                    {
                        IEditableCollectionView editableItems = AL02PointsDataGrid.Items;

                        // While a cell is being edited, Delete is left to the editor to remove
                        // characters; a row is removed only outside edit mode.
                        if (!editableItems.IsEditingItem)
                        {
                            // The command gets no parameter, so which row goes depends on the
                            // variant's state, not on this argument.
                            al02Selected.GeneralVentilationVariantVM.RemoveAQvL02Row.Execute(null);

                            //Resetting focus of the grid
                            if (AL02PointsDataGrid.SelectedIndex > -1)
                            {
                                // Moves the current item to the new selection so keyboard
                                // navigation continues from the remaining rows.
                                AL02PointsDataGrid.CurrentItem =
                                    AL02PointsDataGrid.Items[AL02PointsDataGrid.SelectedIndex];
                            }

                            // Handled only after a removal; otherwise Delete reaches the grid's
                            // default handling.
                            e.Handled = true;
                        }
                    }
                }

                break;
            }
        }
    }

    //Updates selected row every time selection changes
    private void AL02PointsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        KQvL02PointsVM selectedRow = null;
        var items = e.AddedItems;
        // A cleared selection adds no items, so the variant's selected row keeps its previous
        // value.
        if (items.Count > 0)
        {
            //Getting last item, depends on added to selected
            selectedRow = (KQvL02PointsVM)items[0];

            if (DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM != null)
                    {
                        if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM
                            generalVentilationVariantVM)
                        {
                            generalVentilationVariantVM.SelectedAL02PointsRow = selectedRow;

                            generalVentilationVariantVM.CheckIfAL02PointsButtonsEnabled();
                        }
                    }
                }
            }
        }
    }

    //Adds a row, focuses on new row and selects it for input
    private void AddKQvL02Row_Click(object sender, RoutedEventArgs e)
    {
        // DataContext must be a MainVM here; the hard cast throws otherwise.
        var mainVM = (MainVM)DataContext;
        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
        {
            if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM)
            {
                //Adding row with default sizes for new art
                short defSize = 2;

                if (generalVentilationVariantVM.IsWithExponentL02andQv)
                {
                    defSize = 1;
                }

                generalVentilationVariantVM.AddAL02CurvesRows(defSize);

                //Selecting row after the new one was added

                //Focus to grid
                AL02PointsDataGrid.Focus();

                //Index of the new row
                var index = AL02PointsDataGrid.Items.IndexOf(
                    generalVentilationVariantVM.KQvL02PointsVMs[
                        generalVentilationVariantVM.KQvL02PointsVMs.Count - 1]);
                // The new row is the last one in the variant's collection.
                var cellInfo = new DataGridCellInfo(AL02PointsDataGrid.Items[index], AL02PointsDataGrid.Columns[0]);

                //Set the current cell
                AL02PointsDataGrid.CurrentCell = cellInfo;

                //Ensure the desired row is in view
                AL02PointsDataGrid.ScrollIntoView(AL02PointsDataGrid.Items[index]);

                //To start typing without pressing F2 first
                AL02PointsDataGrid.BeginEdit();

                //Hide validation first time
                generalVentilationVariantVM.KQvL02PointsVMs[
                    generalVentilationVariantVM.KQvL02PointsVMs.Count - 1].ValidationHandler();
            }
        }
    }

    //Checks if delete button should be enabled
    private void AL02PointsDataGrid_GotFocus(object sender, RoutedEventArgs e)
    {
        if (DataContext is MainVM mainVM)
        {
            if (mainVM.CurrentProductVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM
                        generalVentilationVariantVM)
                    {
                        // Remove is disabled first; the check that follows decides whether to
                        // enable it again.
                        generalVentilationVariantVM.IsRemoveAL02PointsRowEnabled = false;

                        generalVentilationVariantVM.CheckIfAL02PointsButtonsEnabled();
                    }
                }
            }
        }
    }

    //Removes row and focuses on table
    private void RemoveKQvL02Row_OnClick(object sender, RoutedEventArgs e)
    {
        // With no selected row nothing is removed, but the grid still gets focus back.
        var selectedRow = AL02PointsDataGrid.SelectedItem as KQvL02PointsVM;

        selectedRow?.GeneralVentilationVariantVM.RemoveAQvL02Row.Execute(null);

        //Resetting focus of the grid
        if (AL02PointsDataGrid.SelectedIndex > -1)
        {
            AL02PointsDataGrid.CurrentItem = AL02PointsDataGrid.Items[AL02PointsDataGrid.SelectedIndex];
        }

        //Focus to grid
        AL02PointsDataGrid.Focus();

        //Focus to selected row
        if (AL02PointsDataGrid.SelectedCells.Count > 0)
        {
            if (AL02PointsDataGrid.SelectedCells[0].Item is DataGridCell cell)
            {
                //Focus table on the selected row
                Keyboard.Focus((DataGridCell)cell.Parent);
            }
        }
    }
}
