using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.Fan
{
    /// <summary>
    /// Interaction logic for PressureDataV.xaml
    /// </summary>
    public partial class PressureDataV
    {
        public PressureDataV()
        {
            InitializeComponent();
        }

        // IMPORTANT !!! Custom Views MUST have this method for focus to work correctly !!!
        //change tab to use UIElement.MoveFocus(TraversalRequest request)
        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled even when the source is not a UIElement, so grid handlers
            // registered the usual way don't receive it as a commit key.
            if (e.Key ==Key.Return)
            {
                if (e.OriginalSource is UIElement element)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                e.Handled = true;
            }
        }
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // Only TextBox sources get their text selected and the event handled. Other sources
            // pass through.
            var obj = e.OriginalSource as TextBox;
            if (obj != null)
            {
                obj.SelectAll();
                e.Handled = true;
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
                // The first click only focuses an unfocused TextBox, so it doesn't also change row
                // selection in the grid.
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
        private void QvDpPointsGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape drops the pending cell edit and is not marked handled.
                    QvDpPointsDataGrid.CancelEdit();
                    break;
                case Key.Delete:
                    if (QvDpPointsDataGrid.SelectedItem != null)
                    {
                        QvDpPointsFanVM qvDpPointsFanData = QvDpPointsDataGrid.SelectedItem as QvDpPointsFanVM;
                        if (qvDpPointsFanData != null)
                        {
                            IEditableCollectionView cv = QvDpPointsDataGrid.Items;
                            // Delete removes the selected row only when no cell is in edit, so
                            // inside an editor it deletes text instead.
                            if (!cv.IsEditingItem)
                            {
                                qvDpPointsFanData.FanVariantVM.RemoveQvDpRow.Execute(null);

                                // CurrentItem follows the new selection. SelectedIndex is -1 once
                                // the grid is empty.
                                if (QvDpPointsDataGrid.SelectedIndex > -1)
                                {
                                    QvDpPointsDataGrid.CurrentItem = QvDpPointsDataGrid.Items[QvDpPointsDataGrid.SelectedIndex];
                                }

                                e.Handled = true;
                            }
                        }
                    }

                    break;
            }
        }
        /// <summary>
        /// Triggered on new item in 'QvDp' grid -> presumably not necessary for now
        /// Propagates to view model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QvDpPointsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            QvDpPointsFanVM selectedRow = null;
            IList<object> items = (IList<object>)e.AddedItems;
            // Only the first added row is passed on. A cleared selection sets the selected row to
            // null.
            if (items.Count > 0)
            {
                selectedRow = (QvDpPointsFanVM)items[0];
            }

            if (DataContext is MainVM mainVm && mainVm.CurrentProductVM?.CurrentVariantVM != null)
            {
                if (mainVm.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    vm.SelectedQvDpRow = selectedRow;
                    vm.CheckIfQvDpButtonsEnabled();
                }
            }
        }
        /// <summary>
        /// Add new row on grid, set focus on it to be able to edit, begin edit and disable buttons right away
        /// to prevent unnecessary edits, because you can't edit new row anyway until data is validated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddQvDpRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    int addStatus = vm.AddQvDpRow();
                    QvDpPointsDataGrid.Focus();
                    var index = 0;
                    // Only status 1 puts the cursor on the last row. Any other status puts it on
                    // the first, and Items[0] throws if the grid is empty.
                    if (addStatus == 1)
                    {
                        index = QvDpPointsDataGrid.Items.Count - 1;
                    }
                    DataGridCellInfo cell = new DataGridCellInfo(QvDpPointsDataGrid.Items[index], QvDpPointsDataGrid.Columns[0]);
                    QvDpPointsDataGrid.CurrentCell = cell;
                    QvDpPointsDataGrid.ScrollIntoView(QvDpPointsDataGrid.Items[index]);
                    QvDpPointsDataGrid.BeginEdit();
                    // Validation runs on the last entry of QvDpPointsCurrentVMs whatever the
                    // status, so that list must not be empty.
                    vm.QvDpPointsCurrentVMs[vm.QvDpPointsCurrentVMs.Count - 1].ValidationHandler();
                }
            }
        }
        /// <summary>
        /// This switches off the sound generation and Koct buttons of the shared FanVariantVM, so
        /// only this grid's buttons can stay enabled.
        /// </summary>
        private void QvDpPointsGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is FanVariantVM vm)
                {
                    vm.IsRemoveQvDpLwRowEnabled = false;
                    vm.IsCopyQvDpLwRowEnabled = false;
                    vm.IsRemoveKoctRowEnabled = false;
                    vm.IsCopyKoctRowEnabled = false;
                    vm.CheckIfQvDpButtonsEnabled();
                }
            }
        }
        /// <summary>
        /// Nothing is removed without a selection. Focus returns to the grid and CurrentItem
        /// follows the new selection.
        /// </summary>
        private void RemoveQvDpRow_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedRow = QvDpPointsDataGrid.SelectedItem as QvDpPointsFanVM;
            selectedRow?.FanVariantVM.RemoveQvDpRow.Execute(null);
            QvDpPointsDataGrid.Focus();
            if (QvDpPointsDataGrid.SelectedIndex > -1)
            {
                QvDpPointsDataGrid.CurrentItem = QvDpPointsDataGrid.Items[QvDpPointsDataGrid.SelectedIndex];
            }
        }
    }
}
