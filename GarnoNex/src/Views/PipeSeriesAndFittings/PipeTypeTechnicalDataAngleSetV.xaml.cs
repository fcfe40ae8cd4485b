/*
 * Code-behind for the angle-set table of a pipe-series variant. It handles keyboard and mouse
 * input in the grid and its text boxes. Row adds and removals go to the current
 * PipeSeriesAndFittingsVariantVM, reached through the MainVM DataContext. Selection and focus
 * changes push the selected row and the remove-button state back to that variant.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.PipeSeriesAndFittings
{
    public partial class PipeTypeTechnicalDataAngleSetV
    {
        public PipeTypeTechnicalDataAngleSetV()
        {
            InitializeComponent();
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return moves focus to the next element instead of reaching the control, so Enter
            // steps through the value fields.
            if (e.Key.Equals(Key.Return))
            {
                if (e.OriginalSource is UIElement element)
                {
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                e.Handled = true;
            }
        }

        private void HnDpCurvesGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Delete is passed to the shared helper; every other key continues unhandled.
            if (Key.Delete == e.Key)
            {
                Utils.MCCommonUtils.HandleDeleteKeyInDatagrid(e);
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // Acts only when the event came from a TextBox; other sources are left unhandled.
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();

                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textbox)
            {
                // The first click on an unfocused box is swallowed and replaced by an explicit
                // focus, so that click does not place the caret; once the box has focus, clicks
                // pass through normally.
                if (!textbox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textbox.Focus();
                }
            }
        }
        
        private void AddAngleSetRow_Click(object sender, RoutedEventArgs e)
        {
            // Direct casts: a DataContext that is not a MainVM, or a variant of another type,
            // throws InvalidCastException.
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                PipeSeriesAndFittingsVariantVM curentVariant =
                    (PipeSeriesAndFittingsVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
                curentVariant.AddAngleSetRow();
            }
        }

        /// <summary>
        /// The null-conditional chain does nothing when there is no product or variant; an empty
        /// selection is passed on as null.
        /// </summary>
        private void RemoveAngleSetRow_OnClick(object sender, RoutedEventArgs e)
        {
            ((PipeSeriesAndFittingsVariantVM) ((MainVM) DataContext).CurrentProductVM?.CurrentVariantVM)?
                .RemoveAngleSetRow((AngleSetVMBase) AngleSetDataGrid.SelectedItem);
            // Returns keyboard focus to the grid after the button click, which also runs the
            // GotFocus handler below.
            AngleSetDataGrid.Focus();
        }
        
        private void AngleSetDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Delete == e.Key)
            {
                DependencyObject visual = (DependencyObject) e.OriginalSource;
                // Walks up the visual tree from the element that received the key until it reaches
                // the enclosing DataGridRow, or null if there is none.
                while (visual != null && !(visual is DataGridRow))
                {
                    visual = VisualTreeHelper.GetParent(visual);
                }

                // If Delete was pressed outside any row, it is swallowed so the grid does not act
                // on it.
                if (visual == null)
                {
                    e.Handled = true;
                }
                else
                {
                    // While a row is being edited, Delete is left alone so it edits the cell text.
                    if (visual is DataGridRow row && !row.IsEditing)
                    {
                        AngleSetVM angleSetRow = row.Item as AngleSetVM;
                        // The row only supplies the variant; the item removed is the grid's
                        // SelectedItem. Nothing happens if the row item is not an AngleSetVM.
                        angleSetRow?.VariantVM.RemoveAngleSetRow((AngleSetVM) AngleSetDataGrid.SelectedItem);
                        // SelectedIndex is -1 when nothing remains selected; otherwise the current
                        // cell follows the new selection.
                        if (AngleSetDataGrid.SelectedIndex > -1)
                        {
                            AngleSetDataGrid.CurrentItem = AngleSetDataGrid.Items[AngleSetDataGrid.SelectedIndex];
                        }
                        // Marks Delete handled so the DataGrid's built-in delete does not also
                        // run.
                        e.Handled = true;
                    }
                }
            }
        }

        private void AngleSetDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PipeSeriesAngleSetVM selectedItem = null;
            // Only the first newly added item is used. An emptied selection, or an item of another
            // type, leaves null, which clears the variant's SelectedAngleRow.
            var list = (IList<object>) e.AddedItems;
            if (list.Count > 0)
            {
                selectedItem = list[0] as PipeSeriesAngleSetVM;
            }
            
            if (DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is PipeSeriesAndFittingsVariantVM curentVariant)
                    {
                        curentVariant.SelectedAngleRow = selectedItem;
                        // Runs after the assignment, so it sees the new selected row.
                        curentVariant.CheckIfButtonsEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// GotFocus bubbles, so this runs whenever the grid or any cell inside it gains focus, and
        /// it enables the remove button.
        /// </summary>
        private void AngleSetDataGrid_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is PipeSeriesAndFittingsVariantVM curentVariant)
                    {
                        curentVariant.IsRemoveAngleSetRowEnabled = true;
                    }
                }
            }
        }
    }
}
