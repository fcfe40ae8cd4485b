/*
 * Code-behind for the manifold details panel, mainly managing the Dp curves DataGrid, which
 * reaches the current ManifoldVariantVM through MainVM. Adding and removing rows is delegated to
 * the variant view model. After either change the grid is refocused and its current cell or item
 * is reset so that work continues on an existing row. Selection changes are pushed back as
 * SelectedADpCurvesRow and the variant rechecks its button states. The Return, select-all and
 * click-to-focus helpers behave as in the fan-coil panel.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.Manifold
{
    public partial class ManifoldDetailsV : UserControl
    {
        public ManifoldDetailsV()
        {
            InitializeComponent();
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (e.OriginalSource is UIElement element)
                {
                    element.MoveFocus(
                        new TraversalRequest(FocusNavigationDirection.Next));
                }
                e.Handled = true;
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            var textBox = e.OriginalSource as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null && !textBox.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                textBox.Focus();
            }
        }

        private void AddDpRow_Click(object sender, RoutedEventArgs e)
        {

            MainVM mainVM = (MainVM)DataContext;
            // The cast requires the current variant to be a ManifoldVariantVM; a different
            // non-null type throws InvalidCastException.
            ManifoldVariantVM? variantVM = (ManifoldVariantVM?)mainVM.CurrentProductVM.CurrentVariantVM;
            int addedRowCount = 0;
            if (variantVM != null)
            {
                addedRowCount = variantVM.AddADpCurvesRow();
            }

            DpCurvesGrid.Focus();
            var rowIndex = 0;
            // Only when exactly one row was added does editing move to the last item; otherwise
            // row 0 is used. Example: 3 rows plus one added gives Items.Count 4, so rowIndex is 3.
            if (addedRowCount == 1)
                rowIndex = DpCurvesGrid.Items.Count - 1;

            DataGridCellInfo dataGridCellInfo = new DataGridCellInfo(DpCurvesGrid.Items[rowIndex],
                DpCurvesGrid.Columns[0]);
            DpCurvesGrid.CurrentCell = dataGridCellInfo;
            DpCurvesGrid.ScrollIntoView(DpCurvesGrid.Items[rowIndex]);
            // Puts the first column of the chosen row straight into edit mode.
            DpCurvesGrid.BeginEdit();
            // Runs validation on the last entry of ADpCurvesPipingVMs; the null-conditional skips
            // this when no manifold variant was found.
            variantVM?.ADpCurvesPipingVMs[(variantVM.ADpCurvesPipingVMs.Count - 1)].ValidationHandler();
        }

        private void DpCurvesGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ADpCurvesPipingVM? selectedADpCurvesPipingVM = null;
            IList<object> list = (IList<object>)e.AddedItems;
            // An empty AddedItems, meaning the selection was cleared, leaves the value null, so
            // the variant's selected row is reset as well.
            if (list.Count > 0)
            {
                selectedADpCurvesPipingVM = (ADpCurvesPipingVM)list[0];
            }

            if (DataContext is MainVM mainVM)
            {
                // The empty property pattern matches only a non-null ManifoldVariantVM, so other
                // product types are ignored.
                if (mainVM.CurrentProductVM?.CurrentVariantVM is ManifoldVariantVM { } manifoldSimpleVariantVM)
                {
                   manifoldSimpleVariantVM.SelectedADpCurvesRow = selectedADpCurvesPipingVM;
                   manifoldSimpleVariantVM.CheckIfADpCurvesButtonsEnabled();
                }
            }
        }

        private void DpCurvesGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Delete == e.Key)
            {
                if (DpCurvesGrid.SelectedItem != null)
                {
                    if (DpCurvesGrid.SelectedItem is ADpCurvesPipingVM elementAt)
                    {
                        IEditableCollectionView editableCollectionView = DpCurvesGrid.Items;
                        // Delete removes a row only when no item is in edit mode, so Delete
                        // pressed while editing a cell goes to the cell's text.
                        if (!editableCollectionView.IsEditingItem)
                        {
                            // The row only supplies its owning variant; the removal command runs
                            // with a null parameter.
                            elementAt.manifoldVariantVM.RemoveADpCurvesRow.Execute(null);
                            if (DpCurvesGrid.SelectedIndex > -1)
                            {
                                // Points CurrentItem at whatever row stays selected; a
                                // SelectedIndex of -1 means no row is left to point at.
                                DpCurvesGrid.CurrentItem = DpCurvesGrid.Items[DpCurvesGrid.SelectedIndex];
                            }

                            // Handled is set only after a removal, so the grid's own Delete
                            // handling is suppressed only in that case.
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        private void DpCurveGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Delete == e.Key)
            {
                // Delete handling for this second grid is delegated to the shared utility.
                MCCommonUtils.HandleDeleteKeyInDatagrid(e);
            }
        }

        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            var mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM is ManifoldVariantVM
                    {
                    } manifoldVariantVM)
                {
                    // Focus entering the general fields disables the remove-row action for the Dp
                    // curves.
                    manifoldVariantVM.IsRemoveADpCurvesRowEnabled = false;
                }
            }
        }

        private void RemoveADpCurvesRow_OnClick(object sender, RoutedEventArgs e)
        {
            // Unlike the Delete key path, the button click does not check whether a row is being
            // edited.
            if (DpCurvesGrid.SelectedItem is ADpCurvesPipingVM elementAt)
                elementAt.manifoldVariantVM.RemoveADpCurvesRow.Execute(null);
            // Focus returns to the grid so the following CurrentItem update and keyboard
            // navigation apply to it.
            DpCurvesGrid.Focus();
            if (DpCurvesGrid.SelectedIndex > -1)
            {
                DpCurvesGrid.CurrentItem = DpCurvesGrid.Items[DpCurvesGrid.SelectedIndex];
            }
        }
    }
}
