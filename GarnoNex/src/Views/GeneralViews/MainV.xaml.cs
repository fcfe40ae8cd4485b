/*
 * Code-behind for the main window, which uses the shared MainVM as its DataContext and turns
 * window, list, grid and button events into view-model calls. Selecting a discipline, category or
 * class cascades down the three lists. When the open product is in one of four QbaseClass values
 * and in sizing mode 5, the change is blocked: the user is asked about conversion and the lists
 * are put back. Closing runs save prompts, sends an end-of-connection message over the WCF client
 * and stores the window bounds that Window_Loaded restores. The insert button sends a Refreshing
 * message and shuts the application down instead.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BelviLixGroup.WcfAPI;
using BelviLixGroup.WcfAPI.MagiCreate;
using GarnoNex.Interfaces;
using GarnoNex.Models;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using Newtonsoft.Json;
using ProductClass = GarnoNex.Models.ProductClass;

#endregion

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    ///     Interaction logic for MainV.xaml
    /// </summary>
    public partial class MainV
    {
        /// <summary>
        /// The shared MainVM.Instance. The constructor also sets its MainV back-reference, so the
        /// window and the view model point at each other.
        /// </summary>
        private readonly MainVM mainVM;
        /// <summary>
        /// Re-entrancy guard held true while AskForConversion runs. That method resets SelectedItem
        /// on all three lists, which raises the SelectionChanged handlers again, and those handlers
        /// skip their body while the flag is set.
        /// </summary>
        private bool isDialogAlreadyShown;
        /// <summary>
        /// The last ListBox whose selection change bubbled up into ProductDgd_SelectionChanged.
        /// Mouse_Click and that handler use it to tell clicks inside this nested list apart from
        /// clicks on grid rows.
        /// </summary>
        private ListBox CurrentListBox;

        public MainV()
        {
            // Set before InitializeComponent builds the controls. While it is false, a selected
            // item in an unfocused list keeps the normal highlight brush instead of the
            // inactive-selection brushes.
            FrameworkCompatibilityPreferences.AreInactiveSelectionHighlightBrushKeysSupported = false;

            InitializeComponent();

            mainVM = MainVM.Instance;
            mainVM.MainV = this;
            DataContext = mainVM;

            // The starting selection is copied after DataContext is set, so bindings see these
            // values from the first layout.
            mainVM.CurrentDiscipline = mainVM.StartingDiscipline;
            mainVM.CurrentCategory = mainVM.StartingCategory;
            mainVM.CurrentClass = mainVM.StartingClass;

            SettingsButton.IsEnabled = true;
            // Third-party products cannot be created or deleted here, but SettingsButton stays
            // enabled in every case.
            if (mainVM.IsThirdPartyProduct)
            {
                NewExpander.IsEnabled = false;
                DeleteButton.IsEnabled = false;
            }
        }

        #region Window Methods

        /// <summary>
        /// Runs its steps in this order: single-product confirmation, the sizing-mode guard, save
        /// prompts, the IConfirmOnExit check, settings save, the end-connection message and finally
        /// window bounds. A cancel in the first two steps returns before anything is saved. A
        /// cancel from IConfirmOnExit still saves settings and bounds.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // With no view model, nothing runs and the close goes ahead.
            if (mainVM != null)
            {
                if (mainVM.IsSingleProductMode)
                {
                    var result = mainVM.ConfirmExitInSingleProductMode();
                    if (!result)
                    {
                        e.Cancel = true;
                        return;
                    }
                }

                var currentProduct = mainVM.CurrentProductVM;
                if (currentProduct != null)
                {
                    var currentClass = mainVM.CurrentClass;
                    if (currentClass != null)
                    {
                        // This same list of four QbaseClass values also gates the three selection
                        // handlers, so any change to it has to be made in all four places.
                        if (currentClass.QbaseClass == 4476737 ||
                            currentClass.QbaseClass == 5784897 ||
                            currentClass.QbaseClass == 4474177 ||
                            currentClass.QbaseClass == 4477761)
                        {
                            if (currentProduct.Product.IsSizingMode5())
                            {
                                // Direct cast, so for these classes CurrentVariantVM must be null
                                // or an ATDVariantVM, or an InvalidCastException is thrown.
                                var ATDVariantWrapper = (ATDVariantVM)currentProduct.CurrentVariantVM;

                                // With no variant open, the first variant is selected and this
                                // close is cancelled. VariantLightVMs must hold at least one item
                                // here.
                                if (ATDVariantWrapper == null)
                                {
                                    mainVM.CurrentProductVM.CurrentVariantLightVM = mainVM.CurrentProductVM.VariantLightVMs[0];
                                    e.Cancel = true;
                                    return;
                                }

                                // A false answer from the conversion prompt keeps the window open.
                                if (!ATDVariantWrapper.AskForSizingModeConversion())
                                {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                    }
                }

                // Both calls run before the IConfirmOnExit check, so they have already taken
                // effect even if that check then cancels the close.
                mainVM.AskForSave();
                mainVM.AcceptCloudDraft(null);

                // DataContext is mainVM, so this asks whether MainVM itself implements
                // IConfirmOnExit.
                if (DataContext is IConfirmOnExit)
                {
                    e.Cancel = !((IConfirmOnExit)DataContext).ConfirmOnCancel();
                }


                Properties.Settings.Default.Save();

                // The end-of-connection message is only sent when the close goes ahead, the window
                // runs in WPF mode and no insert is under way; ButtonInsert_OnClick sets Status to
                // Refreshing before it closes, so that path does not send a second message here.
                if (!e.Cancel && mainVM.Mode.Equals(OperationMode.WPF.ToString()))
                {
                    if (mainVM.MessageParams != null)
                        if (!(mainVM.MessageParams.Status == MessageStatus.Refreshing))
                        {
                            mainVM.MessageParams.Status = MessageStatus.EndConnection;
                            mainVM.WcfClientHandler.SendMessageFromClient(mainVM.MessageParams);
                            mainVM.WcfClientHandler.DisconnectFromChannel();
                            // Blocks the UI thread for 100 ms after disconnecting, before the
                            // close continues.
                            Thread.Sleep(100);
                        }
                }

                // Window_Loaded reads these values back through a new UserPreferences. They are
                // written even when e.Cancel is true.
                var lastClosedWindow = new UserPreferences();
                lastClosedWindow.WindowHeight = Height;
                lastClosedWindow.WindowWidth = Width;
                lastClosedWindow.WindowTop = Top;
                lastClosedWindow.WindowLeft = Left;
                lastClosedWindow.WindowState = WindowState;
                lastClosedWindow.Save();
            }
        }

        private void PvRight_Click(object sender, RoutedEventArgs e)
        {
            MoveSelection(1);
        }

        private void PvLeft_Click(object sender, RoutedEventArgs e)
        {
            MoveSelection(-1);
        }

        /// <summary>
        /// With a variant selected, this steps through the product's variants. Otherwise it moves
        /// the ProductDgd selection across FilteredProductVMs. Both ends wrap around, and with zero
        /// or one item nothing moves. For example, with 5 items, index 4 and move +1 gives 5 ≥ 5,
        /// so index 0; index 0 and move -1 gives -1, so index 4.
        /// </summary>
        private void MoveSelection(int move)
        {
            if (mainVM.CurrentProductVM?.CurrentVariantLightVM != null)
            {
                var current = mainVM.CurrentProductVM.VariantLightVMs.IndexOf(mainVM.CurrentProductVM.CurrentVariantLightVM);
                var totalCount = mainVM.CurrentProductVM.VariantLightVMs.Count;

                if (totalCount > 1)
                {
                    if (current + move >= totalCount)
                    {
                        mainVM.CurrentProductVM.CurrentVariantLightVM = mainVM.CurrentProductVM.VariantLightVMs.ElementAt(0);
                    }
                    else if (current + move < 0)
                    {
                        mainVM.CurrentProductVM.CurrentVariantLightVM = mainVM.CurrentProductVM.VariantLightVMs.ElementAt(totalCount - 1);
                    }
                    else
                    {
                        mainVM.CurrentProductVM.CurrentVariantLightVM = mainVM.CurrentProductVM.VariantLightVMs.ElementAt(current + move);
                    }
                }
            }
            else
            {
                // A null filtered list counts as 0 items, so nothing moves. With nothing selected
                // (SelectedIndex -1), move +1 gives 0 and selects the first row.
                var totalCount = mainVM.FilteredProductVMs?.Count ?? 0;
                if (totalCount > 1)
                {
                    if (ProductDgd.SelectedIndex + move >= totalCount)
                    {
                        ProductDgd.SelectedIndex = 0;
                    }
                    else if (ProductDgd.SelectedIndex + move < 0)
                    {
                        ProductDgd.SelectedIndex = totalCount - 1;
                    }
                    else
                    {
                        ProductDgd.SelectedIndex += move;
                    }
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Collapses both drop-down expanders.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            NewExpander.IsExpanded = false;
            MenuExpander.IsExpanded = false;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            mainVM.EnlargeMinimizeTopCanvas();
        }

        /// <summary>
        /// PreviewMouseDown tunnels from the window before child controls see the click. Any
        /// expander that does not contain the clicked element is collapsed.
        /// </summary>
        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var source = (Visual)e.Source;
            if (!source.IsDescendantOf(NewExpander))
            {
                NewExpander.IsExpanded = false;
            }

            if (!source.IsDescendantOf(MenuExpander))
            {
                MenuExpander.IsExpanded = false;
            }
        }

        /// <summary>
        /// When CreateVariantBtn is disabled, the menu is not shown. The expander closes again and
        /// a product is created directly.
        /// </summary>
        private void NewExpander_Expanded(object sender, RoutedEventArgs e)
        {
            if (CreateVariantBtn != null && !CreateVariantBtn.IsEnabled)
            {
                NewExpander.IsExpanded = false;
                mainVM.CreateProductCmdExecute();
            }
        }

        /// <summary>
        /// Restores the bounds saved by OnWindowClosing. Setting Manual keeps the startup location
        /// from overriding Top and Left.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (mainVM != null)
                if (mainVM.IsDisableMainView)
                {
                    // The whole window is disabled, but the bounds below are still restored.
                    IsEnabled = false;
                }

            var lastWindowUserPreferences = new UserPreferences();
            WindowStartupLocation = WindowStartupLocation.Manual;
            Height = lastWindowUserPreferences.WindowHeight;
            Width = lastWindowUserPreferences.WindowWidth;
            Top = lastWindowUserPreferences.WindowTop;
            Left = lastWindowUserPreferences.WindowLeft;
            WindowState = lastWindowUserPreferences.WindowState;
        }

        /// <summary>
        /// Delete removes the current product only on the grid named ProductDgd. Delete from a
        /// non-DataGrid sender is swallowed, and Delete from a differently named DataGrid passes
        /// through. Return makes the selected row current; a selected item that is not a ProductVM
        /// sets CurrentProductVM to null.
        /// </summary>
        private void ProductDgd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Delete == e.Key)
            {
                if (sender.GetType() == typeof(DataGrid))
                {
                    var dataGrid = (DataGrid)sender;
                    if (dataGrid.Name.Equals("ProductDgd"))
                    {
                        mainVM.RemoveCurrentProduct.Execute(null);
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
            else if (Key.Return == e.Key)
            {
                var dataGrid = sender as DataGrid;
                if (dataGrid != null)
                {
                    var selectedProduct = dataGrid.SelectedItem as ProductVM;
                    mainVM.CurrentProductVM = selectedProduct;
                }
            }
            else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) &&
                Key.A == e.Key)
            {
                // Select-all applies only to the product grid while a product is open and no
                // variant is selected.
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantLightVM == null)
                {
                    ProductDgd.SelectAll();
                }
            }
        }

        /// <summary>
        /// Each time the menu opens, the details column widths go back to their defaults.
        /// </summary>
        private void MenuExpander_Expanded(object sender, RoutedEventArgs e)
        {
            mainVM.SetDefaultDetailsColumnWidths();
        }

        #endregion

        #region Filter Events

        /// <summary>
        /// Every keystroke is pushed straight to FilterString.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            mainVM.FilterString = textBox.Text;
        }

        /// <summary>
        /// Only the first added item is used. When nothing is added, as on deselection,
        /// CurrentDiscipline becomes null.
        /// </summary>
        private void DisciplinesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isDialogAlreadyShown)
            {
                Discipline addedDiscipline = null;
                var addedItems = e.AddedItems;
                if (addedItems.Count > 0)
                {
                    addedDiscipline = (Discipline)addedItems[0];
                }

                var currentProduct = mainVM.CurrentProductVM;
                var currentClass = mainVM.CurrentClass;
                if (currentClass != null && currentProduct != null)
                {
                    if (currentClass.QbaseClass == 4476737 ||
                        currentClass.QbaseClass == 5784897 ||
                        currentClass.QbaseClass == 4474177 ||
                        currentClass.QbaseClass == 4477761)
                    {
                        if (currentProduct.Product.IsSizingMode5())
                        {
                            // The guard stays set for the whole prompt and revert, so the
                            // SelectionChanged events raised by AskForConversion do nothing.
                            isDialogAlreadyShown = true;
                            AskForConversion(currentProduct);
                            isDialogAlreadyShown = false;
                            return;
                        }
                    }
                }

                mainVM.CurrentDiscipline = addedDiscipline;
                var currentProductDiscipline = mainVM.CurrentDiscipline;
                if (currentProductDiscipline != null)
                {
                    // Setting this fires CategoriesListBox_SelectionChanged, which selects the
                    // first class and in turn sets CurrentClass. Categories must not be empty.
                    CategoriesList.SelectedItem = currentProductDiscipline.Categories[0];
                    mainVM.CurrentCategory = currentProductDiscipline.Categories[0];
                }
            }

            // In single-product mode the event is marked handled so it stops bubbling. The
            // selection change above has already been applied.
            if (mainVM.IsSingleProductMode)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same pattern as the discipline handler, one level down: guard, sizing-mode revert, then
        /// cascade to the first class.
        /// </summary>
        private void CategoriesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isDialogAlreadyShown)
            {
                Category addedCategory = null;
                var addedItems = e.AddedItems;
                if (addedItems.Count > 0)
                {
                    addedCategory = (Category)addedItems[0];
                }

                var currentProduct = mainVM.CurrentProductVM;
                var currentClass = mainVM.CurrentClass;
                if (currentClass != null && currentProduct != null)
                {
                    if (currentClass.QbaseClass == 4476737 ||
                        currentClass.QbaseClass == 5784897 ||
                        currentClass.QbaseClass == 4474177 ||
                        currentClass.QbaseClass == 4477761)
                    {
                        if (currentProduct.Product.IsSizingMode5())
                        {
                            isDialogAlreadyShown = true;
                            AskForConversion(currentProduct);
                            isDialogAlreadyShown = false;
                            return;
                        }
                    }
                }

                mainVM.CurrentCategory = addedCategory;
                var cat = mainVM.CurrentCategory;
                if (cat != null)
                {
                    // Only the ListView selection is set here. ClassListView_SelectionChanged
                    // assigns CurrentClass when it fires, and Classes must not be empty.
                    ClassListView.SelectedItem = cat.Classes[0];
                }
            }

            if (mainVM.IsSingleProductMode)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The last step of the cascade. CurrentClass is assigned only when the sizing-mode guard
        /// does not block the change.
        /// </summary>
        private void ClassListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!isDialogAlreadyShown)
            {
                ProductClass addedClass = null;
                var addedItems = e.AddedItems;
                if (addedItems.Count > 0)
                {
                    addedClass = (ProductClass)addedItems[0];
                }

                var currentProduct = mainVM.CurrentProductVM;
                var currentClass = mainVM.CurrentClass;
                if (currentClass != null && currentProduct != null)
                {
                    if (currentClass.QbaseClass == 4476737 ||
                        currentClass.QbaseClass == 5784897 ||
                        currentClass.QbaseClass == 4474177 ||
                        currentClass.QbaseClass == 4477761)
                    {
                        if (currentProduct.Product.IsSizingMode5())
                        {
                            isDialogAlreadyShown = true;
                            AskForConversion(currentProduct);
                            isDialogAlreadyShown = false;
                            return;
                        }
                    }
                }

                mainVM.CurrentClass = addedClass;
            }

            if (mainVM.IsSingleProductMode)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ctrl+A is swallowed so the class list never selects all its items.
        /// </summary>
        private void ClassListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) &&
                Key.A == e.Key)
            {
                e.Handled = true;
            }
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Shows the conversion prompt if a variant is open, but ignores the answer. The three
        /// lists are always reset to the view model's current values, which the handlers have not
        /// yet changed, so the user's new pick is undone. Then the first variant is reselected,
        /// which requires VariantLightVMs to be non-empty.
        /// </summary>
        private void AskForConversion(ProductVM currentProductVm)
        {
            var ATDVariantWrapper = (ATDVariantVM)currentProductVm.CurrentVariantVM;
            ATDVariantWrapper?.AskForSizingModeConversion();

            DisciplineList.SelectedItem = mainVM.CurrentDiscipline;
            CategoriesList.SelectedItem = mainVM.CurrentCategory;
            ClassListView.SelectedItem = mainVM.CurrentClass;

            mainVM.CurrentProductVM = currentProductVm;
            mainVM.CurrentProductVM.CurrentVariantLightVM = mainVM.CurrentProductVM.VariantLightVMs[0];
        }

        #endregion

        /// <summary>
        /// Runs only when AskForSaveBeforeInsert returns false; otherwise nothing happens. The
        /// QpdFile is taken from the server's last JSON message and echoed back with Status
        /// Refreshing, and then the application shuts down.
        /// </summary>
        private void ButtonInsert_OnClick(object sender, RoutedEventArgs e)
        {
            var result = mainVM.AskForSaveBeforeInsert();
            if (!result)
            {
                MessageParams descriptionObject;
                descriptionObject = JsonConvert.DeserializeObject<MessageParams>(mainVM.WcfClientHandler.Callback.MessageFromServer);

                // A fresh MessageParams replaces the earlier one, with only Status and QpdFile
                // set.
                mainVM.MessageParams = new MessageParams();
                mainVM.MessageParams.Status = MessageStatus.Refreshing;
                mainVM.MessageParams.QpdFile = descriptionObject.QpdFile;

                mainVM.WcfClientHandler.SendMessageFromClient(mainVM.MessageParams);
                mainVM.WcfClientHandler.DisconnectFromChannel();

                Thread.Sleep(100);
                Application.Current.Shutdown();
                Close();
            }


        }

        /// <summary>
        /// This method determines when the active content in a listbox, tree, 
        /// treeview, or datagrid should be cleared if the mouse-down occurs on empty space.
        /// </summary>
        private void Mouse_Click(object sender, MouseButtonEventArgs e)
        {
            // Returns early in three cases: the click landed on a Border, the pointer is over the
            // nested list box, or the row is not selected. Otherwise, clicking an already selected
            // row clears the whole grid selection in multi-select mode, or else the nested list's
            // selection.
            if (e.OriginalSource is System.Windows.Controls.Border)
            {
                return;
            }

            if (CurrentListBox != null && CurrentListBox.IsMouseOver)
            {
                return;
            }

            // The cast requires this handler to be attached to DataGridRow elements.
            if (!((DataGridRow)sender).IsSelected)
            {
                return;
            }

            if (mainVM.IsMultipleProductsSelected)
            {
                ProductDgd.SelectedItems.Clear();
            }
            else if (CurrentListBox != null)
            {
                CurrentListBox.SelectedItems.Clear();
            }
        }

        /// <summary>
        /// Selection events from a nested ListBox bubble up here and only record that list. While
        /// the pointer is over that list, grid changes are ignored. Otherwise the grid selection is
        /// mirrored into each ProductVM.IsSelected, and every added or removed item must be a
        /// ProductVM.
        /// </summary>
        private void ProductDgd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource is ListBox listBoxSource)
            {
                CurrentListBox = listBoxSource;
                return;
            }

            if (CurrentListBox != null && CurrentListBox.IsMouseOver)
                return;

            foreach (ProductVM removedProduct in e.RemovedItems)
            {
                removedProduct.IsSelected = false;
            }

            foreach (ProductVM product in e.AddedItems)
            {
                product.IsSelected = true;
            }

            // Called after the IsSelected flags are updated, so it sees the new selection.
            mainVM.UpdateSelectedProducts();
        }
    }
}
