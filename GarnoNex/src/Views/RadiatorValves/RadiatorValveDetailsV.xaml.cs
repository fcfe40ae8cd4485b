/*
 * Code-behind for a radiator valve detail view that edits a grid of pressure-curve rows held by
 * the current variant view model. It reaches that variant through the DataContext, as MainVM to
 * CurrentProductVM to CurrentVariantVM. Grid selection, the add and remove buttons, and the Delete
 * key each pass the change to the variant. After each change, focus and the current cell are moved
 * back into DpCurvesGrid so that keyboard editing can carry on. Text boxes also get handlers for
 * selecting their content and for taking focus on the first click.
 */
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.RadiatorValves
{
    public partial class RadiatorValveDetailsV : UserControl
    {
        #region Constructor
        public RadiatorValveDetailsV()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        private void SelectAll(object sender, RoutedEventArgs e)
        {
            // Only events raised from a TextBox are acted on and marked handled; any other source
            // passes through unchanged.
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // The first click on an unfocused text box is swallowed and replaced by an
                // explicit Focus call, so the click cannot place the caret. Later clicks on an
                // already focused box behave normally.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }


        private void DpCurvesGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ADpCurvesPipingVM curvesPipingVM = null;
            // When the change only removed items, AddedItems is empty, so null is passed on to
            // clear the variant's selected row. Otherwise only the first added item is used, and
            // it must be an ADpCurvesPipingVM or the cast throws.
            var addedItem = e.AddedItems;
            if (addedItem.Count > 0)
            {
                curvesPipingVM = (ADpCurvesPipingVM)addedItem[0];
            }

            var mainVM = DataContext as MainVM;
            if (mainVM != null && mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                // Variants that do not implement IADpCurvesPipingDevice are left alone.
                var adpCurvesPipeVariant = mainVM.CurrentProductVM.CurrentVariantVM as IADpCurvesPipingDevice;
                if (adpCurvesPipeVariant != null)
                {
                    adpCurvesPipeVariant.SelectedADpCurvesRow = curvesPipingVM;
                    // The variant recomputes which curve buttons are enabled from the row it has
                    // just been given.
                    adpCurvesPipeVariant.CheckIfADpCurvesButtonsEnabled();
                }
            }
        }

        private void AddDpRow_Click(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)this.DataContext;
            RadiatorValveVariantVM radiatorValveVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as RadiatorValveVariantVM;
            int newAddedItemCount = 0;
            if (radiatorValveVariantVM != null)
            {
                // AddADpCurvesRow reports how many rows it added. When the variant is not a
                // RadiatorValveVariantVM, the count stays 0.
                newAddedItemCount = radiatorValveVariantVM.AddADpCurvesRow();
            }

            DpCurvesGrid.Focus();
            int index = 0;
            // Only a count of exactly 1 targets the last item. For example, with 3 rows one add
            // gives 4 items and index 3. Any other count falls back to the first row.
            if (newAddedItemCount == 1)
            {
                index = DpCurvesGrid.Items.Count - 1;
            }

            // The target row's first column becomes the current cell, and BeginEdit then opens it
            // for typing.
            var newCell = new DataGridCellInfo(DpCurvesGrid.Items[index], DpCurvesGrid.Columns[0]);
            DpCurvesGrid.CurrentCell = newCell;
            DpCurvesGrid.ScrollIntoView(DpCurvesGrid.Items[index]);

            DpCurvesGrid.BeginEdit();
            // Validation runs on the last row of the variant's collection, which is the newly
            // added row when one row was appended.
            if (radiatorValveVariantVM != null) radiatorValveVariantVM.ADpCurvesPipingVMs[radiatorValveVariantVM.ADpCurvesPipingVMs.Count - 1].ValidationHandler();

        }
        private void DpCurvesGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape abandons any edit in progress in the grid.
                    DpCurvesGrid.CancelEdit();
                    break;
                case Key.Delete:
                    if (DpCurvesGrid.SelectedItem != null)
                    {
                        MainVM mainVM = (MainVM)this.DataContext;
                        RadiatorValveVariantVM radiatorValveVariantVM = (RadiatorValveVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
                        if (radiatorValveVariantVM != null)
                        {
                            IEditableCollectionView itemsView = DpCurvesGrid.Items;
                            // The row is removed only when no cell is being edited, so Delete
                            // inside a cell editor still deletes text instead of the row.
                            if (!itemsView.IsEditingItem)
                            {
                                radiatorValveVariantVM.RemoveADpCurvesRow.Execute(null);
                                // After removal, the current item follows whatever row is still
                                // selected, if any.
                                if (DpCurvesGrid.SelectedIndex > -1)
                                    DpCurvesGrid.CurrentItem = DpCurvesGrid.Items[DpCurvesGrid.SelectedIndex];
                                // Marking the key handled stops the DataGrid's own Delete handling
                                // from also acting on the row.
                                e.Handled = true;
                            }
                        }
                    }
                    break;
            }
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var element = e.OriginalSource as UIElement;
                if (element != null)
                {
                    // Enter moves focus to the next element instead of taking the control's
                    // default Enter behaviour.
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                // Enter is consumed even when the source is not a UIElement.
                e.Handled = true;
            }
        }

        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)this.DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                PipeComponentVariantVM pipeComponentVariantVM = mainVM.CurrentProductVM.CurrentVariantVM as PipeComponentVariantVM;
                if (pipeComponentVariantVM != null)
                {
                }
            }
        }

        private void RemoveADpCurvesRow_OnClick(object sender, RoutedEventArgs e)
        {
            MainVM mainVM = (MainVM)this.DataContext;
            RadiatorValveVariantVM radiatorValveVariantVM = (RadiatorValveVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
            // Removal goes through the variant's command, and the null-conditional skips it when
            // no variant is present.
            radiatorValveVariantVM?.RemoveADpCurvesRow.Execute(null);
            // Focus goes back to the grid because clicking the button took it away.
            DpCurvesGrid.Focus();
            if (DpCurvesGrid.SelectedIndex > -1) DpCurvesGrid.CurrentItem = DpCurvesGrid.Items[DpCurvesGrid.SelectedIndex];
        }

        #endregion

    }
}
