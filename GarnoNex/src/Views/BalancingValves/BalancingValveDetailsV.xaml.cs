using GarnoNex.Interfaces;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.BalancingValves
{
    /// <summary>
    /// Interaction logic for BalancingValveDetailsV
    /// </summary>
    public partial class BalancingValveDetailsV : UserControl
    {
        public BalancingValveDetailsV()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selects all the text of the textbox is focused on
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            TextBox tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Preview Mouse Down event handler that ensures the textboxes do not lose focus for the selected row directly after it has changed.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ensure the textbox can get focus upon opening the window - without this, when windows just opens, the textbox doesn't have focus
            TextBox textBox = sender as TextBox;
            if (textBox is not null)
            {
                // Without focus, the click is marked handled so it cannot place the caret and undo
                // the select-all that Focus triggers through GotKeyboardFocus.
                if (!textBox.IsKeyboardFocusWithin)
                {
                    e.Handled = true;
                    textBox.Focus();
                }
            }
        }

        private void DpCurvesGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
	        // Stays null when the selection is cleared, so the variant's selected row is reset
	        // too.
	        ADpCurvesPipingVM selectedRow = null;

            var addedItems = e.AddedItems;
            if (addedItems.Count > 0)
            {
                // Only the first newly added item becomes the selected row.
                selectedRow = (ADpCurvesPipingVM)e.AddedItems[0];
            }

            if (DataContext is MainVM mainVM)
	        {
		        if (mainVM.CurrentProductVM != null)
		        {
			        if (mainVM.CurrentProductVM.CurrentVariantVM != null)
			        {
				        // Only variants implementing IADpCurvesPipingDevice track the selected row
				        // and button state.
				        if (mainVM.CurrentProductVM.CurrentVariantVM is IADpCurvesPipingDevice adpCurvesDevice)
				        {
					        adpCurvesDevice.SelectedADpCurvesRow = selectedRow;
					        adpCurvesDevice.CheckIfADpCurvesButtonsEnabled();
				        }

			        }
		        }
	        }
        }

        /// <summary>
        /// Adds a row to the Dp curves grid, selects it and starts editing it
        /// </summary>
        private void AddDpRow_Click(object sender, RoutedEventArgs e)
        {
            // Both casts throw unless DataContext is a MainVM and the current variant a
            // BalancingValveVariantVM.
            var mainVM = (MainVM)DataContext;
            var balancingValveVariantVM = (BalancingValveVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

            int necessaryScroll = 0;
            if (balancingValveVariantVM is not null) necessaryScroll = balancingValveVariantVM.AddADpCurvesRow();
            BalancingValveDpCurvesGrid.Focus();

            int i = 0;
            // A result of 1 targets the last row; any other result focuses and edits the first
            // row.
            if (necessaryScroll == 1) //Scroll down if necessary
            {
                i = BalancingValveDpCurvesGrid.Items.Count - 1;
            }
            var cellInfo = new DataGridCellInfo(BalancingValveDpCurvesGrid.Items[i], BalancingValveDpCurvesGrid.Columns[0]);
            // BeginEdit edits the current cell, so CurrentCell must be set first.
            BalancingValveDpCurvesGrid.CurrentCell = cellInfo;

            BalancingValveDpCurvesGrid.ScrollIntoView(BalancingValveDpCurvesGrid.Items[i]);

            BalancingValveDpCurvesGrid.BeginEdit();

            //Trigger validationHandler for timer
            balancingValveVariantVM?.ADpCurvesPipingVMs[balancingValveVariantVM.ADpCurvesPipingVMs.Count-1].ValidationHandler();
        }

        /// <summary>
        /// Preview Key Down event handler that executes:
        /// Escape - Cancel Edit
        /// Delete - Deletes the selected row in the ADpCurvesPipingVMs collection
        /// </summary>
        private void DpCurvesGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                //When pressing escape, the grid loses edit focus and the previous value is showed again.
                case Key.Escape:
                    BalancingValveDpCurvesGrid.CancelEdit();
                    break;

                case Key.Delete:
                    if (BalancingValveDpCurvesGrid.SelectedItem != null)
                    {
                        var mainVm = (MainVM)DataContext;
                        var balancingValveVariantVM = (BalancingValveVariantVM)mainVm.CurrentProductVM.CurrentVariantVM;
                        if (balancingValveVariantVM is not null)
                        {
                            // While a cell is being edited, Delete is left to the cell editor and
                            // no row is removed.
                            var isEditingItem = ((System.ComponentModel.IEditableCollectionView)BalancingValveDpCurvesGrid.Items).IsEditingItem;
                            if (isEditingItem == false)
                            {
                                balancingValveVariantVM.RemoveADpCurvesRow.Execute(null);
                                if (BalancingValveDpCurvesGrid.SelectedIndex > -1)
                                {
                                    // Keeps the current item in step with the selection after
                                    // removal; SelectedIndex is -1 once the grid is empty.
                                    BalancingValveDpCurvesGrid.CurrentItem = BalancingValveDpCurvesGrid.Items[BalancingValveDpCurvesGrid.SelectedIndex];
                                }
                                e.Handled = true;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Preview Key Down event handler that executes moving the keyboard focus to the next UIElement
        /// </summary>
        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Attached as a tunnelling handler on the enclosing Grid, so Enter moves focus before
            // any child, the Dp grids included, sees the key.
            if (e.Key == Key.Enter)
            {
                UIElement elementWithFocus = e.OriginalSource as UIElement;
                elementWithFocus?.MoveFocus(new TraversalRequest (FocusNavigationDirection.Next));   
                e.Handled = true;
            }
        }

        private void General_GotFocus(object sender, RoutedEventArgs e)
        {
            var mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null)
            {
                if (mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is PipeComponentVariantVM pipeComponentVariantVM)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected row from the Dp curves grid
        /// </summary>
        private void RemoveADpCurvesRow_OnClick(object sender, RoutedEventArgs e)
        {
            var mainVM = (MainVM)DataContext;
            var balancingValveVariant = (BalancingValveVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

            // Runs whatever the edit state, unlike the Delete key path.
            if (balancingValveVariant != null) balancingValveVariant.RemoveADpCurvesRow.Execute(null);
            BalancingValveDpCurvesGrid.Focus();

            if (BalancingValveDpCurvesGrid.SelectedIndex > -1)
            {
                BalancingValveDpCurvesGrid.CurrentItem = BalancingValveDpCurvesGrid.Items[BalancingValveDpCurvesGrid.SelectedIndex];
            }
        }
    }
}
