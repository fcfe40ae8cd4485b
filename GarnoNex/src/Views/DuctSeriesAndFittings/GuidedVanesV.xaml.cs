/*
 * Guided vanes grid view that routes button clicks, row selection and focus to the current
 * DuctSeriesAndFittingsVariantVM reached through MainVM. Adding and removing rows is done by the
 * variant. Selection changes store the selected row on the variant and ask it to recompute which
 * buttons are enabled. Grid focus turns on the remove button. Where the current variant is of
 * another type, the calls do nothing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.DuctSeriesAndFittings
{
    /// <summary>
    /// Interaction logic for GuidedVanesV.xaml
    /// </summary>
    public partial class GuidedVanesV : UserControl
    {
        public GuidedVanesV()
        {
            InitializeComponent();
        }

        private void AddRow_Click(object sender, RoutedEventArgs e)
        {
            // A direct cast, so a DataContext that is not a MainVM throws here.
            var mainVM = (MainVM)DataContext;

            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                (mainVM.CurrentProductVM.CurrentVariantVM as DuctSeriesAndFittingsVariantVM)?.AddGuidedVanesRow();
            }
        }

        private void RemoveRow_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectedItem is null when no row is selected, and the variant receives that null.
            // Focus is then given to VanesGrid.
            var mainVM = (MainVM)DataContext; 
            (mainVM.CurrentProductVM.CurrentVariantVM as DuctSeriesAndFittingsVariantVM)?.RemoveGuidedVanesRow(
                (GuidedVanesVM)GuidedVanesDataGrid.SelectedItem);

            VanesGrid.Focus();
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected row is used. When the selection is cleared, AddedItems
            // is empty and the variant's selected row becomes null.
            GuidedVanesVM _addedGuidedVanesVm = null;
            IList<object> addedItems = (IList<object>)e.AddedItems;
            if (addedItems.Count > 0)
            {
                _addedGuidedVanesVm = (GuidedVanesVM)addedItems[0];
            }

            var mainVM = DataContext as MainVM;

            if (mainVM != null)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is DuctSeriesAndFittingsVariantVM)
                    {
                        var ductSeriesVariantVm = (DuctSeriesAndFittingsVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
                        ductSeriesVariantVm.SelectedGuidedVanesRow = _addedGuidedVanesVm;
                        // Runs after the selected row is stored, so the button state is computed
                        // from the new selection.
                        ductSeriesVariantVm.CheckIfButtonsEnabled();
                    }
                }
            }
        }

        /// <summary>
        /// GotFocus is routed, so focus entering any cell of the grid also enables the remove
        /// button.
        /// </summary>
        private void DataGrid_OnGotFocus(object sender, RoutedEventArgs e)
        {
            var mainVM = DataContext as MainVM;

            if (mainVM != null)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is DuctSeriesAndFittingsVariantVM)
                    {
                        var ductSeriesVariantVm = (DuctSeriesAndFittingsVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
                        ductSeriesVariantVm.IsRemoveGuidedVanesRowEnabled = true;
                    }
                }
            }
        }
    }
}
