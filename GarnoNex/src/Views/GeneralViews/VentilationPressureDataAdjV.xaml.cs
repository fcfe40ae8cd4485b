/*
 * Wires the ADpCurves grid of a general ventilation variant to the GeneralVentilationVariantVM
 * under MainVM.CurrentProductVM.CurrentVariantVM; the handlers named QvDp all act on
 * ADpCurvesDataGrid. Selection, focus and add clicks go through the data context, while Delete and
 * the remove button reach RemoveADpCurvesRow through the selected row's own
 * GeneralVentilationVariantVM. After a removal the selected row is made current, and focus on the
 * grid turns off the Koct and QvDpLw row buttons.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.GeneralViews
{
    public partial class VentilationPressureDataAdjV
    {
        public VentilationPressureDataAdjV()
        {
            InitializeComponent();
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return moves focus to the next element and is marked handled whether or not the move
            // happens.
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

        private void QvDpPointsGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape stays unhandled, so the grid still sees it after the cancel.
                    ADpCurvesDataGrid.CancelEdit();
                    break;
                case Key.Delete:
                    if (ADpCurvesDataGrid.SelectedItem != null)
                    {
                        if (ADpCurvesDataGrid.SelectedItem is ADpCurvesVM itemToRemove)
                        {
                            IEditableCollectionView items = ADpCurvesDataGrid.Items;
                            // Inside an edited cell Delete is left alone so it reaches the editing
                            // element instead of removing the row.
                            if (!items.IsEditingItem)
                            {
                                itemToRemove.GeneralVentilationVariantVM.RemoveADpCurvesRow.Execute(null);
                                // -1 means nothing remains selected; otherwise the selected row
                                // becomes current.
                                if (ADpCurvesDataGrid.SelectedIndex > -1)
                                {
                                    ADpCurvesDataGrid.CurrentItem = ADpCurvesDataGrid.Items[ADpCurvesDataGrid.SelectedIndex];
                                }

                                // Handled keeps the DataGrid's built-in delete from also acting on
                                // the selection.
                                e.Handled = true;
                            }
                        }
                    }

                    break;
            }
        }

        private void QvDpPointsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when rows were only deselected, clearing the variant's SelectedADpCurvesRow.
            ADpCurvesVM dataRow = null;
            var list = e.AddedItems;
            if (list.Count > 0)
            {
                dataRow = (ADpCurvesVM)list[0];
            }

            if (this.DataContext is MainVM vm)
            {
                if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (vm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
                    {
                        variantVM.SelectedADpCurvesRow = dataRow;
                        variantVM.CheckIfADpCurvesButtonsEnabled();
                    }
                }
            }
        }

        private void AddQvDpRow_Click(object sender, RoutedEventArgs e)
        {
            var vm = (MainVM)DataContext;
            if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                if (vm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
                {
                    // The returned number picks the row to edit: with 5 items and a result of 1,
                    // lastPoint is 4, the last row; any other result keeps lastPoint at 0, the
                    // first row.
                    var curve = variantVM.AddADpCurvesRow();
                    ADpCurvesDataGrid.Focus();
                    var lastPoint = 0;
                    if (curve == 1)
                    {
                        lastPoint = ADpCurvesDataGrid.Items.Count - 1;
                    }

                    var index = new DataGridCellInfo(ADpCurvesDataGrid.Items[lastPoint], ADpCurvesDataGrid.Columns[0]);
                    ADpCurvesDataGrid.CurrentCell = index;
                    ADpCurvesDataGrid.ScrollIntoView(ADpCurvesDataGrid.Items[lastPoint]);
                    ADpCurvesDataGrid.BeginEdit();
                    // Validation runs on the last ADpCurvesVMs entry whichever grid row was opened
                    // for editing.
                    variantVM.ADpCurvesVMs[variantVM.ADpCurvesVMs.Count - 1].ValidationHandler();
                }
            }
        }

        private void ADpCurvesDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainVM vm)
            {
                if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (vm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
                    {
                        // Other grids' remove and copy flags are cleared before the ADpCurves
                        // buttons are recomputed, so they turn off while this grid has focus.
                        variantVM.IsRemoveQvDpLwRowEnabled = false;
                        variantVM.IsCopyQvDpLwRowEnabled = false;
                        variantVM.IsRemoveKoctRowEnabled = false;
                        variantVM.IsCopyKoctRowEnabled = false;
                        variantVM.CheckIfADpCurvesButtonsEnabled();
                    }
                }
            }
        }

        private void RemoveQvDpRow_OnClick(object sender, RoutedEventArgs e)
        {
            var itemToRemove = ADpCurvesDataGrid.SelectedItem as ADpCurvesVM;
            // With no ADpCurvesVM selected nothing is removed, but the current item, focus and
            // keyboard focus are still updated.
            itemToRemove?.GeneralVentilationVariantVM.RemoveADpCurvesRow.Execute(null);

            if (ADpCurvesDataGrid.SelectedIndex > -1)
            {
                ADpCurvesDataGrid.CurrentItem = ADpCurvesDataGrid.Items[ADpCurvesDataGrid.SelectedIndex];
            }

            ADpCurvesDataGrid.Focus();

            // SelectedCells[0].Item is the row's data item; keyboard focus moves to its parent
            // only when that item is a DataGridCell.
            if (ADpCurvesDataGrid.SelectedCells.Count > 0)
            {
                if (ADpCurvesDataGrid.SelectedCells[0].Item is DataGridCell dataCell)
                {
                    Keyboard.Focus((DataGridCell)dataCell.Parent);
                }
            }
        }
    }
}
