/*
 * Code-behind for a radiator details view whose DataContext is a MainVM. Most handlers cast
 * MainVM.CurrentProductVM.CurrentVariantVM to RadiatorsVariantVM and pass grid state to it. Rows
 * selected in the effective area DataGrid are mirrored into the variant's
 * SelectedEffectiveAreaVMs, and CheckIfEffectiveAreaButtonsEnabled then recomputes which buttons
 * are enabled. Row removal runs the variant's RemoveEffectiveAreaRow command and then returns
 * focus to the grid. The remaining handlers adjust wheel scrolling, tree expansion, Enter and
 * Escape in the grid, and how textboxes take focus and select their text.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views.GeneralViews;

namespace GarnoNex.Views.Radiators
{
    public partial class RadiatorsDetailsV : UserControl
    {
        #region Properties

        /// <summary>
        /// Holds the Name of the element that last took keyboard focus from the effective area
        /// grid; it stays empty until that happens.
        /// </summary>
        private string focusAfterEffectiveAreaDataGrid = string.Empty;

        #endregion

        #region Constructor

        public RadiatorsDetailsV()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// PreviewMouseWheel on grids
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewerTechnical_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Delta is negative when the wheel turns toward the user, so subtracting it scrolls
            // down: offset 300 with Delta -120 becomes 420.
            scrollViewerTechnical.ScrollToVerticalOffset(scrollViewerTechnical.VerticalOffset - e.Delta);
        }

        /// <summary>
        /// Sets IsExpanded = true to all TreeView items, if there are 9 or fewer ShapeVMs.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event arguments.</param>
        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            var mainVM = (MainVM)DataContext;
            var treeView = (TreeView)sender;
            // The hard cast throws InvalidCastException if the current variant is not a
            // RadiatorsVariantVM.
            var _radVM = (RadiatorsVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

            // Expansion happens only for 1 to 9 shapes inclusive; with 0 or with 12 shapes the
            // items stay as they are.
            if (_radVM.ShapeVMs.Count <= 9 && _radVM.ShapeVMs.Count > 0)
            {
                foreach (TreeViewItem item in treeView.Items)
                {
                    item.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// Prevents auto-scroll of DataGridCell when it is selected for editing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeView_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Because the request is handled here, it never bubbles to the enclosing ScrollViewer,
            // so no element inside the tree can scroll itself into view.
            e.Handled = true;
        }

        private void EffectiveAreaDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            MainVM _mainVM = (MainVM)DataContext;
            RadiatorsVariantVM _radiatorsVM = (RadiatorsVariantVM)_mainVM.CurrentProductVM.CurrentVariantVM;

            switch (e.Key)
            {
                case Key.Return:
                    // Enter moves focus to the next element in tab order, and marking it handled
                    // stops the DataGrid's own Enter behaviour of moving down a row.
                    if (e.OriginalSource is UIElement element)
                    {
                        element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }

                    e.Handled = true;
                    break;

                case Key.Escape:
                    // Escape is not marked handled, so the DataGrid still receives it after the
                    // edit is cancelled here.
                    if (EffectiveAreaDataGrid.IsKeyboardFocusWithin)
                    {
                        EffectiveAreaDataGrid.CancelEdit();
                    }
                    break;

                default:
                    break;
            }
        }


        private void EffectiveAreaDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var mainVM = DataContext as MainVM;
            // Using 'as' plus null checks means a missing DataContext, product or variant makes
            // this handler do nothing instead of throwing.
            if (mainVM != null && mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                var _radiatorsVM = (RadiatorsVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
                if (_radiatorsVM != null)
                {
                    var dataGrid = (DataGrid)sender;

                    // Sinkroniseer al die geselekteerde items na _radiatorsVM.SelectedEffectiveAreaVMs
                    if (_radiatorsVM.SelectedEffectiveAreaVMs == null)
                    {
                        _radiatorsVM.SelectedEffectiveAreaVMs = new ObservableCollection<EffectiveAreaVM>();
                    }
                    else
                    {
                        // Clearing keeps the same collection instance, so anything bound to it
                        // sees the change; a new collection is created only when there is none.
                        _radiatorsVM.SelectedEffectiveAreaVMs.Clear();
                    }

                    foreach (var item in dataGrid.SelectedItems)
                    {
                        // Only EffectiveAreaVM rows are copied, so other items, such as the
                        // DataGrid's new-item placeholder, are skipped.
                        if (item is EffectiveAreaVM effectiveAreaVM)
                        {
                            _radiatorsVM.SelectedEffectiveAreaVMs.Add(effectiveAreaVM);
                        }
                    }

                    // Runs after the sync so the button check sees the final selection.
                    _radiatorsVM.CheckIfEffectiveAreaButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// GotFocus bubbles, so this also runs when any cell or editor inside the grid gains focus.
        /// </summary>
        private void EffectiveAreaDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM _mainVM = (MainVM)DataContext;
            if (_mainVM.CurrentProductVM != null && _mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                RadiatorsVariantVM _radiatorsVM = (RadiatorsVariantVM)_mainVM.CurrentProductVM.CurrentVariantVM;
                if (_radiatorsVM != null) _radiatorsVM.CheckIfEffectiveAreaButtonsEnabled();
            }
        }

        private void EffectiveAreaDataGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            
        }

        private void EffectiveAreaDataGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Only FrameworkElement targets are recorded; an element without a Name stores an
            // empty string.
            if (e.NewFocus as FrameworkElement != null)
            {
                focusAfterEffectiveAreaDataGrid = ((FrameworkElement)e.NewFocus).Name;
            }
        }

        private void AddEffectiveAreaRow_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sets the focus on the last row in the
        /// effective area datagrid, sets selected item and
        /// current cell to that last row.
        /// </summary>
        private void FocusEffectiveAreaDataGrid()
        {
            EffectiveAreaDataGrid.Focus();
            // Needs at least one item, since an empty grid gives lastRow -1 and indexing Items
            // with it throws.
            int lastRow = EffectiveAreaDataGrid.Items.Count - 1;
            var selectedItem = EffectiveAreaDataGrid.Items[lastRow];
            EffectiveAreaDataGrid.SelectedItem = selectedItem;
            var currentCell = new DataGridCellInfo(EffectiveAreaDataGrid.Items[lastRow], EffectiveAreaDataGrid.Columns[0]);
            EffectiveAreaDataGrid.CurrentCell = currentCell;
            EffectiveAreaDataGrid.ScrollIntoView(EffectiveAreaDataGrid.Items[lastRow]);
            // CurrentCell is set first so that BeginEdit opens the first column of the last row.
            EffectiveAreaDataGrid.BeginEdit();
        }

        private void RemoveEffectiveAreaRow_OnClick(object sender, RoutedEventArgs e)
        {
            MainVM _mainVM = (MainVM)DataContext;
            RadiatorsVariantVM _radiatorsVM = (RadiatorsVariantVM)_mainVM.CurrentProductVM.CurrentVariantVM;

            // The removal goes through the variant's command, which receives no parameter.
            _radiatorsVM?.RemoveEffectiveAreaRow.Execute(null);

            // Sit die fokus terug op die DataGrid
            if (_radiatorsVM != null)
            {
                EffectiveAreaDataGrid.Focus();
                // SelectedIndex is -1 when nothing is selected after removal; otherwise the
                // selected row becomes the current item so keyboard navigation resumes from it.
                if (EffectiveAreaDataGrid.SelectedIndex > -1)
                {
                    EffectiveAreaDataGrid.CurrentItem = EffectiveAreaDataGrid.Items[EffectiveAreaDataGrid.SelectedIndex];
                }
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // Only block the mouse click if focus is not already inside the textbox
                // When the user could click in a textbox to position the cursor and select text
                if (!textBox.IsKeyboardFocusWithin)
                {
                    // Activate textbox via keyboard
                    e.Handled = true;
                    // Focus is given in code while the click is swallowed, so focus-driven
                    // handlers such as SelectAll are not undone by the click moving the caret.
                    textBox.Focus();
                }
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // OriginalSource is checked because the event can arrive routed from a child; handling
            // it stops later handlers from altering the selection.
            if (e.OriginalSource is TextBox tb)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }

        #endregion
    }
}
