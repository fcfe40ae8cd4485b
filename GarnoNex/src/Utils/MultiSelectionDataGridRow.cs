using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Row container of MultiSelectionDataGrid. A press on a row that is already selected keeps the
    /// whole selection, so several selected rows can be dragged together; the row alone is
    /// selected when the button is released without a drag.
    /// </summary>
    public class MultiSelectionDataGridRow : DataGridRow
    {
        /// <summary>
        /// Whether the last press landed on an already selected row and its selection change was
        /// put off until the release.
        /// </summary>
        private bool isSelectionPostponed;

        /// <summary>
        /// Leaves a selected row's selection alone on a plain press, so a drag takes all selected
        /// rows.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            isSelectionPostponed = IsSelected && Keyboard.Modifiers == ModifierKeys.None && !IsEditing;
            if (isSelectionPostponed)
            {
                e.Handled = true;
                return;
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Makes the put-off selection of a press that did not start a drag: this row alone.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (isSelectionPostponed)
            {
                isSelectionPostponed = false;
                DataGrid dataGrid = ItemsControl.ItemsControlFromItemContainer(this) as DataGrid;
                if (dataGrid != null)
                {
                    dataGrid.SelectedItems.Clear();
                    dataGrid.SelectedItem = Item;
                }
            }
            base.OnPreviewMouseLeftButtonUp(e);
        }
    }
}
