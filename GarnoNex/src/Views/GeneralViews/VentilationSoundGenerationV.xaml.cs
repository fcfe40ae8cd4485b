/*
 * Code-behind for a WPF sound data grid of QvDpLw points and a ventilation diagram image. Each
 * handler takes MainVM from DataContext, follows CurrentProductVM to CurrentVariantVM, casts that
 * to a specific variant view model and acts only when the cast succeeds. Row data changes go
 * through the variant view model, while this code drives the grid's focus, current cell and
 * editing state. A diagram click is turned into pixel coordinates at scale 2 and passed to
 * DiagramControl, with a system type picked from the selected sound tab.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using TorviLix;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.GeneralViews
{

    #region Sound mode4

    public partial class VentilationSoundGenerationV
    {
        public VentilationSoundGenerationV()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext is cast directly, so a DataContext that is not a MainVM throws instead of
        /// being ignored. After the row is added, the grid is focused, its current cell is set to
        /// column 0 of the last item in the grid's view, that item is scrolled into view, and
        /// editing begins so the user can type into it at once.
        /// </summary>
        private void AddQvDpLwRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVm = (MainVM)DataContext;
            if (mainVm.CurrentProductVM != null && mainVm.CurrentProductVM.CurrentVariantVM != null)
            {
                GeneralVentilationVariantVM generalVentilationVariantVm = mainVm.CurrentProductVM.CurrentVariantVM as GeneralVentilationVariantVM;
                if (generalVentilationVariantVm != null)
                {
                    generalVentilationVariantVm.AddQvDpLwRow(-999);
                    QvDpLwPointsDataGrid.Focus();

                    DataGridCellInfo cell = new DataGridCellInfo(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1], QvDpLwPointsDataGrid.Columns[0]);
                    QvDpLwPointsDataGrid.CurrentCell = cell;
                    QvDpLwPointsDataGrid.ScrollIntoView(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1]);
                    QvDpLwPointsDataGrid.BeginEdit();

                    // Validation runs again after the add, and the remove and copy buttons are
                    // turned off until CheckIfQvDpLwButtonsEnabled runs again, for example on the
                    // next selection change.
                    generalVentilationVariantVm.ValidateKoctAndSound();
                    generalVentilationVariantVm.IsRemoveQvDpLwRowEnabled = false;
                    generalVentilationVariantVm.IsCopyQvDpLwRowEnabled = false;
                }
            }
        }

        /// <summary>
        /// Uses the same focus, scroll and edit steps as AddQvDpLwRow_Click, but does not run
        /// validation or change button states.
        /// </summary>
        private void CopyQvDpLwRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVm = (MainVM)DataContext;
            if (mainVm.CurrentProductVM != null && mainVm.CurrentProductVM.CurrentVariantVM != null)
            {
                GeneralVentilationVariantVM generalVentilationVariantVm = mainVm.CurrentProductVM.CurrentVariantVM as GeneralVentilationVariantVM;
                if (generalVentilationVariantVm != null)
                {
                    generalVentilationVariantVm.CopyQvDpLwRow();
                    QvDpLwPointsDataGrid.Focus();

                    DataGridCellInfo cell = new DataGridCellInfo(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1], QvDpLwPointsDataGrid.Columns[0]);
                    QvDpLwPointsDataGrid.CurrentCell = cell;
                    QvDpLwPointsDataGrid.ScrollIntoView(QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.Items.Count - 1]);
                    QvDpLwPointsDataGrid.BeginEdit();
                }
            }
        }

        /// <summary>
        /// Only the first added item counts. On a pure deselection, or when that item is
        /// DependencyProperty.UnsetValue, selectedRow stays null and the variant's
        /// SelectedQvDpLwRow is cleared. Any other item is hard cast, so it must be a
        /// QvDpLwPointsGeneralVM.
        /// </summary>
        private void QvDpLwPointsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            QvDpLwPointsGeneralVM selectedRow = null;

            var newValue = e.AddedItems;
            if (newValue.Count > 0)
            {
                if (newValue[0] != DependencyProperty.UnsetValue)
                {
                    selectedRow = (QvDpLwPointsGeneralVM)newValue[0];
                }
            }

            var mainVm = DataContext as MainVM;
            if (mainVm != null && mainVm.CurrentProductVM != null && mainVm.CurrentProductVM.CurrentVariantVM != null)
            {
                GeneralVentilationVariantVM ventilationVariantVm = mainVm.CurrentProductVM.CurrentVariantVM as GeneralVentilationVariantVM;
                if (ventilationVariantVm != null)
                {
                    ventilationVariantVm.SelectedQvDpLwRow = selectedRow;
                    ventilationVariantVm.CheckIfQvDpLwButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// GotFocus is a routed event, so this also runs when focus enters a cell. Turning off the
        /// Koct and ADpCurves row buttons leaves only this grid's row buttons active, and those are
        /// then worked out again from the current selection.
        /// </summary>
        private void QvDpLwPointsDataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM mainVm = (MainVM)DataContext;
            if (mainVm.CurrentProductVM != null && mainVm.CurrentProductVM.CurrentVariantVM != null)
            {
                GeneralVentilationVariantVM generalVentilationVariantVm = mainVm.CurrentProductVM.CurrentVariantVM as GeneralVentilationVariantVM;
                if (generalVentilationVariantVm != null)
                {
                    generalVentilationVariantVm.IsRemoveKoctRowEnabled    = false;
                    generalVentilationVariantVm.IsCopyKoctRowEnabled      = false;
                    generalVentilationVariantVm.IsRemoveADpCurvesRowEnabled = false;
                    generalVentilationVariantVm.CheckIfQvDpLwButtonsEnabled();
                }
            }
        }

        /// <summary>
        /// Runs before the DataGrid's own key handling, so keys marked handled here never reach the
        /// grid.
        /// </summary>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // e.Handled is not set, so the grid still receives Escape after the cancel.
                    QvDpLwPointsDataGrid.CancelEdit();
                    break;

                // Rows are removed only when no item is being edited, so Delete inside an open
                // cell editor still deletes text. Selected items that are not
                // QvDpLwPointsVentilationVM are ignored. After a removal, CurrentItem follows the
                // new selection so keyboard navigation continues from that row.
                case Key.Delete:
                    if (QvDpLwPointsDataGrid.SelectedItem != null)
                    {
                        QvDpLwPointsVentilationVM selectedInfo = QvDpLwPointsDataGrid.SelectedItem as QvDpLwPointsVentilationVM;
                        if (selectedInfo != null)
                        {
                            System.ComponentModel.IEditableCollectionView editableItems = QvDpLwPointsDataGrid.Items;
                            if (!editableItems.IsEditingItem)
                            {
                                selectedInfo.GeneralVentilationVariantVM.RemoveQvDpLwRow.Execute(null);

                                if (QvDpLwPointsDataGrid.SelectedIndex > -1)
                                {
                                    QvDpLwPointsDataGrid.CurrentItem = QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.SelectedIndex];
                                }
                                e.Handled = true;
                            }
                        }
                    }
                    break;

                case Key.V:
                    if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        // Pastes clipboard data into the grid that raised the event as
                        // QvDpLwPointsGeneralVM rows. The key is left unhandled.
                        MCCommonUtils.PasteToDataGrid<QvDpLwPointsGeneralVM>(sender, 3);
                    }
                    break;

                case Key.Return:
                    // This needs to commit the edit to the binding and move to the next editable cell
                    UIElement elementWithFocus = e.OriginalSource as UIElement;
                    if (elementWithFocus != null)
                    {
                        // Focus moves to the next element, which ends the cell edit.
                        elementWithFocus.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    // Marking Return handled stops the DataGrid's default Enter behaviour of
                    // moving down a row.
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// With no selection, or a selection of another type, the ?. operator skips the removal,
        /// but focus still returns to the grid.
        /// </summary>
        private void RemoveQvDpLwRow_OnClick(object sender, RoutedEventArgs e)
        {
            QvDpLwPointsVentilationVM selectedInfo = QvDpLwPointsDataGrid.SelectedItem as QvDpLwPointsVentilationVM;
            selectedInfo?.GeneralVentilationVariantVM.RemoveQvDpLwRow.Execute(null);

            QvDpLwPointsDataGrid.Focus();
            if (QvDpLwPointsDataGrid.SelectedIndex > -1)
            {
                QvDpLwPointsDataGrid.CurrentItem = QvDpLwPointsDataGrid.Items[QvDpLwPointsDataGrid.SelectedIndex];
            }
        }
    }

    #endregion

    #region Ventilation Diagram

    public partial class VentilationDiagramV : UserControl
    {
        public VentilationDiagramV()
        {
            InitializeComponent();
        }

        // Used when double clicking to select all. Without this, only right clicking brings out options to
        // select all. However, if item is selected, double click == move to edit and now select all is done "twice",
        // although the end result would be same i.e. everything is selected
        //
        // but this handles the case when you double click text in the textbox to switch between element
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            TextBox txt = e.OriginalSource as TextBox;
            if (txt != null)
            {
                txt.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// A mouse down on a TextBox without keyboard focus only gives it focus; the press is
        /// marked handled, so the TextBox does not place the caret on that press. Later presses
        /// behave normally.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                if (!tb.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    tb.Focus();
                }
            }
        }

        /// <summary>
        /// Cursor position, width and height are all doubled and truncated to integers, so the
        /// click and the image size share one scale. For example, a click at (150.4, 80.7) gives x
        /// = 300 and y = 161.
        /// </summary>
        private void SoundDiagramImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Get position in scalefactor 2
            Int32 x = (Int32)(Mouse.GetPosition(VentilationDiagramImage).X * 2);
            Int32 y = (Int32)(Mouse.GetPosition(VentilationDiagramImage).Y * 2);

            // Hard cast: a DataContext that is not a MainVM throws here.
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                Int32 height = (Int32)(VentilationDiagramImage.ActualHeight*2);
                Int32 width  = (Int32)(VentilationDiagramImage.ActualWidth*2);

                // Based on variant, find link in diagram to process further
                FanVariantVM fanVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as FanVariantVM;
                if (fanVariantVM != null)
                {
                    if (fanVariantVM.IsSoundSupplyTabSelected)
                    {
                        mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.Supply, fanVariantVM, width, height);
                    }
                    if (fanVariantVM.IsSoundOutdoorTabSelected)
                    {
                        mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.Outdoor, fanVariantVM, width, height);
                    }
                    if (fanVariantVM.IsSoundExtractTabSelected)
                    {
                        mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.Extract, fanVariantVM, width, height);
                    }
                    if (fanVariantVM.IsSoundExhaustTabSelected)
                    {
                        mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.Exhaust, fanVariantVM, width, height);
                    }
                    return;
                }

                // A general ventilation variant always processes the click as Supply, whatever tab
                // is shown.
                GeneralVentilationVariantVM generalVentilationVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as GeneralVentilationVariantVM;
                if (generalVentilationVariantVM != null)
                {
                   mainVM.DiagramControl.ProcessDiagramClick(x, y, systemTypeId.Supply, generalVentilationVariantVM, width, height);
                    return;
                }
            }
        }
    }

    #endregion
}
