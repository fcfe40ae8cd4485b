/*
 * Handles keyboard, mouse and focus events for text boxes and a points data grid, and passes grid
 * selection and edit results to the current GeneralVentilationVariantVM, reached through MainVM's
 * current product. Return is caught early and turned into a move to the next element, so a value
 * being edited is written as focus leaves. Text boxes select all their text when they take focus,
 * and the first click on an unfocused box only focuses it. Grid focus, selection and committed
 * edits each call CheckIfQvL02PointsButtonsEnabled; only the edit-commit path passes true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews;

/// <summary>
///     Interaction logic for ThrowLengthDataNonAdjV.xaml
/// </summary>
public partial class ThrowLengthDataNonAdjV : UserControl
{
    public ThrowLengthDataNonAdjV()
    {
        InitializeComponent();
    }

    //Ensures that thrown data is transferred to the underlying object
    private void L02Value_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Only Return is intercepted; every other key reaches the control unchanged.
        if (e.Key == Key.Return)
        {
            if (e.OriginalSource is UIElement uiElement)
            {
                // Focus moves in tab order from the element that raised the event, which may be a
                // child of the sender.
                uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            // Marking the key handled stops Return from reaching the control, even when the source
            // is not a UIElement and focus does not move.
            e.Handled = true;
        }
    }

    //Select entire text in text box once it takes focus
    private void SelectAll(object sender, RoutedEventArgs e)
    {
        // OriginalSource is checked rather than sender, so one handler serves any text box inside
        // the element it is attached to.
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
            // The click is swallowed only when the box does not yet hold keyboard focus; later
            // clicks place the caret normally.
            if (!tb.IsKeyboardFocusWithin)
            {
                // Handling the press stops the default caret placement, so the click does not undo
                // the select-all done on focus.
                e.Handled = true;
                tb.Focus();
            }
        }
    }

    //Ensures that thrown data is transferred to the underlying object
    private void L02PointsGrid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Return is handled the same way for grid cells: it moves to the next element instead of
        // the grid's own Return handling.
        if (e.Key == Key.Return)
        {
            if (e.OriginalSource is UIElement uiElement)
            {
                uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            e.Handled = true;
        }
    }

    //Checks if delete button should be enabled
    private void L02PointsGrid_GotFocus(object sender, RoutedEventArgs e)
    {
        // MainVM, CurrentProductVM and CurrentVariantVM must all be present and the variant must
        // be a GeneralVentilationVariantVM; otherwise the handler does nothing.
        if (DataContext is MainVM mainVM)
        {
            if (mainVM.CurrentProductVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM
                        generalVentilationVariantVM)
                    {
                        generalVentilationVariantVM.CheckIfQvL02PointsButtonsEnabled(false);
                    }
                }
            }
        }
    }

    //Updates selected row every time selection changes
    private void L02PointsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        QvL02PointsVM selectedRow = null;
        var items = e.AddedItems;
        // When AddedItems is empty, for example when the selection is cleared,
        // SelectedQvL02PointsRow keeps its previous value. Otherwise items[0] is cast directly, so
        // the grid's rows must be QvL02PointsVM.
        if (items.Count > 0)
        {
            //Getting last item, depends on added to selected

            selectedRow = (QvL02PointsVM)items[0];

            if (DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM != null)
                    {
                        if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM
                            generalVentilationVariantVM)
                        {
                            generalVentilationVariantVM.SelectedQvL02PointsRow = selectedRow;

                            generalVentilationVariantVM.CheckIfQvL02PointsButtonsEnabled(false);
                        }
                    }
                }
            }
        }
    }

    //Ensures a check if delete button should be enabled
    private void QvL02PointsDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
        var grid = sender as DataGrid;

        //Must be committed via ui thread
        grid.Dispatcher.BeginInvoke(new Action(() =>
        {
            // The commit is queued on the Dispatcher so that it runs after the current edit-ending
            // sequence has finished. Committing the whole row first lets the button check below
            // see the edited values.
            grid.CommitEdit(DataGridEditingUnit.Row, true);

            if (DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM != null)
                    {
                        if (mainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM
                            generalVentilationVariantVM)
                        {
                            // Passes true here, unlike the focus and selection handlers, which
                            // pass false.
                            generalVentilationVariantVM.CheckIfQvL02PointsButtonsEnabled(true);
                        }
                    }
                }
            }
        }));
    }
}
