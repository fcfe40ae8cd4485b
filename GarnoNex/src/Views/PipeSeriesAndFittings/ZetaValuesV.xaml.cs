/*
 * Code-behind for a grid of zeta value rows held by the current product's variant, which must be a
 * PipeSeriesAndFittingsVariantVM reached through MainVM. The buttons and the Delete key pass row
 * additions and removals to that variant, while selection and focus changes update its selected
 * rows and button state. Return moves focus forward.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.PipeSeriesAndFittings
{
    public partial class ZetaValuesV : UserControl
    {
        public ZetaValuesV()
        {
            InitializeComponent();
        }

        private void Value_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                (e.OriginalSource as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }

        private void AddZetaValueRow_Click(object sender, RoutedEventArgs e)
        {
            var mainVM = (MainVM)DataContext;
            // Returns quietly while no product or variant is current; after that check, the direct
            // cast requires the variant to be a PipeSeriesAndFittingsVariantVM.
            if (mainVM.CurrentProductVM is null || mainVM.CurrentProductVM.CurrentVariantVM is null) return;
            var currentProductVariantVM =
                (PipeSeriesAndFittingsVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
            currentProductVariantVM.AddZetaValueRow();
        }

        private void RemoveZetaValueRow_OnClick(object sender, RoutedEventArgs e)
        {
            // The null-conditional calls skip removal when no product or variant is current; the
            // selected item is passed as it is, which is null when nothing is selected.
            var mainVM = (MainVM)DataContext;
            ((PipeSeriesAndFittingsVariantVM)mainVM.CurrentProductVM?.CurrentVariantVM)?.RemoveZetaValueRow(
                (ZetaValueVM)ZetaValuesDataGrid.SelectedItem);

            // Focus goes back to the grid so that its Delete key handling applies again after the
            // button click.
            this.ZetaValuesDataGrid.Focus();
        }

        private void ZetaValuesDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape is not marked handled, so the grid still processes it after the edit
                    // is cancelled.
                    ZetaValuesDataGrid.CancelEdit();
                    break;
                case Key.Delete:
                    //get selecteditem if it is diffrent than NULL
                    if (ZetaValuesDataGrid.SelectedItem != null)
                    {
                        var selectedZetaValueRow = ZetaValuesDataGrid.SelectedItem as ZetaValueVM;
                        if (selectedZetaValueRow != null)
                        {
                            IEditableCollectionView gridView = ZetaValuesDataGrid.Items;
                            // While a cell is being edited, Delete is left unhandled and reaches
                            // the editor instead of removing the row.
                            if (!gridView.IsEditingItem)
                            {
                                selectedZetaValueRow.VariantVM.RemoveZetaValueRow(
                                    (ZetaValueVM)ZetaValuesDataGrid.SelectedItem);
                                // The grid's selection after removal becomes its current item, so
                                // keyboard navigation continues from there; -1 means nothing is
                                // selected, for example once the grid is empty.
                                if (ZetaValuesDataGrid.SelectedIndex > -1)
                                {
                                    ZetaValuesDataGrid.CurrentItem = ZetaValuesDataGrid.Items[
                                        ZetaValuesDataGrid.SelectedIndex];
                                }

                                // Marking the key handled keeps the grid's own Delete command from
                                // removing a row as well.
                                e.Handled = true;
                            }
                        }
                    }

                    break;
            }
        }

        private void ZetaValuesDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZetaValueVM addedRow = null;
            var addedItemList = e.AddedItems;
            // Only the first added item counts; a cleared selection leaves AddedItems empty, so
            // null is stored as the selected zeta row.
            if (addedItemList.Count > 0)
            {
                addedRow = (ZetaValueVM)addedItemList[0];
            }

            if (DataContext is MainVM mainVM
                && mainVM.CurrentProductVM != null
                && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM?.CurrentVariantVM is
                    PipeSeriesAndFittingsVariantVM currentPipeSeriesAndFittingsVariantVM)
                {
                    currentPipeSeriesAndFittingsVariantVM.SelectedZetaValueRow = addedRow;
                    if (addedRow is not null)
                    {
                        // A new zeta selection clears the angle selection; an emptied zeta
                        // selection leaves the angle row alone.
                        currentPipeSeriesAndFittingsVariantVM.SelectedAngleRow = null;
                    }

                    currentPipeSeriesAndFittingsVariantVM.CheckIfButtonsEnabled();
                }
            }
        }

        private void ZetaValuesDataGrid_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainVM mainVM
                && mainVM.CurrentProductVM != null
                && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM?.CurrentVariantVM is
                    PipeSeriesAndFittingsVariantVM currentPipeSeriesAndFittingsVariantVM)
                {
                    // Focus only turns the remove button on; nothing in this handler turns it off.
                    currentPipeSeriesAndFittingsVariantVM.IsRemoveZetaValueRowEnabled = true;
                }
            }
        }
    }
}
