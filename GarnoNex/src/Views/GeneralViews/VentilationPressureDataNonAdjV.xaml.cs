/*
 * Wires the DpCurvesGrid of QvDp points to the GeneralVentilationVariantVM under
 * MainVM.CurrentProductVM.CurrentVariantVM: selection sets SelectedQvDpPointsRow, focus turns off
 * the Koct and QvDpLw row buttons before the QvDp point buttons are recomputed, and the add button
 * appends a point and opens it for editing. Return inside the grid moves focus on instead of being
 * handled by the grid.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.GeneralViews
{
    public partial class VentilationPressureDataNonAdjV
    {
        public VentilationPressureDataNonAdjV()
        {
            InitializeComponent();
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

        private void DpCurvesGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return is marked handled even when focus cannot move, so the grid's own Enter
            // handling does not run.
            if (e.Key == Key.Return)
            {
                if (e.OriginalSource is UIElement element)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                e.Handled = true;
            }
        }

        private void DpCurvesGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            var vm = (MainVM)DataContext;
            if (vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                if (vm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
                {
                    // Other grids' remove and copy flags are cleared so their buttons turn off
                    // while this grid has focus.
                    variantVM.IsRemoveQvDpLwRowEnabled = false;
                    variantVM.IsCopyQvDpLwRowEnabled = false;
                    variantVM.IsRemoveKoctRowEnabled = false;
                    variantVM.IsCopyKoctRowEnabled = false;
                    variantVM.CheckIfQvDpPointsButtonsEnabled();
                }
            }
        }

        private void DpCurvesGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when rows were only deselected, clearing the variant's selected point.
            QvDpPointsVentilationVM dataRow = null;
            var list = e.AddedItems;
            if (list.Count > 0)
            {
                dataRow = (QvDpPointsVentilationVM)list[0];
            }

            // A DataContext that is not a MainVM makes this handler do nothing.
            var vm = DataContext as MainVM;
            if (vm != null && vm.CurrentProductVM != null && vm.CurrentProductVM.CurrentVariantVM != null)
            {
                if (vm.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM variantVM)
                {
                    variantVM.SelectedQvDpPointsRow = dataRow;
                    variantVM.CheckIfQvDpPointsButtonsEnabled();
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
                    variantVM.AddQvDpPointsRow();
                    DpCurvesGrid.Focus();
                    // The new point is taken to be last: with 6 items lastPoint is 5, whose first
                    // column becomes current, is scrolled into view and enters edit.
                    var lastPoint = DpCurvesGrid.Items.Count - 1;
                    var index = new DataGridCellInfo(DpCurvesGrid.Items[lastPoint], DpCurvesGrid.Columns.First());
                    DpCurvesGrid.CurrentCell = index;
                    DpCurvesGrid.ScrollIntoView(DpCurvesGrid.Items[lastPoint]);
                    DpCurvesGrid.BeginEdit();
                    // Validation runs on the newest QvDpPointsVMs entry, taken to be the row just
                    // added.
                    variantVM.QvDpPointsVMs[variantVM.QvDpPointsVMs.Count - 1].ValidationHandler();
                }
            }
        }
    }
}
