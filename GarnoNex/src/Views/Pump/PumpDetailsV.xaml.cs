/*
 * Code-behind for a WPF pump details view that adds keyboard and mouse conveniences to its text
 * fields and keeps two data grids, one of QvDp point rows and one of QvDp rows with rpm, in step
 * with the current pump variant. Each handler reaches the view model through the DataContext, a
 * MainVM whose current product's current variant is a PumpVariantVM. Through that view model the
 * handlers add or remove rows, record the selected row and refresh whether the remove buttons are
 * enabled. After a row is added or removed, focus and the current cell are moved back into the
 * affected grid so the user can keep working from the keyboard.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.Pump
{
    /// <summary>
    /// Interaction logic for PumpDetailsV.xaml
    /// </summary>
    public partial class PumpDetailsV : UserControl
    {
        public PumpDetailsV()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Turns Return into a move to the next focusable element, so Enter in a technical data
        /// field advances like Tab; marking the event handled keeps the key from reaching the field
        /// itself.
        /// </summary>
        private void TechnicalData_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UIElement uiElement = e.OriginalSource as UIElement;

                uiElement?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                e.Handled = true;
            }
        }

        /// <summary>
        /// Selects all text only when the event came from a TextBox; other sources are left as they
        /// are and the event stays unhandled.
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// A click on a TextBox that lacks keyboard focus is swallowed and only focuses the box, so
        /// the mouse down cannot place the caret over a selection; once the box has focus, later
        /// clicks pass through normally.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }

        /// <summary>
        /// The direct casts throw if the DataContext is not a MainVM or its CurrentProductVM is
        /// null, and the second cast throws if the variant is another type; only a null variant
        /// falls through to the pumpVariantVM checks.
        /// </summary>
        private void AddDpRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;

            PumpVariantVM pumpVariantVM = (PumpVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

            int numberOfNewRow = 0;

            if (pumpVariantVM != null)
            {
                numberOfNewRow = pumpVariantVM.AddQvDpRow();
            }

            DpCurvesGrid.Focus();

            int index = 0;

            // A return value of 1 from AddQvDpRow targets the last item, so with 5 items the index
            // becomes 4; any other value, including 0 when there is no variant, targets the first
            // item, which assumes the grid has at least one item.
            if (numberOfNewRow == 1)
            {
                index = DpCurvesGrid.Items.Count - 1;
            }

            DataGridCellInfo dataGridCellInfo = new DataGridCellInfo(DpCurvesGrid.Items[index], DpCurvesGrid.Columns[0]);
            DpCurvesGrid.CurrentCell = dataGridCellInfo;
            DpCurvesGrid.ScrollIntoView(DpCurvesGrid.Items[index]);
            // Focusing the grid, setting the current cell to column 0 and scrolling come before
            // BeginEdit so that editing opens on that cell.
            DpCurvesGrid.BeginEdit();

            // Validates the last entry of QvDpPointsPumpVMs right after the add, so its validation
            // state is shown without waiting for user input.
            if (pumpVariantVM != null) pumpVariantVM.QvDpPointsPumpVMs[pumpVariantVM.QvDpPointsPumpVMs.Count - 1].ValidationHandler();
        }

        /// <summary>
        /// Same sequence as AddDpRow_Click, applied to NewDpCurvesGrid through AddQvDpRpmRow and
        /// QvDpPointsPumpWithRpmVMs.
        /// </summary>
        private void AddDpRowWithRpm_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;

            PumpVariantVM pumpVariantVM = (PumpVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

            int numberOfNewRow = 0;

            if (pumpVariantVM != null)
            {
                numberOfNewRow = pumpVariantVM.AddQvDpRpmRow();
            }

            NewDpCurvesGrid.Focus();

            int index = 0;

            if (numberOfNewRow == 1)
            {
                index = NewDpCurvesGrid.Items.Count - 1;
            }

            DataGridCellInfo dataGridCellInfo = new DataGridCellInfo(NewDpCurvesGrid.Items[index], NewDpCurvesGrid.Columns[0]);
            NewDpCurvesGrid.CurrentCell = dataGridCellInfo;
            NewDpCurvesGrid.ScrollIntoView(NewDpCurvesGrid.Items[index]);
            NewDpCurvesGrid.BeginEdit();

            if (pumpVariantVM != null) pumpVariantVM.QvDpPointsPumpWithRpmVMs[pumpVariantVM.QvDpPointsPumpWithRpmVMs.Count - 1].ValidationHandler();
        }

        /// <summary>
        /// Takes the first added item as the selected row, or null when the change only removed
        /// items, then asks the view model to refresh the remove button state; safe casts make a
        /// missing or non-pump variant a no-op.
        /// </summary>
        private void DpCurvesGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            QvDpPointsPumpVM selectedRow = null;
            IList<object> selectedItems = (IList<object>)e.AddedItems;

            if (selectedItems.Count > 0)
            {
                // Get the first selected item, assuming you are only allowing a single selection
                selectedRow = (QvDpPointsPumpVM)selectedItems[0];
            }

            MainVM mainVM = DataContext as MainVM;
            if (mainVM?.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                PumpVariantVM pumpVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as PumpVariantVM;
                if (pumpVariantVM != null)
                {
                    pumpVariantVM.SelectedQvDpRow = selectedRow;
                    pumpVariantVM.CheckIfQvDpButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// Rpm counterpart of DpCurvesGrid_SelectionChanged, writing SelectedQvDpWithRpmRow and
        /// refreshing the rpm buttons.
        /// </summary>
        private void DpCurvesWithRpmGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            QvDpPointsPumpWithRpmVM selectedRow = null;
            IList<object> selectedItems = (IList<object>)e.AddedItems;

            if (selectedItems.Count > 0)
            {
                // Get the first selected item, assuming you are only allowing a single selection
                selectedRow = (QvDpPointsPumpWithRpmVM)selectedItems[0];
            }

            MainVM mainVM = DataContext as MainVM;
            if (mainVM?.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                PumpVariantVM pumpVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as PumpVariantVM;
                if (pumpVariantVM != null)
                {
                    pumpVariantVM.SelectedQvDpWithRpmRow = selectedRow;
                    pumpVariantVM.CheckIfQvDpWithRpmButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// Escape cancels the edit but is not marked handled. Delete removes the selected row only
        /// while no item is being edited, so Delete inside a cell still edits its text. Afterwards
        /// the current item is moved to the row now at SelectedIndex, and only this path marks the
        /// key handled.
        /// </summary>
        private void DpCurvesGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    DpCurvesGrid.CancelEdit();
                    break;
                case Key.Delete:
                    if (DpCurvesGrid.SelectedItem != null)
                    {
                        if (DpCurvesGrid.SelectedItem is QvDpPointsPumpVM selectedRow)
                        {
                            System.ComponentModel.IEditableCollectionView itemsView = DpCurvesGrid.Items;
                            if (!itemsView.IsEditingItem)
                            {
                                selectedRow.PumpVariantVM.RemoveQvDpRow.Execute(null);
                                if (DpCurvesGrid.SelectedIndex > -1) DpCurvesGrid.CurrentItem = DpCurvesGrid.Items[DpCurvesGrid.SelectedIndex];
                                e.Handled = true;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirrors DpCurvesGrid_PreviewKeyDown for NewDpCurvesGrid, deleting through
        /// RemoveQvDpRpmRow.
        /// </summary>
        private void DpCurvesGridWithRpm_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    NewDpCurvesGrid.CancelEdit();
                    break;
                case Key.Delete:
                    if (NewDpCurvesGrid.SelectedItem != null)
                    {
                        if (NewDpCurvesGrid.SelectedItem is QvDpPointsPumpWithRpmVM selectedRow)
                        {
                            System.ComponentModel.IEditableCollectionView itemsView = NewDpCurvesGrid.Items;
                            if (!itemsView.IsEditingItem)
                            {
                                selectedRow.PumpVariantVM.RemoveQvDpRpmRow.Execute(null);
                                if (NewDpCurvesGrid.SelectedIndex > -1) NewDpCurvesGrid.CurrentItem = NewDpCurvesGrid.Items[NewDpCurvesGrid.SelectedIndex];
                                e.Handled = true;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears both remove flags on the pump variant when a general field gets focus; the direct
        /// cast throws if the DataContext is not a MainVM.
        /// </summary>
        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;

            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                PumpVariantVM pumpVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as PumpVariantVM;
                if (pumpVariantVM != null)
                {
                    pumpVariantVM.IsRemoveQvDpRowEnabled = false;
                    pumpVariantVM.IsRemoveQvDpRpmRowEnabled = false;
                }
            }
        }

        /// <summary>
        /// Unlike the Delete key, the button removes the selected row regardless of edit state,
        /// then returns focus to the grid and re-anchors the current item on the new selection.
        /// </summary>
        private void RemoveQvDpPointsRow_OnClick(object sender, RoutedEventArgs e)
        {
            if (DpCurvesGrid.SelectedItem is QvDpPointsPumpVM selectedRow) selectedRow.PumpVariantVM.RemoveQvDpRow.Execute(null);
            DpCurvesGrid.Focus();
            if (DpCurvesGrid.SelectedIndex > -1) DpCurvesGrid.CurrentItem = DpCurvesGrid.Items[DpCurvesGrid.SelectedIndex];
        }

        /// <summary>
        /// Rpm counterpart of RemoveQvDpPointsRow_OnClick, acting on NewDpCurvesGrid through
        /// RemoveQvDpRpmRow.
        /// </summary>
        private void RemoveQvDpRpmPointsRow_OnClick(object sender, RoutedEventArgs e)
        {
            if (NewDpCurvesGrid.SelectedItem is QvDpPointsPumpWithRpmVM selectedRow) selectedRow.PumpVariantVM.RemoveQvDpRpmRow.Execute(null);
            NewDpCurvesGrid.Focus();
            if (NewDpCurvesGrid.SelectedIndex > -1) NewDpCurvesGrid.CurrentItem = NewDpCurvesGrid.Items[NewDpCurvesGrid.SelectedIndex];
        }
    }
}
