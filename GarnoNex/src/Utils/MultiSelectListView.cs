/*
 * Extends ListView so the current multi-selection can be bound through a dependency property. The
 * constructor subscribes to the control's own SelectionChanged, and the handler copies the
 * built-in SelectedItems collection into SelectedItemsList each time the selection changes. The
 * item container overrides make the control produce MultiSelectionListViewItem containers.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace GarnoNex.Utils
{
    public class MultiSelectListView : ListView
    {
        //Constructor
        public MultiSelectListView()
        {
            // Tell us when the selection changes!
            SelectionChanged += CustomDataGrid_SelectionChanged;
        }

        #region DependencyProperties
        /// <summary>
        /// Registered with a null default, so SelectedItemsList stays null until the first
        /// selection change.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsListProperty = DependencyProperty.Register(
            "SelectedItemsList", typeof(IList), typeof(MultiSelectListView), new PropertyMetadata(null));

        public IList SelectedItemsList
        {
            get => (IList) GetValue(SelectedItemsListProperty);
            set => SetValue(SelectedItemsListProperty, value);
        }
        #endregion

        #region Selection Changed Event

        public void CustomDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Assigns the control's own SelectedItems collection itself, not a snapshot, so
            // readers see that live collection.
            SelectedItemsList = SelectedItems;
        }
        #endregion

        #region Default Generated Methods
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Called for every item that is not already a container, so each one gets wrapped in a
            // MultiSelectionListViewItem.
            return new MultiSelectionListViewItem();
        }

        protected override Boolean IsItemItsOwnContainerOverride(object item)
        {
            // Only items that already are MultiSelectionListViewItem instances are used directly
            // without a new wrapper.
            return item is MultiSelectionListViewItem;
        }
        #endregion
    }
}
