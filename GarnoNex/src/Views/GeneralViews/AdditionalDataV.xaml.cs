/*
 * Code-behind for a window where the user moves ProductPropertyVM items between the available list
 * (AvailablePropertyTypes) and the product grid (ProductPropertyTypes), by drag and drop or with
 * the Delete key. The actual moves are left to the AdditionalDataVM that serves as DataContext. On
 * a left press, each list records the drag start point, copies its current selection into its own
 * selection field and notes whether the press landed on a scrollbar. A mouse move then starts a
 * drag once the pointer passes the system drag threshold. The drop handler checks which control
 * the data came from and passes the stored selection to the view model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for AdditionalDataV.xaml
    /// </summary>
    public partial class AdditionalDataV : Window
    {
        /// <summary>
        /// Selection copied from the available list on a press or at drag start;
        /// ProductPropertyUIElement_OnDrop passes it to MovePropertiesToProduct. It is replaced
        /// with a new list each time rather than cleared.
        /// </summary>
        private List<ProductPropertyVM> selectedAvailablePropertyVMs = new List<ProductPropertyVM>();

        /// <summary>
        /// Selection copied from the product grid; it is cleared and refilled on each press and is
        /// what AvailablePropertyUIElement_OnDrop removes. The selection-change and mouse-move
        /// handlers add to it only when it is empty.
        /// </summary>
        private List<ProductPropertyVM> selectedProductPropertyVMs = new List<ProductPropertyVM>();

        /// <summary>
        /// Window-relative position (GetPosition(null)) of the last left press in either list,
        /// shared by both mouse-move handlers for the drag threshold test.
        /// </summary>
        private Point dragStartPoint;

        /// <summary>
        /// True when the last press landed inside a ScrollBar, so dragging a scroll thumb never
        /// starts a drag and drop; a press directly on a ScrollViewer leaves the previous value in
        /// place.
        /// </summary>
        private bool scrollBarDragged;

        public AdditionalDataV(AdditionalDataVM additionalDataVm)
        {
            this.InitializeComponent();
            this.DataContext = additionalDataVm;
            // Index 2 depends on the column order defined in the XAML; product items hide that
            // third column.
            if (additionalDataVm.IsProduct)
                this.ProductPropertyTypes.Columns[2].Visibility = Visibility.Collapsed;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ProductPropertyTypes_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.dragStartPoint = e.GetPosition(null);
            MultiSelectionDataGrid dataGrid = sender as MultiSelectionDataGrid;
            if (dataGrid == null)
                return;
            this.selectedProductPropertyVMs.Clear();
            // Preview events tunnel before the grid handles the click, so this copies the
            // selection as it was before the click, which lets a multi-row selection be dragged as
            // a whole.
            this.selectedProductPropertyVMs.AddRange(dataGrid.SelectedItems.Cast<ProductPropertyVM>());
            object originalSource = e.OriginalSource;
            if (originalSource.GetType() == typeof(ScrollViewer))
                return;
            this.scrollBarDragged = this.FindVisualParent<System.Windows.Controls.Primitives.ScrollBar>(originalSource as DependencyObject) != null;
        }

        private void ProductPropertyTypes_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    this.ProductPropertyTypes.CancelEdit();
                    break;
                case Key.Delete:
                    object selectedItem = this.ProductPropertyTypes.SelectedItem;
                    if (selectedItem == null)
                        break;
                    ProductPropertyVM productPropertyVm = selectedItem as ProductPropertyVM;
                    if (productPropertyVm == null)
                        break;
                    // Removal only happens when no cell is being edited, so Delete inside an
                    // edited cell still acts on the text. Only the single SelectedItem is removed,
                    // not the whole multi-selection.
                    if (!((IEditableCollectionView)this.ProductPropertyTypes.Items).IsEditingItem)
                    {
                        List<ProductPropertyVM> properties = new List<ProductPropertyVM>();
                        // The index is taken before removal so the current row keeps its position.
                        // Example: deleting index 2 of 5 leaves 4 items, and the former index 3
                        // becomes current at index 2. Deleting index 4 of 5 leaves 4 items, so the
                        // last item, index 3, becomes current.
                        int selectedIndex = this.ProductPropertyTypes.SelectedIndex;
                        properties.Add(productPropertyVm);
                        productPropertyVm.AdditionalDataVm.RemovePropertiesFromProduct(properties);
                        if (this.ProductPropertyTypes.Items.Count > selectedIndex)
                            this.ProductPropertyTypes.CurrentItem = this.ProductPropertyTypes.Items[selectedIndex];
                        else if (this.ProductPropertyTypes.Items.Count > 0)
                            this.ProductPropertyTypes.CurrentItem = this.ProductPropertyTypes.Items[this.ProductPropertyTypes.Items.Count - 1];
                        // Set only on the removal path, so the grid's own Delete handling does not
                        // also run.
                        e.Handled = true;
                        break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Unlike the grid handler, this reads SelectedItemsList and returns early when it is null,
        /// after updating dragStartPoint but before touching scrollBarDragged.
        /// </summary>
        private void AvailablePropertyTypes_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.dragStartPoint = e.GetPosition(null);
            List<ProductPropertyVM> selectedProperties = new List<ProductPropertyVM>();
            if (this.AvailablePropertyTypes.SelectedItemsList == null)
                return;
            foreach (object selectedItem in (IEnumerable)AvailablePropertyTypes.SelectedItemsList)
                selectedProperties.Add((ProductPropertyVM)selectedItem);
            this.selectedAvailablePropertyVMs = selectedProperties;
            object originalSource = e.OriginalSource;
            if (originalSource.GetType() == typeof(ScrollViewer))
                return;
            this.scrollBarDragged = this.FindVisualParent<System.Windows.Controls.Primitives.ScrollBar>(originalSource as DependencyObject) != null;
        }

        private void ProductPropertyUIElement_OnDrop(object sender, DragEventArgs e)
        {
            // The dragged data is the source control itself. The name check means only drags that
            // start in the available list add properties, so a grid dropped onto itself does
            // nothing.
            MultiSelectionListView sourceListView = (MultiSelectionListView)e.Data.GetData(typeof(MultiSelectionListView));
            if (sourceListView == null || !sourceListView.Name.Equals("AvailablePropertyTypes"))
                return;
            AdditionalDataVM dataContext = (AdditionalDataVM)this.DataContext;
            dataContext.MovePropertiesToProduct(this.selectedAvailablePropertyVMs);
        }

        private void AvailablePropertyUIElement_OnDrop(object sender, DragEventArgs e)
        {
            // Mirror of ProductPropertyUIElement_OnDrop: only a drag that starts in the product
            // grid removes the stored grid selection from the product.
            DataGrid sourceDataGrid = (DataGrid)e.Data.GetData(typeof(MultiSelectionDataGrid));
            if (sourceDataGrid == null || !sourceDataGrid.Name.Equals("ProductPropertyTypes"))
                return;
            AdditionalDataVM dataContext = (AdditionalDataVM)this.DataContext;
            dataContext.RemovePropertiesFromProduct(this.selectedProductPropertyVMs);
        }

        private void ProductPropertyTypes_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point actualDragPosition = e.GetPosition(null);
            Vector vector = this.dragStartPoint - actualDragPosition;
            // A drag needs the left button held, movement beyond the system minimum on at least
            // one axis, and a press that was not on a scrollbar. Example: if both minima were 4, a
            // move of (3,5) starts a drag and (3,4) does not.
            if (e.LeftButton != MouseButtonState.Pressed ||
                (Math.Abs(vector.X) <= SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(vector.Y) <= SystemParameters.MinimumVerticalDragDistance) || this.scrollBarDragged) return;

            DataGrid dataGrid = (DataGrid) sender;
            // Brings the stored selection and the grid into line. An empty copy takes the grid's
            // selection, and an empty grid selection clears the copy. Otherwise, stored rows
            // missing from the grid's selection are selected again, which restores a
            // multi-selection that the click may have reduced.
            if (this.selectedProductPropertyVMs.Count == 0)
            {
                foreach (var o in dataGrid.SelectedItems)
                    this.selectedProductPropertyVMs.Add((ProductPropertyVM)o);
            }
            else
            {
                if (dataGrid.SelectedItems.Count == 0)
                {
                    this.selectedProductPropertyVMs.Clear();
                }
                else
                {
                    foreach (ProductPropertyVM selectedProductPropertyVm in this.selectedProductPropertyVMs)
                    {
                        if (!dataGrid.SelectedItems.Contains(selectedProductPropertyVm))
                            dataGrid.SelectedItems.Add(selectedProductPropertyVm);
                    }
                }
            }
            // Blocks until the drop or cancel. Passing the grid as the data is what
            // AvailablePropertyUIElement_OnDrop reads back by type.
            DragDrop.DoDragDrop(dataGrid, dataGrid, DragDropEffects.Move);
        }

        private void AvailablePropertyTypes_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point actualDragPosition = e.GetPosition(null);
            Vector vector = this.dragStartPoint - actualDragPosition;
            if (e.LeftButton != MouseButtonState.Pressed ||
                (Math.Abs(vector.X) <= SystemParameters.MinimumHorizontalDragDistance && Math.Abs(vector.Y) <= SystemParameters.MinimumVerticalDragDistance) ||
                this.scrollBarDragged)
                return;
            ListView listView = (ListView) sender;

            // A selection already stored on the press takes precedence, and SelectedItems is read
            // only when nothing was stored.
            if (selectedAvailablePropertyVMs.Count == 0)
            {
                var selectedList = new List<ProductPropertyVM>();
                foreach (var o in AvailablePropertyTypes.SelectedItems)
                    selectedList.Add((ProductPropertyVM) o);
                selectedAvailablePropertyVMs = selectedList;
            }
            DragDrop.DoDragDrop(listView, listView, DragDropEffects.Move);
        }

        /// <summary>
        /// Climbs from the parent of obj through VisualTreeHelper and matches the exact type only,
        /// so subclasses of TParentItem are skipped; returns null when the root is reached.
        /// </summary>
        private TParentItem FindVisualParent<TParentItem>(DependencyObject obj) where TParentItem : DependencyObject
        {
            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(obj);
            while (parent != null && parent.GetType() != typeof(TParentItem))
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            return parent as TParentItem;
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ProductPropertyTypes_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Makes the first selected row the view model's SelectedProductPropertyVM, or null
            // when none is selected, then lets CheckIfButtonsEnabled recompute the button states;
            // it also fills the stored grid selection if that is empty.
            AdditionalDataVM dataContext = (AdditionalDataVM) this.DataContext;
            DataGrid dataGrid = (DataGrid) sender;
            if (this.selectedProductPropertyVMs.Count == 0)
            {
                foreach (object selectedItem in dataGrid.SelectedItems)
                    this.selectedProductPropertyVMs.Add((ProductPropertyVM)selectedItem);
            }
            if (dataGrid.SelectedItems.Count > 0)
                dataContext.SelectedProductPropertyVM = (ProductPropertyVM)dataGrid.SelectedItems[0];
            else
                dataContext.SelectedProductPropertyVM = null;
            dataContext.CheckIfButtonsEnabled();
        }
    }
}
