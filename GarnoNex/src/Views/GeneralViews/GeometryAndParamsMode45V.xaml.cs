/*
 * Code-behind for a view that edits the current variant's rectangle ranges and its distinct shape
 * rows, which are shown either in a rectangles grid or in a cylinder grid. Each handler reaches
 * the variant through DataContext as MainVM, then CurrentProductVM, then CurrentVariantVM as
 * CodeStructVariantVM, and most handlers skip their work when any link in that chain is missing.
 * Focus handlers switch the variant's remove-button flags on and off. Each LostKeyboardFocus
 * handler saves the name of the element that receives focus, and the matching LostFocus handler
 * reads that name, so moving focus onto the list's own remove button leaves the button enabled.
 * Add and remove clicks call the variant's row methods and then put focus, selection and the
 * current cell back into the list or grid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.GeneralViews;

/// <summary>
/// Interaction logic for GeometryAndParamsMode45V.xaml
/// </summary>
public partial class GeometryAndParamsMode45V
{
    public GeometryAndParamsMode45V()
    {
        InitializeComponent();
    }

    private void DimensionsDataGrid_GotFocus(object sender, RoutedEventArgs e)
    {
        MainVM mainVM = (MainVM)DataContext;

        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
        {
            CodeStructVariantVM codeStructVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as CodeStructVariantVM;

            if (codeStructVariantVM != null)
            {
                // Once focus is in the dimensions grid, neither the range list nor the shapes grid
                // is active, so both remove buttons are turned off.
                codeStructVariantVM.IsRemoveRectangleRangeRowEnabled = false;
                codeStructVariantVM.IsRemoveRectanglesRowEnabled = false;
            }
        }
    }

    private void RectangleRangeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        RectangleRangeVM rectangleRangeVM = null;
        // The first added item becomes the selected range row; when the selection is cleared,
        // AddedItems is empty and the row is set to null.
        IList<object> items = (IList<object>)e.AddedItems;

        if (items.Count > 0)
        {
            rectangleRangeVM = (RectangleRangeVM)items[0];
        }

        var mainVM = DataContext as MainVM;

        if (mainVM != null && mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
        {
            CodeStructVariantVM codeStructVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as CodeStructVariantVM;

            if (codeStructVariantVM != null)
            {
                codeStructVariantVM.SelectedRectangleRangeRow = rectangleRangeVM;
                // This runs after the new row is stored, so the enable check sees the current
                // selection.
                codeStructVariantVM.CheckIfRectangleRangeButtonsEnabled();
            }
        }
    }

    private void RectangleRangeListBox_GotFocus(object sender, RoutedEventArgs e)
    {
        MainVM mainVM = DataContext as MainVM;

        if (mainVM != null)
        {
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                CodeStructVariantVM codeStructVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as CodeStructVariantVM;

                if (codeStructVariantVM != null)
                {
                    codeStructVariantVM.CheckIfRectangleRangeButtonsEnabled();
                    // While the range list has focus, the shapes-grid remove button stays off, so
                    // only one remove action is available at a time.
                    codeStructVariantVM.IsRemoveRectanglesRowEnabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Holds the Name of the element that last took keyboard focus from the range list; it is empty
    /// until the first focus change, and it is also empty for unnamed elements.
    /// </summary>
    private string focusAfterRectangleRangeList = string.Empty;
    private void RectangleRangeListBox_LostFocus(object sender, RoutedEventArgs e)
    {
        MainVM mainVM = DataContext as MainVM;

        if (mainVM != null)
        {
            CodeStructVariantVM codeStructVariantVM = mainVM.CurrentProductVM?.CurrentVariantVM as CodeStructVariantVM;

            if (codeStructVariantVM != null)
            {
                // If focus went to the element named "RemoveRectangleRangeRow", the flag is left
                // on so that the button's click can still act on the selected row; any other
                // target turns it off.
                if (!focusAfterRectangleRangeList.Equals("RemoveRectangleRangeRow"))
                {
                    codeStructVariantVM.IsRemoveRectangleRangeRowEnabled = false;
                }
            }
        }
    }
    
    private void RectangleRangeListBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // If NewFocus is null or is not a FrameworkElement, the name saved earlier is kept.
        if (e.NewFocus as FrameworkElement != null)
        {
            focusAfterRectangleRangeList = (e.NewFocus as FrameworkElement).Name;
        }
    }

    private void DistinctRectanglesDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        MainVM mainVM = (MainVM)DataContext;

        CodeStructVariantVM codeStructVariantVM = (CodeStructVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
        #region Hotkeys
        switch (e.Key)
        {
            // Enter moves focus to the next element instead of using the grid's default Enter
            // handling, and the key is marked handled.
            case Key.Return:
                if (e.OriginalSource is UIElement element)
                {
                    // Move focus to next cell.
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                e.Handled = true;
                break;

            // Escape cancels the edit in whichever grid holds keyboard focus; the key is not
            // marked handled, so the grid still receives it.
            case Key.Escape:
                if (DistinctRectanglesDataGrid.IsKeyboardFocusWithin)
                {
                    DistinctRectanglesDataGrid.CancelEdit();
                }

                if (DistinctCylinderDataGrid.IsKeyboardFocusWithin)
                {
                    DistinctCylinderDataGrid.CancelEdit();
                }
                break;

            case Key.Delete:
               
                if (DistinctRectanglesDataGrid.IsKeyboardFocusWithin && DistinctRectanglesDataGrid.SelectedItem != null)
                {
                    if (codeStructVariantVM != null)
                    {
                        IEditableCollectionView itemsView = DistinctRectanglesDataGrid.Items;


                        if (!itemsView.IsEditingItem) // to avoid deleting a row when Del key pressed when user edits cell's value
                        {
                            // Both grids use the same RemoveRectanglesRow command, so the grid
                            // only chooses when the command runs.
                            codeStructVariantVM.RemoveRectanglesRow.Execute(null);

                            // In sizing mode 5, if a row is still selected after the removal, it
                            // becomes the current item so that keyboard navigation continues from
                            // that row.
                            if (codeStructVariantVM.IsSizingMode5 && DistinctRectanglesDataGrid.SelectedIndex > -1)
                            {
                                DistinctRectanglesDataGrid.CurrentItem = DistinctRectanglesDataGrid.Items[DistinctRectanglesDataGrid.SelectedIndex];
                            }
                            e.Handled = true;
                        }
                    }
                }

                // This mirrors the rectangles branch for the cylinder grid, which is tied to
                // sizing mode 4.
                if (DistinctCylinderDataGrid.IsKeyboardFocusWithin && DistinctCylinderDataGrid.SelectedItem != null)
                {
                    if (codeStructVariantVM != null)
                    {
                        IEditableCollectionView itemsView = DistinctCylinderDataGrid.Items;

                        if (!itemsView.IsEditingItem)
                        {
                            codeStructVariantVM.RemoveRectanglesRow.Execute(null);

                            if (codeStructVariantVM.IsSizingMode4 && DistinctCylinderDataGrid.SelectedIndex > -1)
                            {
                                DistinctCylinderDataGrid.CurrentItem = DistinctCylinderDataGrid.Items[DistinctCylinderDataGrid.SelectedIndex];
                            }

                            e.Handled = true;
                        }
                    }
                }


                break;
        }

        #endregion
    }

    /// <summary>
    /// Rebuilds SelectedDistinctShapesVMs from the sending grid's SelectedItems, so the same
    /// handler can serve either grid.
    /// </summary>
    private void DistinctRectanglesDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        MainVM mainVM = DataContext as MainVM;

        if (mainVM != null && mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
        {
            CodeStructVariantVM codeStructVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as CodeStructVariantVM;

            if (codeStructVariantVM != null)
            {
                DataGrid datagrid = (DataGrid)sender;

                if (codeStructVariantVM.SelectedDistinctShapesVMs == null)
                {
                    // The collection is created on first use; after that it is cleared in place,
                    // so the variant keeps the same instance.
                    codeStructVariantVM.SelectedDistinctShapesVMs = new System.Collections.ObjectModel.ObservableCollection<ShapeVM>();
                }
                else
                {
                    codeStructVariantVM.SelectedDistinctShapesVMs.Clear();
                }

                foreach (var item in datagrid.SelectedItems)
                {
                    ShapeVM shapeVM = item as ShapeVM;

                    // Selected items that are not ShapeVM are skipped.
                    if (shapeVM != null)
                    {
                        codeStructVariantVM.SelectedDistinctShapesVMs.Add(shapeVM);
                    }
                }

                codeStructVariantVM.CheckIfRectanglesButtonsEnabled();
            }
        }
    }
    
    private void DistinctRectanglesDataGrid_GotFocus(object sender, RoutedEventArgs e)
    {
        MainVM mainVM = (MainVM)DataContext;

        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
        {
            CodeStructVariantVM codeStructVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as CodeStructVariantVM;

            if (codeStructVariantVM != null)
            {
                codeStructVariantVM.CheckIfRectanglesButtonsEnabled();
            }
        }
    }

    /// <summary>
    /// Same role as focusAfterRectangleRangeList, but for the shapes grid.
    /// </summary>
    private string focusAfterRectanglesDataGrid = string.Empty;
    private void DistinctRectanglesDataGrid_LostFocus(object sender, RoutedEventArgs e)
    {
        MainVM mainVM = DataContext as MainVM;

        if (mainVM != null)
        {
            CodeStructVariantVM codeStructVariantVM = mainVM.CurrentProductVM?.CurrentVariantVM as CodeStructVariantVM;

            if (codeStructVariantVM != null)
            {
                // Focus moving to the element named "RemoveRectanglesRow" keeps that button
                // enabled; any other target disables it.
                if (!focusAfterRectanglesDataGrid.Equals("RemoveRectanglesRow"))
                {
                    codeStructVariantVM.IsRemoveRectanglesRowEnabled = false;
                }
            }
        }
    }
    
    private void DistinctRectanglesDataGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (e.NewFocus as FrameworkElement != null)
        {
            focusAfterRectanglesDataGrid = (e.NewFocus as FrameworkElement).Name;
        }
    }

    /// <summary>
    /// Adds a shape row and then starts editing it in whichever grid is shown: the rectangles grid
    /// when it is Visible, otherwise the cylinder grid.
    /// </summary>
    private void AddRectanglesRow_Click(object sender, RoutedEventArgs e)
    {
        var mainVM = DataContext as MainVM;

        if (mainVM != null)
        {
            CodeStructVariantVM codeStructVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as CodeStructVariantVM;

            if (codeStructVariantVM != null)
            {
                codeStructVariantVM.AddRectanglesRow();
            }

            if (DistinctRectanglesDataGrid.Visibility == Visibility.Visible)
            {
                FocusRectanglesDataGrid();
            }
            else
            {
                FocusCylinderDataGrid();
            }

        }
    }

    private void AddRectangleRangeRow_Click(object sender, RoutedEventArgs e)
    {
        var mainVM = DataContext as MainVM;

        if (mainVM != null)
        {
            CodeStructVariantVM codeStructVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as CodeStructVariantVM;

            if (codeStructVariantVM != null)
            {
                codeStructVariantVM.AddRectangleRangeRow();
            }

            // Focusing the list and selecting its last item, the row just added, raises
            // SelectionChanged, which stores that row as SelectedRectangleRangeRow.
            RectangleRangeListBox.Focus();

            var lastItemIndex = RectangleRangeListBox.Items.Count - 1;
            var lastItem = RectangleRangeListBox.Items[lastItemIndex];
            RectangleRangeListBox.SelectedItem = lastItem;
        }
    }
    
    /// <summary>
    /// Scrolls the outer viewer by the wheel delta. For example, an offset of 300 and a Delta of
    /// 120 (one notch up) give a new offset of 180. The event is not marked handled.
    /// </summary>
    private void ScrollViewerSa_PreviewMouseWheel(object sender, MouseWheelEventArgs e) => ScrollViewerSa.ScrollToVerticalOffset(ScrollViewerSa.VerticalOffset - e.Delta);

    #region Distinct Rectangles

    /// <summary>
    /// Puts the grid into editing mode on the first column of its last row: it focuses the grid,
    /// selects the row, sets the current cell, scrolls to it and calls BeginEdit. The current cell
    /// must be set before BeginEdit, because BeginEdit edits the current cell.
    /// </summary>
    private void FocusRectanglesDataGrid()
    {
        
            DistinctRectanglesDataGrid.Focus();
            // The last index is Count - 1, so with 3 items the row at index 2 is used.
            int lastItemIndex = DistinctRectanglesDataGrid.Items.Count - 1;
            var lastItem = DistinctRectanglesDataGrid.Items[lastItemIndex];
            DistinctRectanglesDataGrid.SelectedItem = lastItem;

            DataGridCellInfo cellInfo = new DataGridCellInfo(DistinctRectanglesDataGrid.Items[lastItemIndex],
                DistinctRectanglesDataGrid.Columns[0]);

            DistinctRectanglesDataGrid.CurrentCell = cellInfo;
            DistinctRectanglesDataGrid.ScrollIntoView(DistinctRectanglesDataGrid.Items[lastItemIndex]);
            DistinctRectanglesDataGrid.BeginEdit();

    }

    /// <summary>
    /// Same sequence as FocusRectanglesDataGrid, applied to the cylinder grid.
    /// </summary>
    private void FocusCylinderDataGrid()
    {
        DistinctCylinderDataGrid.Focus();
        int lastItemIndex = DistinctCylinderDataGrid.Items.Count - 1;
        var lastItem = DistinctCylinderDataGrid.Items[lastItemIndex];
        DistinctCylinderDataGrid.SelectedItem = lastItem;

        DataGridCellInfo cellInfo = new DataGridCellInfo(DistinctCylinderDataGrid.Items[lastItemIndex],
            DistinctCylinderDataGrid.Columns[0]);

        DistinctCylinderDataGrid.CurrentCell = cellInfo;
        DistinctCylinderDataGrid.ScrollIntoView(DistinctCylinderDataGrid.Items[lastItemIndex]);
        DistinctCylinderDataGrid.BeginEdit();
    }

    /// <summary>
    /// Runs the remove command, then gives focus back to the grid that belongs to the active sizing
    /// mode: mode 5 goes to the rectangles grid and mode 4 to the cylinder grid. The two checks are
    /// independent of each other.
    /// </summary>
    private void RemoveRectanglesRow_OnClick(object sender, RoutedEventArgs e)
    {
        MainVM mainVM = (MainVM)DataContext;

        CodeStructVariantVM codeStructVariantVM = (CodeStructVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
        codeStructVariantVM?.RemoveRectanglesRow.Execute(null);

        if (codeStructVariantVM != null && codeStructVariantVM.IsSizingMode5)
        {
            DistinctRectanglesDataGrid.Focus();

            // SelectedIndex is -1 when nothing is left selected, and in that case the current item
            // is not set.
            if (DistinctRectanglesDataGrid.SelectedIndex > -1)
            {
                DistinctRectanglesDataGrid.CurrentItem = DistinctRectanglesDataGrid.Items[DistinctRectanglesDataGrid.SelectedIndex];
            }
        }

        if (codeStructVariantVM != null && codeStructVariantVM.IsSizingMode4)
        {
            DistinctCylinderDataGrid.Focus();

            if (DistinctCylinderDataGrid.SelectedIndex > -1)
            {
                DistinctCylinderDataGrid.CurrentItem = DistinctCylinderDataGrid.Items[DistinctCylinderDataGrid.SelectedIndex];
            }
        }
    }

    #endregion
}
