/*
 * ListView that exposes its multi-selection through a bindable SelectedItemsList property,
 * reassigned from SelectedItems on every selection change, and that generates
 * MultiSelectionListViewItem containers for its items.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Utils
{
    public class MultiSelectionListView : ListView
    {
        /// <summary>
        /// Defaults to null, so bound targets see nothing until the first selection change.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty =
                    DependencyProperty.Register(
                    "SelectedItemsList",
                    typeof(IList),
                    typeof(MultiSelectionListView),
                    new PropertyMetadata(null)
                );

        public MultiSelectionListView()
        {
            this.SelectionChanged += CustomDataGrid_SelectionChanged;
        }

        public IList SelectedItemsList
        {
            get
            {
                return (IList)GetValue(SelectedItemsListProperty);
            }
            set
            {
                SetValue(SelectedItemsListProperty, value);
            }
        }

        public void CustomDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedItemsList = this.SelectedItems;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultiSelectionListViewItem();
        }

        /// <summary>
        /// An item that is already a MultiSelectionListViewItem is used as its own container; any
        /// other item gets a new one.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MultiSelectionListViewItem;
        }
    }
}
