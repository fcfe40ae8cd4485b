/*
 * DataGrid that exposes its multi-selection through a bindable SelectedRowsList property,
 * reassigned from SelectedItems on every selection change, and that generates
 * MultiSelectionDataGridRow containers for its items.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Utils
{
    public class MultiSelectionDataGrid : DataGrid
    {
        /// <summary>
        /// Defaults to null, so bound targets see nothing until the first selection change.
        /// </summary>
        public static readonly DependencyProperty SelectedRowsListProperty =
                    DependencyProperty.Register(
                    "SelectedRowsList",
                    typeof(IList),
                    typeof(MultiSelectionDataGrid),
                    new PropertyMetadata(null)
                );

        public MultiSelectionDataGrid()
        {
            this.SelectionChanged += CustomDataGrid_SelectionChanged;
        }

        public IList SelectedRowsList
        {
            get
            {
                return (IList)GetValue(SelectedRowsListProperty);
            }
            set
            {
                SetValue(SelectedRowsListProperty, value);
            }
        }

        public void CustomDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedRowsList = this.SelectedItems;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultiSelectionDataGridRow();
        }

        /// <summary>
        /// An item that is already a MultiSelectionDataGridRow is used as its own row; any other
        /// item gets a new one.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MultiSelectionDataGridRow;
        }
    }
}
