/*
 * Code-behind for a dialog that arranges GroupVM groups in a tree and moves products between them.
 * It adds Ctrl-click multi-selection to the group TreeView, passes filter text and product
 * selections to the GroupingDialogVM held in DataContext, and runs drag and drop for both products
 * and groups. Multi-selection works by briefly setting the TreeView's non-public
 * IsSelectionChangeActive property through reflection, so several items can keep IsSelected at
 * once; the static selectedItems list tracks them. Preview mouse-down handlers record
 * dragStartPoint and the drag source, and preview mouse-move handlers start the drag once the
 * pointer passes the system drag distance. UIElement_OnDrop reads either a List<Product> or a
 * GroupVM and asks the view model to move it into the group under the drop target.
 */
using GarnoNex.Utils;
using GarnoNex.Utils.Models;
using MCDatabaseController.Models;
using GarnoNex.ViewModels.GeneralViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace GarnoNex.Views.GeneralViews
{
    using System.Windows.Input;

    /// <summary>
    /// Interaktionslogik für GroupingDialogV.xaml
    /// </summary>
    public partial class GroupingDialogV : Window
    {
        /// <summary>
        /// Looked up once by reflection. If TreeView has no such non-public instance property, this
        /// is null and AllowMultiSelection leaves the tree in single selection. Setting it to true
        /// around IsSelected changes is what lets several groups stay selected.
        /// </summary>
        private static readonly PropertyInfo IsSelectionChangeActiveProperty = typeof(TreeView)
            .GetProperty("IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Groups in the current multi-selection. Because the list is static, every GroupingDialogV
        /// instance shares it and it outlives a closed dialog. Ctrl+A replaces the list instead of
        /// clearing it.
        /// </summary>
        private static List<GroupVM> selectedItems = new List<GroupVM>();

        /// <summary>
        /// Alle ausgewählten Produkte
        /// Wenn nichts anderes selektiert ist, wird das Produkt beim Drag&Drop-Verschiebe-Event
        /// zum Rücksetzen auf SelectedGroupProducts gesetzt
        /// </summary>
        private List<Product> selectedProducts = new List<Product>();

        /// <summary>
        /// Pointer position at the last press, relative to the window root (GetPosition(null)).
        /// Both mouse-move handlers measure against it to decide whether a drag has started.
        /// </summary>
        private Point dragStartPoint;
        /// <summary>
        /// Set when a drag leaves a tree element. FrameworkElement_OnLoaded treats a non-null value
        /// as the signal to restore focus after a move, then clears it.
        /// </summary>
        private FrameworkElement draggedElement;
        /// <summary>
        /// Group under the last press in the tree. It is the payload of a group drag and the group
        /// that gets focus back after a move.
        /// </summary>
        private GroupVM selectedGroup;
        /// <summary>
        /// True when the product press landed inside a ScrollBar. This blocks product drags, so
        /// dragging the scroll bar thumb scrolls the list instead of starting a drag.
        /// </summary>
        private bool scrollBarDragged = false;
        /// <summary>
        /// True while a product drag is under way. The ListView selection handler then marks its
        /// event handled.
        /// </summary>
        private bool isDragging = false;

        public GroupingDialogV(GroupingDialogVM groupingDialogVm)
        {
            InitializeComponent();

            // Hooks up the Ctrl-click handler. This does nothing if the reflected property was not
            // found.
            AllowMultiSelection(this.GroupTreeView);

            this.DataContext = groupingDialogVm;
            // Button captions come from localized resources, not from the XAML.
            this.OkButton.Content = App.LocalStr("Message_OK");
            this.CancelButton.Content = App.LocalStr("Message_Cancel");
        }

        /// <summary>
        /// https://www.codeproject.com/Tips/791931/WPFplusTreeplusViewplusMultiselect
        /// </summary>
        /// <param name="treeView"></param>
        public static void AllowMultiSelection(TreeView treeView)
        {
            if (IsSelectionChangeActiveProperty == null)
            {
                return;
            }

            // By mouse-up, the press has already made the clicked item the TreeView's
            // SelectedItem. The handler reads it from there and then rebuilds the IsSelected flags
            // from selectedItems.
            treeView.MouseLeftButtonUp += (a, b) =>
            {
                // Clicks that leave no GroupVM selected are ignored.
                GroupVM clickedGroup = treeView.SelectedItem as GroupVM;
                if (clickedGroup == null)
                {
                    return;
                }

                // extra: multi selection (kind of known as. e.g. in nautilus)
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // get ischanged property
                    object isSelectionChangeActive = IsSelectionChangeActiveProperty.GetValue(treeView, null);

                    // change it to enable multi selection
                    IsSelectionChangeActiveProperty.SetValue(treeView, true, null);

                    // set focus on all non-selected elements
                    selectedItems.ForEach(item => item.IsSelected = true);

                    // set ischanged property to true to generate multiselection
                    IsSelectionChangeActiveProperty.SetValue(treeView, isSelectionChangeActive, null);
                }
                else
                {
                    // set all selected items focus to false
                    selectedItems.ForEach(item => item.IsSelected = (item == clickedGroup));

                    // clear all selected previously selected items 
                    selectedItems.Clear();
                }

                // single selection
                if (!selectedItems.Contains(clickedGroup))
                {
                    // The first top-level group counts as the root.
                    GroupVM rootGroup = clickedGroup.GroupingDialogVm.GroupVMs[0];

                    // Any ordinary group may be added. The product-list group and the root may
                    // only be added as the sole selection. Example: Ctrl-clicking the root while
                    // two groups are selected fails all three tests, so the else branch leaves it
                    // unselected.
                    if (
                        (clickedGroup.DatabaseGroup.IDNumber != GroupingDialogVM.ProductListGroupNumber && clickedGroup != rootGroup) || //it is possible to deselect Produktliste
                        (clickedGroup.DatabaseGroup.IDNumber == GroupingDialogVM.ProductListGroupNumber && selectedItems.Count == 0) ||  // allow select Produktliste
                        (clickedGroup == rootGroup && selectedItems.Count == 0)
                       )
                    {
                        clickedGroup.IsSelected = true;
                        selectedItems.Add(clickedGroup);

                        // if we select any group different from Produktliste -> deselect Produktliste
                        if (selectedItems.Count > 1)
                        {
                            // Once a second group is added, the product-list group is dropped from
                            // the selection. Example: [product list], then Ctrl-click A gives
                            // [product list, A], which becomes [A].
                            GroupVM productList = selectedItems.FirstOrDefault(item => item.DatabaseGroup.IDNumber == GroupingDialogVM.ProductListGroupNumber);
                            if (productList != null)
                            {
                                productList.IsSelected = false;
                                selectedItems.Remove(productList);
                            }
                        }

                        // if we select any group different from General -> deselect General
                        if (selectedItems.Count > 1)
                        {
                            // The count is checked again because removing the product-list group
                            // may have left only one item. The root is then dropped in the same
                            // way.
                            GroupVM generalGroup = selectedItems.FirstOrDefault(item => item == rootGroup);
                            if (generalGroup != null)
                            {
                                generalGroup.IsSelected = false;
                                selectedItems.Remove(generalGroup);
                            }
                        }
                    }
                    else
                    {
                        // A click on the product list or the root that is not allowed is reverted,
                        // so the tree does not show that group as selected.
                        clickedGroup.IsSelected = false;
                        selectedItems.Remove(clickedGroup);
                    }
                    
                }
                else// single deselection
                {
                    // Only a Ctrl-click reaches here, because the plain-click branch empties the
                    // list. Ctrl-clicking a group that is already selected toggles it off.
                    clickedGroup.IsSelected = false;               
                    selectedItems.Remove(clickedGroup);
                }

                // Das Produkt in der Produkt-Liste färben
                clickedGroup.GroupingDialogVm.DefineGroupProducts();
            };
        }

        /// <summary>
        /// Autocomplete callback. A null pattern cancels the binding. Otherwise the suggestions are
        /// products whose names contain the pattern, ignoring case, and the pattern also becomes
        /// the view model's ProductFilterString.
        /// </summary>
        protected void AutoProducts_PatternChanged(object sender, AutoCompleteArgs args)
        {
            if (args.Pattern == null)
            {
                args.CancelBinding = true;
                return;
            }

            args.DataSource = this.GetProducts(args.Pattern);

            var groupingDialogVM = (GroupingDialogVM)this.DataContext;
            groupingDialogVM.ProductFilterString = args.Pattern;
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Lets the user move the window by dragging any area whose left-button-down reaches this
        /// handler. DragMove needs the left button to be held, which is true inside this event.
        /// </summary>
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is the value the ShowDialog caller receives.
            this.DialogResult = true;

            this.Close();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // A false result lets the ShowDialog caller tell cancel apart from OK.
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Hiermit die Product-Selektion in die GruppingDialogVM übermittelt
        /// Somit können mehrere Produkte von einer Gruppe in eine andere Gruppe verschoben werden
        /// </summary>
        private void ProductsInSelectedGroup_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Copies the ListView's current multi-selection, keeping only Product items, into a
            // new collection. This lets the view model move several products in one step.
            ListView selectedProdLV = (ListView)sender;

            ObservableCollection<Product> products = new ObservableCollection<Product>();

            foreach (var prod in selectedProdLV.SelectedItems)
            {
                if (prod is Product product)
                {
                    products.Add(product);
                }
            }

            var vm = (GroupingDialogVM)this.DataContext;
            vm.SelectedGroupProducts = products;

            // During a product drag, the selection change is marked handled so it stops here.
            if (isDragging)
            {
                e.Handled = true;
            }
        }

        private void TreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var vm = (GroupingDialogVM)this.DataContext;
            // Reacts only when the view model marked the selection as set by itself. The flag is
            // cleared first, so later user changes are ignored.
            if (vm.IsSetFromViewModel)
            {
                vm.IsSetFromViewModel = false;
                var item = ((TreeView)sender).SelectedItem;

                if (item != null)
                {
                    // ContainerFromIndex returns null if the first item's container has not been
                    // generated yet, hence the null-conditional calls.
                    ItemContainerGenerator icgOrderRoot = this.GroupTreeView.ItemContainerGenerator;
                    TreeViewItem tvOrderRootItem =
                        (TreeViewItem)icgOrderRoot.ContainerFromIndex(0);
                    tvOrderRootItem?.BringIntoView();
                    tvOrderRootItem?.Focus();
                }
            }
        }

        private void ProductsInSelectedGroup_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records where a product drag may start and takes a snapshot of the selected
            // products. If SelectedItemsList is null, the previous snapshot and scrollBarDragged
            // value stay unchanged.
            dragStartPoint = e.GetPosition(null);

            List<Product> products = new List<Product>();
            if (ProductsInSelectedGroup.SelectedItemsList != null)
            {
                foreach (object p in ProductsInSelectedGroup.SelectedItemsList)
                {
                    products.Add((Product)p);
                }
                selectedProducts = products;

                var visualUnderPointer = e.OriginalSource;
                // A press directly on the ScrollViewer is skipped. Otherwise, any ScrollBar
                // ancestor of the pressed element marks the press as scrolling.
                if (visualUnderPointer.GetType() != typeof(ScrollViewer))
                {
                    scrollBarDragged = FindVisualParent<ScrollBar>(visualUnderPointer as DependencyObject) != null;
                }
            }
        }

        private void UIElement_OnDrop(object sender, DragEventArgs e)
        {
            // Products arrive as a List<Product> from the product drag, and groups arrive as a
            // GroupVM from the group drag. The product format is tried first.
            var data = e.Data.GetData(typeof(List<Product>)) as List<Product>;

            var groupingDialogVM = (GroupingDialogVM)this.DataContext;

            // The drop target's group is stored as the destination before either move is
            // requested.
            groupingDialogVM.DestinationGroupVM = (GroupVM)((FrameworkElement)sender).DataContext;

            if (data != null)
            {
                groupingDialogVM.MoveProductsToGroup(data);
            }
            else
            {
                var groupData = e.Data.GetData(typeof(GroupVM)) as GroupVM;
                if (groupData != null)
                {
                    var destinationGroupVm = (GroupVM)((FrameworkElement)sender).DataContext;
                    groupingDialogVM.MoveGroupToAnotherGroup(destinationGroupVm, groupData);
                }
            }
        }

        private void ProductsInSelectedGroup_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            Vector diff = this.dragStartPoint - mousePos;

            // A product drag starts only when the left button is held, the pointer has moved past
            // the system minimum distance on either axis, and the press was not on a scroll bar.
            // Example: with a 4-pixel minimum, moving 3 px right and 5 px down starts it.
            if (e.LeftButton == MouseButtonState.Pressed
                && (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                && this.scrollBarDragged == false)
            {
                ListView lv = (ListView)sender;
                this.isDragging = true;
                // Falls back to the ListView's SelectedItems when the snapshot taken at the press
                // was empty.
                if (this.selectedProducts.Count == 0)
                {
                    List<Product> products = new List<Product>();
                    foreach (var p in ProductsInSelectedGroup.SelectedItems)
                    {
                        products.Add((Product)p);
                    }
                    this.selectedProducts = products;
                }

                ((GroupingDialogVM)this.DataContext).IsLastDraggedObjectGroup = false;

                // DoDragDrop blocks until the drop ends. UIElement_OnDrop reads this List<Product>
                // back by its type.
                DragDrop.DoDragDrop(lv, this.selectedProducts, DragDropEffects.Move);
            }
            else
            {
                // Any move without a qualifying drag clears the flag, so selection events are no
                // longer marked handled.
                this.isDragging = false;
            }
        }

        private void GroupTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            GroupingDialogVM groupingDialogVM = (GroupingDialogVM)this.DataContext;
            // Every keystroke goes to GroupFilterStringWithoutRefresh. Pressing Return in
            // Filter_OnPreviewKeyDown sets GroupFilterString instead.
            groupingDialogVM.GroupFilterStringWithoutRefresh = textBox.Text;
        }

        private void UIElement_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (this.selectedGroup != null)
            {
                Point mousePos = e.GetPosition(null);
                Vector diff = this.dragStartPoint - mousePos;

                // A group drag needs a group from the last tree press and uses the same distance
                // test as products. Groups numbered as the root or the product list are never
                // dragged.
                if (e.LeftButton == MouseButtonState.Pressed
                    && (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance
                        || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    && (this.selectedGroup.DatabaseGroup.IDNumber != GroupingDialogVM.RootGroupNumber
                        && this.selectedGroup.DatabaseGroup.IDNumber != GroupingDialogVM.ProductListGroupNumber))
                {
                    FrameworkElement fe = (FrameworkElement)sender;
                    ((GroupingDialogVM)this.DataContext).IsLastDraggedObjectGroup = true;

                    DragDrop.DoDragDrop(fe, this.selectedGroup, DragDropEffects.Move);
                }
            }
        }

        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each press on a tree element records the drag origin and the group under it, and
            // clears the view model's product selection.
            this.dragStartPoint = e.GetPosition(null);

            GroupVM groupVM = (GroupVM)((FrameworkElement)sender).DataContext;

            this.selectedGroup = groupVM;

            var groupingDialogVM = (GroupingDialogVM)this.DataContext;
            groupingDialogVM.SelectedProduct = null;
        }

        private void UIElement_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects the direct children of the first top-level group, using the same
            // reflection switch as Ctrl-click. Deeper groups are not selected.
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && Key.A == e.Key)
            {
                GroupingDialogVM vm = (GroupingDialogVM)this.DataContext;

                // get ischanged property
                object isSelectionChangeActive = IsSelectionChangeActiveProperty.GetValue(GroupTreeView, null);

                // change it to enable multi selection
                IsSelectionChangeActiveProperty.SetValue(GroupTreeView, true, null);

                selectedItems.ForEach(item => item.IsSelected = false);

                // A new list replaces the static one.
                selectedItems = new List<GroupVM>();
                GroupVM lastSelectedItem = null;
                // Example: children [A, B, C] are all selected, then the last is dropped, so
                // selectedItems ends as [A, B].
                foreach (GroupVM item in vm.GroupVMs[0].Children)
                {
                    item.IsSelected = true;
                    selectedItems.Add(item);
                    lastSelectedItem = item;
                }

                // the last element can not be selected
                if (lastSelectedItem != null)
                {
                    lastSelectedItem.IsSelected = false;
                    selectedItems.Remove(lastSelectedItem);
                }

                // set ischanged property to true to generate multiselection
                IsSelectionChangeActiveProperty.SetValue(GroupTreeView, isSelectionChangeActive, null);
            }

            if (Key.Delete == e.Key)
            {
                // Only a Delete pressed in the tree removes a group, and only when the view model
                // allows it.
                if (sender.GetType() == typeof(TreeView))
                {
                    GroupingDialogVM vm = (GroupingDialogVM)this.DataContext;
                    if (vm.IsRemoveDatabaseGroupEnabled)
                    {
                        vm.RemoveDatabaseGroupCmdExecute();
                    }
                }
                e.Handled = true; // otherwise Product could be removed by pressing Delete
            }
        }

        private void UIElement_OnDragLeave(object sender, DragEventArgs e)
        {
            // Remembers that a drag left this element. FrameworkElement_OnLoaded uses this to
            // refocus after the move.
            this.draggedElement = sender as FrameworkElement;
        }

        /// <summary>
        /// Set focus to the group/parent from which the group/productgroup was moved from (drag&drop)
        /// </summary>
        private void FrameworkElement_OnLoaded(object sender, EventArgs e)
        {
            FrameworkElement senderElement = sender as FrameworkElement;
            var group = senderElement?.DataContext as GroupVM;

            if (this.draggedElement != null)
            {
                // Assumes the element sits in a ContentPresenter whose templated parent is a
                // TreeViewItem. When a reloaded item has the same IDNumber as selectedGroup, that
                // item gets focus and the drag marker is cleared.
                TreeViewItem tvi = ((ContentPresenter)senderElement?.TemplatedParent)?.TemplatedParent as TreeViewItem;

                if (this.selectedGroup?.DatabaseGroup.IDNumber == group?.DatabaseGroup.IDNumber)
                {
                    tvi?.Focus();
                    this.draggedElement = null;
                }
            }
        }

        /// <summary>
        /// Walks up from obj's parent, and never obj itself, until it finds an element whose type
        /// is exactly TParentItem; subclasses do not match. Returns null at the root of the tree.
        /// </summary>
        private TParentItem FindVisualParent<TParentItem> (DependencyObject obj) where TParentItem : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null && parent.GetType() != typeof(TParentItem))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as TParentItem;
        }

        private void Filter_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox textBox = (TextBox)sender;
                GroupingDialogVM vm = (GroupingDialogVM)this.DataContext;
                vm.GroupFilterString = textBox.Text;
                e.Handled = true;
            }
        }

        private ObservableCollection<Product> GetProducts(string pattern)
        {
            var vm = (GroupingDialogVM)this.DataContext;

            // Case-insensitive substring match on Name over the view model's FilteredProducts,
            // returned as a new collection.
            var collection = new ObservableCollection<Product>(
                    vm.FilteredProducts.Where((product, match) => product.Name.ToLower().Contains(pattern.ToLower())));
            return collection;
        }
    }
}
