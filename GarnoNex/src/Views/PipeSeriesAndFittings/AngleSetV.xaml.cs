/*
 * Code-behind for a WPF control that edits the angle-set rows of the current variant, which can be
 * a pipe-series or a duct-series variant view model. Each handler reads MainVM from DataContext
 * and follows CurrentProductVM.CurrentVariantVM. It then passes adds, removals and selection
 * changes to whichever of the two variant types that is. The `as` and `is` tests skip a variant of
 * any other type. Keyboard handlers let Return advance focus and let Delete remove the selected
 * row when no cell is being edited. Grid focus turns the remove flag on, and selection changes
 * tell the variant to recheck its buttons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.PipeSeriesAndFittings
{
    /// <summary>
    /// Interaction logic for AngleSetV.xaml
    /// </summary>
    public partial class AngleSetV : UserControl
    {
        public AngleSetV()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Return in a value field moves focus to the next element, as Tab would, and marking it
        /// handled stops the key from going on to other handlers.
        /// </summary>
        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UIElement element = e.OriginalSource as UIElement;
                element?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true; // Handle the return key press
            }
        }
        private void AddAngleSetRow_Click(object sender, RoutedEventArgs e)
        {
            // The direct cast needs DataContext to be a MainVM; the test below only guards the
            // product and the variant.
            MainVM vm = (MainVM)DataContext;
            if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                // The add is sent to whichever of the two variant types the current variant turns
                // out to be.
                PipeSeriesAndFittingsVariantVM? pipesSeriesVariantVM = vm.CurrentProductVM.CurrentVariantVM as PipeSeriesAndFittingsVariantVM;
                pipesSeriesVariantVM?.AddAngleSetRow();

                DuctSeriesAndFittingsVariantVM? ductSeriesVariantVM = vm.CurrentProductVM.CurrentVariantVM as DuctSeriesAndFittingsVariantVM;
                ductSeriesVariantVM?.AddAngleSetRow();
            }
        }
        private void RemoveAngleSetRow_OnClick(object sender, RoutedEventArgs e)
        {
            MainVM vm = (MainVM)DataContext;
            PipeSeriesAndFittingsVariantVM? pipesSeriesVariantVM = vm.CurrentProductVM.CurrentVariantVM as PipeSeriesAndFittingsVariantVM;
            // A null selection is cast and passed through as null, so the variant's remove method
            // receives it.
            pipesSeriesVariantVM?.RemoveAngleSetRow((AngleSetVMBase)AngleSetDataGrid.SelectedItem);

            DuctSeriesAndFittingsVariantVM? ductSeriesVariantVM = vm.CurrentProductVM.CurrentVariantVM as DuctSeriesAndFittingsVariantVM;
            ductSeriesVariantVM?.RemoveAngleSetRow((AngleSetVMBase)AngleSetDataGrid.SelectedItem);
            // Focus goes back to the grid after the button click so that keyboard Delete and
            // Escape work on it again.
            AngleSetDataGrid.Focus();
        }
        private void AngleSetDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape abandons the current cell or row edit.
                    AngleSetDataGrid.CancelEdit();
                    break;

                case Key.Delete:
                    if (AngleSetDataGrid.SelectedItem != null)
                    {
                        AngleSetVMBase? selectedAngleSet = AngleSetDataGrid.SelectedItem as AngleSetVMBase;
                        if (selectedAngleSet != null)
                        {
                            // While a cell is being edited, Delete is left to the editor, for
                            // example to delete text, so a row is removed only when the collection
                            // view reports no item in edit.
                            if (!((System.ComponentModel.IEditableCollectionView)AngleSetDataGrid.Items).IsEditingItem)
                            {
                                // The row is removed through its own Parent reference, not the
                                // MainVM chain. If Parent is null nothing is removed, but the key
                                // is still marked handled.
                                selectedAngleSet.Parent?.RemoveAngleSetRow((AngleSetVMBase)AngleSetDataGrid.SelectedItem);

                                // After removal SelectedIndex may point at a neighbouring row, or
                                // be -1 when the grid is empty. Moving CurrentItem to that row
                                // keeps the keyboard cursor in step with the selection.
                                if (AngleSetDataGrid.SelectedIndex > -1)
                                {
                                    AngleSetDataGrid.CurrentItem = AngleSetDataGrid.Items[AngleSetDataGrid.SelectedIndex];
                                }

                                e.Handled = true;
                            }
                        }
                    }
                    break;
            }

        }
        private void AngleSetDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selection is cleared AddedItems is empty, so selectedItem stays null and
            // the variant's selected row is cleared too.
            AngleSetVMBase? selectedItem = null;
            var addedItems = e.AddedItems;

            if (addedItems.Count > 0)
            {
                // Only the first added item is used, and the direct cast requires it to be an
                // AngleSetVMBase.
                selectedItem = (AngleSetVMBase)addedItems[0];
            }

            if (DataContext is MainVM vm)
            {
                if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (vm.CurrentProductVM.CurrentVariantVM is PipeSeriesAndFittingsVariantVM pipesSeriesVariantVM)
                    {
                        // `as` yields null when the row is not a pipe-series angle set.
                        pipesSeriesVariantVM.SelectedAngleRow = selectedItem as PipeSeriesAngleSetVM;

                        if (selectedItem != null)
                        {
                            // For pipe variants, selecting an angle row clears the
                            // equivalent-length selection, so only one of the two is held. The
                            // duct branch has no such step.
                            pipesSeriesVariantVM.SelectedEquivalentLengthRow = null;
                        }

                        pipesSeriesVariantVM.CheckIfButtonsEnabled();
                    }

                    if (vm.CurrentProductVM.CurrentVariantVM is DuctSeriesAndFittingsVariantVM ductSeriesVariantVM)
                    {
                        ductSeriesVariantVM.SelectedAngleRow = selectedItem as DuctSeriesAngleSetVM;

                        ductSeriesVariantVM.CheckIfButtonsEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// Focus on the grid turns on the remove flag. For pipe variants, General_GotFocus in
        /// PipeTypeTechnicalDataV turns it off again.
        /// </summary>
        private void AngleSetDataGrid_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainVM vm)
            {
                if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (vm.CurrentProductVM.CurrentVariantVM is PipeSeriesAndFittingsVariantVM pipeSeriesVariantVM)
                    {
                        pipeSeriesVariantVM.IsRemoveAngleSetRowEnabled = true;
                    }

                    if (vm.CurrentProductVM.CurrentVariantVM is DuctSeriesAndFittingsVariantVM ductSeriesVariantVM)
                    {
                        ductSeriesVariantVM.IsRemoveAngleSetRowEnabled = true;
                    }
                }
            }
        }
    }
}
