/*
 * Forwards the Koct grid's selection, focus and button clicks to the GeneralVentilationVariantVM
 * found through MainVM.CurrentProductVM.CurrentVariantVM, and keeps the grid's current cell and
 * edit state in step. Adding or copying asks the view model for the row, then focuses the grid and
 * opens the last item for editing on the first column, so both depend on the new row landing last
 * in Items. The Delete key and the remove button share RemoveKoctRow, reached through the selected
 * row's own VariantVM, and afterwards make the still-selected row current.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.GeneralViews
{
    public partial class VentilationKoctV
    {
        public VentilationKoctV()
        {
            InitializeComponent();
        }

        private void KoctGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stays null when the change only removed rows, which clears the variant's selection.
            KoctVM dataRow = null;
            var list = e.AddedItems;
            if (list.Count > 0)
            {
                dataRow = (KoctVM)list[0];
            }

            // A DataContext that is not a MainVM makes this handler do nothing, whereas the click
            // handlers cast directly.
            var vm = DataContext as MainVM;
            if (vm != null && vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                if (vm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
                {
                    variantVM.SelectedKoctRow = dataRow;
                    variantVM.CheckIfKoctButtonsEnabled();
                }
            }
        }

        private void AddKoctRow_Click(object sender, RoutedEventArgs e)
        {
            var vm = (MainVM)DataContext;
            if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                if (vm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
                {
                    // Passed to AddKoctRow as copyCurrent; copying goes through CopyKoctRow in
                    // CopyKoctRow_Click instead.
                    var copyCurrent = false;
                    variantVM.AddKoctRow(copyCurrent);
                    KoctDataGrid.Focus();
                    // The new row is taken to be the last item: after adding to three rows,
                    // Items[3] on the first column becomes current, is scrolled to and enters
                    // edit.
                    var index = new DataGridCellInfo(KoctDataGrid.Items[KoctDataGrid.Items.Count - 1], KoctDataGrid.Columns.First());
                    KoctDataGrid.CurrentCell = index;
                    KoctDataGrid.ScrollIntoView(KoctDataGrid.Items[KoctDataGrid.Items.Count - 1]);
                    KoctDataGrid.BeginEdit();
                    variantVM.ValidateKoctAndSound();

                    // Remove and copy stay off while the new row is edited; the next selection
                    // change recomputes them via CheckIfKoctButtonsEnabled.
                    variantVM.IsRemoveKoctRowEnabled = false;
                    variantVM.IsCopyKoctRowEnabled = false;
                }
            }
        }

        private void CopyKoctRow_Click(object sender, RoutedEventArgs e)
        {
            var vm = (MainVM)DataContext;
            if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                if (vm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
                {
                    variantVM.CopyKoctRow();
                    KoctDataGrid.Focus();
                    var index = new DataGridCellInfo(KoctDataGrid.Items[KoctDataGrid.Items.Count - 1], KoctDataGrid.Columns.First());
                    KoctDataGrid.CurrentCell = index;
                    KoctDataGrid.ScrollIntoView(KoctDataGrid.Items[KoctDataGrid.Items.Count - 1]);
                    KoctDataGrid.BeginEdit();
                }
            }
        }

        private void KoctDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            var vm = (MainVM)DataContext;
            if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                if (vm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
                {
                    // Clears the QvDpLw remove and copy flags and the ADpCurves remove flag before
                    // the Koct buttons are recomputed, so those other grids' buttons turn off
                    // while this grid has focus.
                    variantVM.IsRemoveQvDpLwRowEnabled = false;
                    variantVM.IsCopyQvDpLwRowEnabled = false;
                    variantVM.IsRemoveADpCurvesRowEnabled = false;
                    variantVM.CheckIfKoctButtonsEnabled();
                }
            }
        }

        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape is not marked handled, so the grid still sees the key after the edit
                    // is cancelled.
                    KoctDataGrid.CancelEdit();
                    break;
                case Key.Delete:
                    if (KoctDataGrid.SelectedItem != null)
                    {
                        if (KoctDataGrid.SelectedItem is KoctVM itemToRemove)
                        {
                            IEditableCollectionView items = KoctDataGrid.Items;
                            // Delete is only taken over outside editing, so in an edited cell it
                            // still reaches the editing element.
                            if (!items.IsEditingItem)
                            {
                                var variantVM = itemToRemove.VariantVM as GeneralVentilationVariantVM;
                                variantVM?.RemoveKoctRow.Execute(null);
                                // SelectedIndex is -1 once nothing is selected, for example after
                                // the last row was removed; otherwise the selected row becomes
                                // current for keyboard navigation.
                                if (KoctDataGrid.SelectedIndex > -1)
                                {
                                    KoctDataGrid.CurrentItem = KoctDataGrid.Items[KoctDataGrid.SelectedIndex];
                                }

                                // Marking Delete handled keeps the DataGrid's built-in delete from
                                // acting on the selection as well.
                                e.Handled = true;
                            }
                        }
                    }

                    break;
            }
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return is marked handled even when the source is not a UIElement, so it never
            // reaches later handlers as an ordinary key press.
            if (e.Key == Key.Return)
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
            // Find the TextBox
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Make sure the TextBox gets focus on the first click 
            if (sender is TextBox textBox)
            {
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }

        private void RemoveKoctRow_OnClick(object sender, RoutedEventArgs e)
        {
            // Without a selected KoctVM both soft casts give null and nothing is removed, yet
            // focus and the current item are still refreshed.
            var itemToRemove = KoctDataGrid.SelectedItem as KoctVM;
            var variantVM = itemToRemove?.VariantVM as GeneralVentilationVariantVM;
            variantVM?.RemoveKoctRow.Execute(null);
            KoctDataGrid.Focus();
            if (KoctDataGrid.SelectedIndex > -1)
            {
                KoctDataGrid.CurrentItem = KoctDataGrid.Items[KoctDataGrid.SelectedIndex];
            }
        }
    }
}
