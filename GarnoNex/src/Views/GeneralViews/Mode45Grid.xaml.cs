/*
 * Code-behind for a user control holding a rectangles grid, a cylinder grid and a rectangle-range
 * list, which passes adds, removes and selections on to the CodeStructVariantVM reached through
 * the MainVM DataContext. After an add it moves focus onto the new last row. After a remove it
 * points the grid's current item back at the row still selected, so keyboard work goes on from
 * there. The LostKeyboardFocus handlers record the Name of the element that took focus. The
 * matching LostFocus handlers compare that name to decide whether to switch a remove button off.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;
using DataGrid = System.Windows.Controls.DataGrid;
using ListBox = System.Windows.Controls.ListBox;
using TextBox = System.Windows.Controls.TextBox;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for Mode45Grid.xaml
    /// </summary>
    public partial class Mode45Grid : UserControl
    {
        /// <summary>
        /// Name of the element that took keyboard focus when it left the range list, written by
        /// RectangleRangeListBox_LostKeyboardFocus and compared in RectangleRangeListBox_LostFocus.
        /// It starts empty so Equals can be called before any focus change, and it keeps its last
        /// value when the new focus is not a FrameworkElement.
        /// </summary>
        private string focusAfterRectangleRangeList = string.Empty;
        /// <summary>
        /// Same role as the field above, for the rectangles grid: written by
        /// DistinctRectanglesDataGrid_LostKeyboardFocus and compared against "RemoveRectanglesRow"
        /// in DistinctRectanglesDataGrid_LostFocus.
        /// </summary>
        private string focusAfterRectanglesDataGrid = string.Empty;

        public Mode45Grid()
        {
            InitializeComponent();
        }

        private void AddRectanglesRow_Click(object sender, RoutedEventArgs e)
        {
            // The "as" cast makes the handler do nothing without a MainVM. A variant that is not a
            // CodeStructVariantVM adds no row, but the focus step below still runs.
            var mainVM = this.DataContext as MainVM;

            if (mainVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM currentVariant)
                {
                    currentVariant.AddRectanglesRow();
                }

                // Only Visible selects the rectangles grid; Collapsed or Hidden sends focus to the
                // cylinder grid, so one grid is always chosen.
                if (this.DistinctRectanglesDataGrid.Visibility == Visibility.Visible)
                {
                    FocusRectanglesDataGrid();
                }
                else
                {
                    FocusCylinderDataGrid();
                }
            }
        }

        /// <summary>
        /// Leaves the user editing the first column of the last row, which after AddRectanglesRow
        /// is the new row; with 4 items the index is 3. Focus comes first so the grid holds the
        /// keyboard, CurrentCell is set before BeginEdit because BeginEdit opens the current cell,
        /// and ScrollIntoView brings the row into sight.
        /// </summary>
        private void FocusRectanglesDataGrid()
        {
            this.DistinctRectanglesDataGrid.Focus();
            int lastItemIndex = this.DistinctRectanglesDataGrid.Items.Count - 1;
            object newObject = this.DistinctRectanglesDataGrid.Items[lastItemIndex];
            this.DistinctRectanglesDataGrid.SelectedItem = newObject;
            DataGridCellInfo dci = new DataGridCellInfo(
                this.DistinctRectanglesDataGrid.Items[lastItemIndex],
                this.DistinctRectanglesDataGrid.Columns[0]);
            this.DistinctRectanglesDataGrid.CurrentCell = dci;
            this.DistinctRectanglesDataGrid.ScrollIntoView(this.DistinctRectanglesDataGrid.Items[lastItemIndex]);
            this.DistinctRectanglesDataGrid.BeginEdit();
        }

        /// <summary>
        /// Same steps in the same order as FocusRectanglesDataGrid, applied to the cylinder grid.
        /// </summary>
        private void FocusCylinderDataGrid()
        {
            this.DistinctCylinderDataGrid.Focus();
            int lastItemIndex = this.DistinctCylinderDataGrid.Items.Count - 1;
            object newObject = this.DistinctCylinderDataGrid.Items[lastItemIndex];
            this.DistinctCylinderDataGrid.SelectedItem = newObject;
            DataGridCellInfo dci = new DataGridCellInfo(
                this.DistinctCylinderDataGrid.Items[lastItemIndex],
                this.DistinctCylinderDataGrid.Columns[0]);
            this.DistinctCylinderDataGrid.CurrentCell = dci;
            this.DistinctCylinderDataGrid.ScrollIntoView(this.DistinctCylinderDataGrid.Items[lastItemIndex]);
            this.DistinctCylinderDataGrid.BeginEdit();
        }

        private void RemoveRectanglesRow_OnClick(object sender, RoutedEventArgs e)
        {
            // currentVariant is null only when CurrentVariantVM is null; the ?. call and the null
            // checks below then skip all work.
            var mainVM = (MainVM) this.DataContext;
            var currentVariant = (CodeStructVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
            currentVariant?.RemoveRectanglesRow.Execute(null);

            // The two mode checks are separate ifs: mode 5 refocuses the rectangles grid, mode 4
            // the cylinder grid. If a row is still selected after removal, CurrentItem is set to
            // it so arrow keys start from that row.
            if (currentVariant != null && currentVariant.IsSizingMode5)
            {
                this.DistinctRectanglesDataGrid.Focus();

                if (this.DistinctRectanglesDataGrid.SelectedIndex > -1)
                {
                    this.DistinctRectanglesDataGrid.CurrentItem = this.DistinctRectanglesDataGrid.Items[this.DistinctRectanglesDataGrid.SelectedIndex];
                }
            }

            if (currentVariant != null && currentVariant.IsSizingMode4)
            {
                this.DistinctCylinderDataGrid.Focus();

                if (this.DistinctCylinderDataGrid.SelectedIndex > -1)
                {
                    this.DistinctCylinderDataGrid.CurrentItem = this.DistinctCylinderDataGrid.Items[this.DistinctCylinderDataGrid.SelectedIndex];
                }
            }
        }

        #region RectangleRangeListBox

        /// <summary>
        /// When an item is selected in the list box both corresponding distinct rectangles and cylinder cannot be modified 
        /// anymore, but simply be deleted using the remove button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RectangleRangeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stays null when the change only removed a selection, so clearing the list also
            // clears SelectedRectangleRangeRow. Only the first added item is used.
            RectangleRangeVM selectedRectangleRangeVM = null;
            IList addedItems = e.AddedItems;

            if (addedItems.Count > 0)
            {
                selectedRectangleRangeVM = (RectangleRangeVM) addedItems[0];
            }

            if (this.DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM currentVariant)
                    {
                        // The selection is stored first, and the button check then runs on the
                        // updated variant.
                        currentVariant.SelectedRectangleRangeRow = selectedRectangleRangeVM;
                        currentVariant.CheckIfRectangleRangeButtonsEnabled();
                    }
                }
            }
        }

        private void RectangleRangeListBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM currentVariant)
                    {
                        currentVariant.CheckIfRectangleRangeButtonsEnabled();
                        // Set after the check, so while the range list has focus the rectangles
                        // remove button stays off, whatever the check did.
                        currentVariant.IsRemoveRectanglesRowEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Turns off the range remove button unless focus went to that button, which would
        /// otherwise be disabled before its click. Does nothing without a current product.
        /// </summary>
        private void RectangleRangeListBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM?.CurrentVariantVM is CodeStructVariantVM currentVariant)
                {
                    if (!this.focusAfterRectangleRangeList.Equals("RemoveRectangleRangeRow"))
                    {
                        currentVariant.IsRemoveRectangleRangeRowEnabled = false;
                    }
                }
            }
        }

        private void RectangleRangeListBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A NewFocus that is null or not a FrameworkElement leaves the previously recorded
            // name in place.
            var keyboardFocus = e.NewFocus as FrameworkElement;

            if (keyboardFocus != null)
            {
                this.focusAfterRectangleRangeList = keyboardFocus.Name;
            }
        }

        /// <summary>
        /// Handles Enter, Escape and Delete for the shape grids; any other key passes through
        /// untouched.
        /// </summary>
        private void DistinctRectanglesDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var mainVM = (MainVM) this.DataContext;
            var currentVariant = (CodeStructVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

            switch (e.Key)
            {
                // Enter moves focus to the next element. Marking it handled stops the grid's own
                // Enter handling from also running.
                case Key.Return:

                    if (e.OriginalSource is UIElement originalSource)
                    {
                        originalSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    
                    e.Handled = true;

                    break;
                // Escape cancels the edit only in the grid that holds keyboard focus. It is not
                // marked handled, so the grid still receives the key.
                case Key.Escape:

                    if (this.DistinctRectanglesDataGrid.IsKeyboardFocusWithin)
                    {
                        this.DistinctRectanglesDataGrid.CancelEdit();
                    }

                    if (this.DistinctCylinderDataGrid.IsKeyboardFocusWithin)
                    {
                        this.DistinctCylinderDataGrid.CancelEdit();
                    }

                    break;
                // A row is removed only when the focused grid has a selection and no item is being
                // edited, so Delete inside a cell editor still deletes text. Both grids use the
                // same RemoveRectanglesRow command.
                case Key.Delete:

                    if (this.DistinctRectanglesDataGrid.IsKeyboardFocusWithin && this.DistinctRectanglesDataGrid.SelectedItem != null)
                    {
                        if (currentVariant != null)
                        {
                            // A DataGrid's Items collection implements IEditableCollectionView,
                            // which is what exposes IsEditingItem.
                            IEditableCollectionView rectanglesItems = this.DistinctRectanglesDataGrid.Items;

                            if (!rectanglesItems.IsEditingItem)
                            {
                                currentVariant.RemoveRectanglesRow.Execute(null);

                                // After removal, CurrentItem follows the row still selected, but
                                // only in sizing mode 5 for this grid.
                                if (currentVariant.IsSizingMode5 && this.DistinctRectanglesDataGrid.SelectedIndex > -1)
                                {
                                    this.DistinctRectanglesDataGrid.CurrentItem = this.DistinctRectanglesDataGrid.Items[this.DistinctRectanglesDataGrid.SelectedIndex];
                                }

                                // Marked handled only when a row was removed; otherwise the grid
                                // processes Delete as usual.
                                e.Handled = true;
                            }
                        }
                    }

                    if (this.DistinctCylinderDataGrid.IsKeyboardFocusWithin && this.DistinctCylinderDataGrid.SelectedItem != null)
                    {
                        if (currentVariant != null)
                        {
                            IEditableCollectionView cylinderItems = this.DistinctCylinderDataGrid.Items;

                            if (!cylinderItems.IsEditingItem)
                            {
                                currentVariant.RemoveRectanglesRow.Execute(null);

                                if (currentVariant.IsSizingMode4 && this.DistinctCylinderDataGrid.SelectedIndex > -1)
                                {
                                    this.DistinctCylinderDataGrid.CurrentItem = this.DistinctCylinderDataGrid.Items[this.DistinctCylinderDataGrid.SelectedIndex];
                                }

                                e.Handled = true;
                            }
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Rebuilds the variant's SelectedDistinctShapesVMs from the grid's SelectedItems. The
        /// collection is created on first use, and after that the same instance is cleared and
        /// refilled. Rows that are not ShapeVM are skipped, so selecting two shape rows leaves
        /// exactly those two in the collection before the button check runs.
        /// </summary>
        private void DistinctRectanglesDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var mainVM = this.DataContext as MainVM;

            if (mainVM != null)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM currentVariant)
                    {
                        DataGrid grid = (DataGrid) sender;

                        if (currentVariant.SelectedDistinctShapesVMs == null)
                        {
                            currentVariant.SelectedDistinctShapesVMs = new ObservableCollection<ShapeVM>();
                        }
                        else
                        {
                            currentVariant.SelectedDistinctShapesVMs.Clear();
                        }

                        foreach (var row in grid.SelectedItems)
                        {
                            if (row is ShapeVM selectedShape)
                            {
                                currentVariant.SelectedDistinctShapesVMs.Add(selectedShape);
                            }
                        }

                        currentVariant.CheckIfRectanglesButtonsEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// Re-runs the rectangles button check each time the grid gains focus.
        /// </summary>
        private void DistinctRectanglesDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            var mainVM = (MainVM)this.DataContext;

            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM currentVariant)
                {
                    currentVariant.CheckIfRectanglesButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// Turns off the rectangles remove button unless focus went to that button. The check is by
        /// element Name; does nothing without a current product.
        /// </summary>
        private void DistinctRectanglesDataGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM?.CurrentVariantVM is CodeStructVariantVM currentVariant)
                {
                    if (!this.focusAfterRectanglesDataGrid.Equals("RemoveRectanglesRow"))
                    {
                        currentVariant.IsRemoveRectanglesRowEnabled = false;
                    }
                }
            }
        }

        private void DistinctRectanglesDataGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // A NewFocus that is null or not a FrameworkElement leaves the previously recorded
            // name in place.
            var keyboardFocus = e.NewFocus as FrameworkElement;

            if (keyboardFocus != null)
            {
                this.focusAfterRectanglesDataGrid = keyboardFocus.Name;
            }
        }

        #endregion

        /// <summary>
        /// Adds a range row when the variant is a CodeStructVariantVM. It then focuses the list and
        /// selects its last item; changing SelectedItem raises SelectionChanged, which stores that
        /// item as SelectedRectangleRangeRow.
        /// </summary>
        private void AddRectangleRangeRow_Click(object sender, RoutedEventArgs e)
        {
            var mainVM = this.DataContext as MainVM;

            if (mainVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is CodeStructVariantVM currentVariant)
                {
                    currentVariant.AddRectangleRangeRow();
                }

                this.RectangleRangeListBox.Focus();
                int lastItemIndex = this.RectangleRangeListBox.Items.Count - 1;
                object newObject = this.RectangleRangeListBox.Items[lastItemIndex];
                this.RectangleRangeListBox.SelectedItem = newObject;
            }
        }
    }
}
