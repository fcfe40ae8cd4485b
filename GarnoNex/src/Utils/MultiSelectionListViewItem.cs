using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Item container of the multi-selection list views. A press on an item that is already
    /// selected keeps the whole selection, so several selected items can be dragged together; the
    /// item alone is selected when the button is released without a drag.
    /// </summary>
    public class MultiSelectionListViewItem : ListViewItem
    {
        /// <summary>
        /// Whether the last press landed on an already selected item and its selection change was
        /// put off until the release.
        /// </summary>
        private bool isSelectionPostponed;

        /// <summary>
        /// Leaves a selected item's selection alone on a plain press, so a drag takes all
        /// selected items.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            isSelectionPostponed = IsSelected && Keyboard.Modifiers == ModifierKeys.None;
            if (isSelectionPostponed)
            {
                Focus();
                e.Handled = true;
                return;
            }
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Makes the put-off selection of a press that did not start a drag.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (isSelectionPostponed)
            {
                isSelectionPostponed = false;
                ListBox listBox = ItemsControl.ItemsControlFromItemContainer(this) as ListBox;
                if (listBox != null && listBox.SelectionMode != SelectionMode.Single)
                {
                    listBox.SelectedItems.Clear();
                }
                IsSelected = true;
            }
            base.OnMouseLeftButtonUp(e);
        }
    }
}
