/*
 * Code-behind for a WPF control that edits two grids of the current pipe-series variant: tube
 * series rows and flexible pipe rows. The add and remove buttons reach the variant through
 * MainVM.CurrentProductVM.CurrentVariantVM and cast it to PipeSeriesAndFittingsVariantVM, so they
 * expect the current variant to be of that type. Keyboard Delete instead removes through the
 * selected row's own VariantVM reference. The IsRemove...RowEnabled flags are shared with
 * AngleSetV: focus on a grid sets its own flag, and focus on the general fields clears all three.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.PipeSeriesAndFittings
{
    /// <summary>
    /// Interaction logic for PipeTypeTechnicalDataV.xaml
    /// </summary>
    public partial class PipeTypeTechnicalDataV : UserControl
    {
        public PipeTypeTechnicalDataV()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Return moves focus on to the next element, as Tab would, and is marked handled so no
        /// other handler acts on it.
        /// </summary>
        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UIElement? element = e.OriginalSource as UIElement;
                element?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true; // Handle the return key press
            }
        }
        private void AddTubeSerieRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM vm = (MainVM)DataContext;
            if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                // This direct cast throws InvalidCastException if the current variant is of
                // another type, such as a duct-series variant.
                PipeSeriesAndFittingsVariantVM pipesSeriesVariantVM = (PipeSeriesAndFittingsVariantVM)vm.CurrentProductVM.CurrentVariantVM;
                pipesSeriesVariantVM.AddTubeSeriesRow();
            }
        }
        private void RemoveTubeSerieRow_OnClick(object sender, RoutedEventArgs e)
        {
            MainVM? vm = (MainVM)DataContext;
            // With no product or no variant the `?.` chain gives null, the cast keeps it null, and
            // nothing is removed. A non-null variant of another type still makes the cast throw.
            PipeSeriesAndFittingsVariantVM? pipesSeriesVariantVM = (PipeSeriesAndFittingsVariantVM?)vm.CurrentProductVM?.CurrentVariantVM;
            pipesSeriesVariantVM?.RemoveTubeSeriesRow((TubeSeriesVM)TubeSeriesDataGrid.SelectedItem);
            // Focus goes back to the grid after the button click so keyboard Delete and Escape act
            // on it again.
            TubeSeriesDataGrid.Focus();
        }
        private void TubeSeriesDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    TubeSeriesDataGrid.CancelEdit();
                    break;

                case Key.Delete:
                    if (TubeSeriesDataGrid.SelectedItem != null)
                    {
                        TubeSeriesVM? selectedSerie = TubeSeriesDataGrid.SelectedItem as TubeSeriesVM;
                        if (selectedSerie != null)
                        {
                            // Delete inside a cell editor is left to the editor; a row is removed
                            // only when the collection view reports no item being edited.
                            if (!((System.ComponentModel.IEditableCollectionView)TubeSeriesDataGrid.Items).IsEditingItem)
                            {
                                // The row removes itself through its VariantVM reference, so this
                                // path does not depend on DataContext.
                                selectedSerie.VariantVM.RemoveTubeSeriesRow((TubeSeriesVM)TubeSeriesDataGrid.SelectedItem);

                                // After removal SelectedIndex may point at a neighbouring row, or
                                // be -1 when the grid is empty. Setting CurrentItem keeps the
                                // keyboard cursor on the selected row.
                                if (TubeSeriesDataGrid.SelectedIndex > -1)
                                {
                                    TubeSeriesDataGrid.CurrentItem = TubeSeriesDataGrid.Items[TubeSeriesDataGrid.SelectedIndex];
                                }

                                // Marked handled so the grid's built-in delete does not also run
                                // on the same key press.
                                e.Handled = true;
                            }
                        }
                    }
                    break;
            }

        }
        /// <summary>
        /// Focus on the general fields clears all three remove flags, including the angle-set flag
        /// that AngleSetV sets. The remove buttons then stay off until a grid gets focus again.
        /// </summary>
        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainVM vm)
            {
                if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (vm.CurrentProductVM.CurrentVariantVM is PipeSeriesAndFittingsVariantVM pipesSeriesVariantVM)
                    {
                        pipesSeriesVariantVM.IsRemoveAngleSetRowEnabled = false;
                        pipesSeriesVariantVM.IsRemoveTubeSeriesRowEnabled = false;
                        pipesSeriesVariantVM.IsRemoveFlexiblePipeRowEnabled = false;
                    }
                }
            }
        }
        /// <summary>
        /// Only this grid's own flag is set here. After focus moves straight from one grid to
        /// another, more than one flag can be true at once.
        /// </summary>
        private void TubeSeriesDataGrid_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainVM vm)
            {
                if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (vm.CurrentProductVM.CurrentVariantVM is PipeSeriesAndFittingsVariantVM pipesSeriesVariantVM)
                    {
                        pipesSeriesVariantVM.IsRemoveTubeSeriesRowEnabled = true;
                    }
                }
            }
        }
        private void AddFlexiblePipeRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM vm = (MainVM)DataContext;
            if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                // Same direct cast as in AddTubeSerieRow_Click; any variant type other than
                // PipeSeriesAndFittingsVariantVM throws here.
                PipeSeriesAndFittingsVariantVM pipesSeriesVariantVM = (PipeSeriesAndFittingsVariantVM)vm.CurrentProductVM.CurrentVariantVM;
                pipesSeriesVariantVM.AddFlexiblePipeRow();
            }
        }
        private void RemoveFlexiblePipeRow_OnClick(object sender, RoutedEventArgs e)
        {
            MainVM? vm = (MainVM)DataContext;
            PipeSeriesAndFittingsVariantVM? pipesSeriesVariantVM = (PipeSeriesAndFittingsVariantVM?)vm.CurrentProductVM?.CurrentVariantVM;
            // A null selection is passed through as null to the variant's remove method.
            pipesSeriesVariantVM?.RemoveFlexiblePipeRow((FlexiblePipeVM)FlexiblePipeDataGrid.SelectedItem);
            FlexiblePipeDataGrid.Focus();
        }
        private void FlexiblePipeDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    FlexiblePipeDataGrid.CancelEdit();
                    break;

                case Key.Delete:
                    if (FlexiblePipeDataGrid.SelectedItem != null)
                    {
                        FlexiblePipeVM? selectedPipeFlexible = FlexiblePipeDataGrid.SelectedItem as FlexiblePipeVM;
                        if (selectedPipeFlexible != null)
                        {
                            if (!((System.ComponentModel.IEditableCollectionView)FlexiblePipeDataGrid.Items).IsEditingItem)
                            {
                                // Like the tube grid, the row is removed through its own VariantVM
                                // rather than through the MainVM chain.
                                selectedPipeFlexible.VariantVM.RemoveFlexiblePipeRow((FlexiblePipeVM)FlexiblePipeDataGrid.SelectedItem);

                                if (FlexiblePipeDataGrid.SelectedIndex > -1)
                                {
                                    // Keeps the keyboard cursor on whatever row the selection
                                    // moved to after the removal.
                                    FlexiblePipeDataGrid.CurrentItem = FlexiblePipeDataGrid.Items[FlexiblePipeDataGrid.SelectedIndex];
                                }

                                e.Handled = true;
                            }
                        }
                    }
                    break;
            }

        }
        /// <summary>
        /// Turns on only the flexible-pipe remove flag; General_GotFocus is what turns it off
        /// again.
        /// </summary>
        private void FlexiblePipeDataGrid_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainVM vm)
            {
                if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (vm.CurrentProductVM.CurrentVariantVM is PipeSeriesAndFittingsVariantVM pipesSeriesVariantVM)
                    {
                        pipesSeriesVariantVM.IsRemoveFlexiblePipeRowEnabled = true;
                    }
                }
            }
        }
    }
}
