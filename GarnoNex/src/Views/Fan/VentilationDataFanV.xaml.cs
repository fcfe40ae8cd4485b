using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.Fan
{
    /// <summary>
    /// Interaction logic for VentilationDataFanV. xaml
    /// </summary>
    public partial class VentilationDataFanV
    {
        public VentilationDataFanV()
        {
            InitializeComponent();
        }

        // IMPORTANT !!! Custom Views MUST have this method for focus to work correctly !!!
        //change tab to use UIElement.MoveFocus(TraversalRequest request)
        /// <summary>
        /// After hitting Enter, moving between cells will happen. Enter on textBox -> tab key moves focus to the next element
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key ==Key.Return)
            {
                // Focus moves before the grid checks below, so IsKeyboardFocusWithin tests where
                // focus landed, not where Enter was pressed. If Enter takes focus out of a grid,
                // neither CommitEdit nor CancelEdit runs.
                if (e.OriginalSource is UIElement element)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }

                if (QvDpLwPointsDataGrid.IsKeyboardFocusWithin)
                {
                    QvDpLwPointsDataGrid.CommitEdit();
                    e.Handled = true;
                }
                else if (KoctDataGrid.IsKeyboardFocusWithin)
                {
                    // In the Koct grid, Enter commits the pending cell edit as the points grid
                    // does.
                    KoctDataGrid.CommitEdit();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Implemented to detect double click in new textboxes for Value. Fixes propagation selection
        /// also works ok with MouseDown NOT single MouseUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // The first click on an unfocused TextBox only focuses it and is swallowed, so it
                // does not also reach the grid's row selection. Later clicks pass through
                // normally.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }
        /// <summary>
        /// General data grid events handling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    if (QvDpLwPointsDataGrid.IsKeyboardFocusWithin)
                    {
                        QvDpLwPointsDataGrid.CommitEdit();
                        e.Handled = true;
                    }
                    else if (KoctDataGrid.IsKeyboardFocusWithin)
                    {
                        KoctDataGrid.CommitEdit();
                        e.Handled = true;
                    }
                    break;
                // Escape cancels pending edits in both grids, whichever has focus, and is left
                // unhandled so it keeps routing.
                case Key.Escape:
                    QvDpLwPointsDataGrid.CancelEdit();
                    KoctDataGrid.CancelEdit();
                    break;
                case Key.Delete:
                    // Delete removes a row only while this grid has keyboard focus and no cell is
                    // being edited. Inside an editor the key is left to the text box.
                    if (QvDpLwPointsDataGrid.IsKeyboardFocusWithin && QvDpLwPointsDataGrid.SelectedItem != null)
                    {
                        QvDpLwPointsGeneralVM qvDpLwPointsFanData = QvDpLwPointsDataGrid.SelectedItem as QvDpLwPointsGeneralVM;
                        if (qvDpLwPointsFanData?.VariantVM is FanVariantVM fanVariantVm)
                        {
                            IEditableCollectionView cv = QvDpLwPointsDataGrid.Items;
                            if (!cv.IsEditingItem)
                            {
                                fanVariantVm?.RemoveQvDpLwRow.Execute(null);

                                // After removal CurrentItem follows the new selection, so arrow
                                // keys continue from it. SelectedIndex is -1 once the grid is
                                // empty.
                                if (QvDpLwPointsDataGrid.SelectedIndex > -1)
                                {
                                    QvDpLwPointsDataGrid.CurrentItem = QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.SelectedIndex];
                                }

                                e.Handled = true;
                            }
                        }
                    }

                    // Each grid is tested separately. At most one holds keyboard focus, so at most
                    // one row is removed per key press.
                    if (KoctDataGrid.IsKeyboardFocusWithin && KoctDataGrid.SelectedItem != null)
                    {
                        KoctVM koctData = KoctDataGrid.SelectedItem as KoctVM;
                        if (koctData?.VariantVM is FanVariantVM fanVariantVm)
                        {
                            IEditableCollectionView cv = KoctDataGrid.Items;
                            if (!cv.IsEditingItem)
                            {
                                fanVariantVm?.RemoveKoctRow.Execute(null);

                                if (KoctDataGrid.SelectedIndex > -1)
                                {
                                    KoctDataGrid.CurrentItem = KoctDataGrid.Items[KoctDataGrid.SelectedIndex];
                                }

                                e.Handled = true;
                            }
                        }
                    }

                    break;
                case Key.V:
                {
                    // Only Ctrl+V pastes. The event is left unhandled.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        MCCommonUtils.PasteToDataGrid<QvDpLwPointsGeneralVM>(sender, 1);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Triggered on new item in 'Sound generation' grid -> presumably not necessary for now
        /// Propagates to view model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QvDpLwPointsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            QvDpLwPointsGeneralVM selectedRow = null;
            IList<object> items = (IList<object>)e.AddedItems;
            // Only the first added item is passed on. An empty AddedItems (selection cleared) sets
            // the selected row to null.
            if (items.Count > 0)
            {
                selectedRow = (QvDpLwPointsGeneralVM)items[0];
            }

            if (DataContext is MainVM mainVm && mainVm.CurrentProductVM?.CurrentVariantVM != null)
            {
                if (mainVm.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    vm.SelectedQvDpLwRow = selectedRow;
                    vm.CheckIfQvDpLwButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// Triggered on new item in Kombielementen grid -> presumably not necessary for now
        /// Propagates to view model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KoctGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            KoctVM selectedRow = null;
            IList<object> items = (IList<object>)e.AddedItems;
            if (items.Count > 0)
            {
                selectedRow = (KoctVM)items[0];
            }

            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    vm.SelectedKoctRow = selectedRow;
                    vm.CheckIfKoctButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// Add new row on grid, set focus on it to be able to edit, begin edit and disable buttons right away
        /// to prevent unnecessary edits, because you can't edit new row anyway until data is validated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddQvDpLwRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    // This relies on the new row being appended, because the last item is taken as
                    // the new row. Items[Count - 1] throws if the grid is still empty.
                    vm.AddQvDpLwRow();
                    QvDpLwPointsDataGrid.Focus();
                    DataGridCellInfo cell = new DataGridCellInfo(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1], QvDpLwPointsDataGrid.Columns[0]);
                    // CurrentCell must be set before BeginEdit, which edits the current cell (here
                    // the first column).
                    QvDpLwPointsDataGrid.CurrentCell = cell;
                    QvDpLwPointsDataGrid.ScrollIntoView(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1]);
                    QvDpLwPointsDataGrid.BeginEdit();
                    vm.ValidateKoctAndSound();
                    // These are set after ValidateKoctAndSound, so Remove and Copy end up disabled
                    // while the new row is in edit, whatever the validation computed.
                    vm.IsRemoveQvDpLwRowEnabled = false;
                    vm.IsCopyQvDpLwRowEnabled = false;
                }
            }
        }

        private void ImportPressure_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    // The cursor lands on the last row of the sound generation grid, not the
                    // pressure grid. The import must leave that grid non-empty or Items[Count - 1]
                    // throws.
                    vm.ImportPressure();
                    QvDpLwPointsDataGrid.Focus();
                    DataGridCellInfo cell = new DataGridCellInfo(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1], QvDpLwPointsDataGrid.Columns[0]);
                    QvDpLwPointsDataGrid.CurrentCell = cell;
                    QvDpLwPointsDataGrid.ScrollIntoView(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1]);
                    QvDpLwPointsDataGrid.BeginEdit();
                }
            }
        }
        /// <summary>
        /// Add new row on grid, set focus on it to be able to edit, begin edit and disable buttons right away
        /// to prevent unnecessary edits, because you can't edit new row anyway until data is validated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddKoctRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    // As with the sound grid, the new row is expected last, and CurrentCell is set
                    // before BeginEdit.
                    vm.AddKoctRow();
                    KoctDataGrid.Focus();
                    DataGridCellInfo cell = new DataGridCellInfo(KoctDataGrid.Items[KoctDataGrid.Items.Count - 1], KoctDataGrid.Columns[0]);
                    KoctDataGrid.CurrentCell = cell;
                    KoctDataGrid.ScrollIntoView(KoctDataGrid.Items[KoctDataGrid.Items.Count - 1]);
                    KoctDataGrid.BeginEdit();
                    vm.ValidateKoctAndSound();
                    vm.IsRemoveKoctRowEnabled = false;
                    vm.IsCopyKoctRowEnabled = false;
                }
            }
        }
        /// <summary>
        /// Copy selected row and paste it onto grid with focus on it to be able to edit, begin edit and disable buttons right away
        /// to prevent unnecessary edits, because you can't edit new row anyway until data is validated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyQvDpLwRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    vm.CopyQvDpLwRow();
                    QvDpLwPointsDataGrid.Focus();
                    DataGridCellInfo cell = new DataGridCellInfo(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1], QvDpLwPointsDataGrid.Columns[0]);
                    QvDpLwPointsDataGrid.CurrentCell = cell;
                    QvDpLwPointsDataGrid.ScrollIntoView(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1]);
                    QvDpLwPointsDataGrid.BeginEdit();
                }
            }
        }
        /// <summary>
        /// Copy selected row and paste it onto grid with focus on it to be able to edit, begin edit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyKoctRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    // CopyKoctRow is expected to append, so the copied row is the last item that
                    // goes into edit.
                    vm.CopyKoctRow();
                    KoctDataGrid.Focus();
                    DataGridCellInfo cell = new DataGridCellInfo(KoctDataGrid.Items[KoctDataGrid.Items.Count - 1], KoctDataGrid.Columns[0]);
                    KoctDataGrid.CurrentCell = cell;
                    KoctDataGrid.ScrollIntoView(KoctDataGrid.Items[KoctDataGrid.Items.Count - 1]);
                    KoctDataGrid.BeginEdit();
                }
            }
        }
        /// <summary>
        /// GotFocus bubbles up from any cell, so this runs on every focus move inside the grid. The
        /// Koct and pressure-grid remove buttons are switched off first, so only this grid's
        /// buttons can stay enabled after the recheck.
        /// </summary>
        private void QvDpLwPointsDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    vm.IsRemoveKoctRowEnabled = false;
                    vm.IsCopyKoctRowEnabled = false;
                    vm.IsRemoveQvDpRowEnabled = false;
                    vm.CheckIfQvDpLwButtonsEnabled();
                }
            }
        }
        /// <summary>
        /// This mirrors the sound grid handler: the other grids' buttons are switched off before
        /// this grid's are recomputed.
        /// </summary>
        private void KoctDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    vm.IsRemoveQvDpLwRowEnabled = false;
                    vm.IsCopyQvDpLwRowEnabled = false;
                    vm.IsRemoveQvDpRowEnabled = false;
                    vm.CheckIfKoctButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// This runs as a preview on the outer viewer, so the page scrolls even when the pointer is
        /// over a grid. A forward notch (Delta 120) at offset 300 moves to offset 180.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// The owning view model is reached through the selected row, so nothing is removed without
        /// a selection. Focus returns to the grid and CurrentItem follows the new selection.
        /// </summary>
        private void RemoveQvDpLwRow_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedRow = QvDpLwPointsDataGrid.SelectedItem as QvDpLwPointsGeneralVM;
            var fanVariantVm = selectedRow?.VariantVM as FanVariantVM;
            fanVariantVm?.RemoveQvDpLwRow.Execute(null);
            QvDpLwPointsDataGrid.Focus();
            if (QvDpLwPointsDataGrid.SelectedIndex > -1)
            {
                QvDpLwPointsDataGrid.CurrentItem = QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.SelectedIndex];
            }
        }
        /// <summary>
        /// This is the same as the sound grid removal: no selection means no removal, and
        /// CurrentItem follows the new selection.
        /// </summary>
        private void RemoveKoctRow_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedRow = KoctDataGrid.SelectedItem as KoctVM;
            var fanVariantVm = selectedRow?.VariantVM as FanVariantVM;
            fanVariantVm?.RemoveKoctRow.Execute(null);
            KoctDataGrid.Focus();
            if (KoctDataGrid.SelectedIndex > -1)
            {
                KoctDataGrid.CurrentItem = KoctDataGrid.Items[KoctDataGrid.SelectedIndex];
            }
        }
    }
}
