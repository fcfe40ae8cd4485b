/*
 * Code-behind for a user control that edits a grid of equivalent-length rows belonging to the pipe
 * series and fittings variant reached through MainVM.CurrentProductVM.CurrentVariantVM. Button
 * clicks and Delete key presses pass row additions and removals to that variant view model.
 * Selection and focus changes push the selected row and the remove-button state back into the same
 * view model. When the data context changes, the variant's type flags decide which titles and
 * columns are made visible and how the DN1 header reads. Enter moves focus to the next field and
 * Escape cancels a cell edit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using DataGrid = System.Windows.Controls.DataGrid;

namespace GarnoNex.Views.PipeSeriesAndFittings
{
    /// <summary>
    /// Interaction logic for EquivalentLengthsV.xaml
    /// </summary>
    public partial class EquivalentLengthsV : UserControl
    {
        public EquivalentLengthsV()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enter moves focus to the next element in tab order, and marking the key handled stops it
        /// from being processed further by the control that received it.
        /// </summary>
        private void Value_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                UIElement uiElem = e.OriginalSource as UIElement;
                if (uiElem != null)
                {
                    uiElem.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                e.Handled = true;
            }
        }
        
        private void AddEquivalentLengthRow_Click(object sender, RoutedEventArgs e)
        {
            // Requires the DataContext to be a MainVM and the current variant to be a
            // PipeSeriesAndFittingsVariantVM, otherwise the casts throw; with no product or
            // variant current the click does nothing.
            MainVM mainVM = (MainVM)DataContext;
            if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
            {
                var pipeViewModel = (PipeSeriesAndFittingsVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;
                pipeViewModel.AddEquivalentLengthRow();
            }
        }

        /// <summary>
        /// The null-conditional chain makes the click a no-op when no product or variant is
        /// current, and the selected row is passed to the view model even when it is null.
        /// </summary>
        private void RemoveEquivalentLengthRow_OnClick(object sender, RoutedEventArgs e)
        {
            (((PipeSeriesAndFittingsVariantVM)((MainVM)DataContext).CurrentProductVM?.CurrentVariantVM))?
                .RemoveEquivalentLengthRow((EquivalentLengthVM)EquivalentLengthsDataGrid.SelectedItem);
            // Focus returns to the grid so that its Delete key handler keeps receiving key presses
            // after the button click.
            EquivalentLengthsDataGrid.Focus();
        }

        // Capture the Delete key on the DataGrid level when grid has focus
        private void EquivalentLengthsDataGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    {
                        // Escape abandons the current cell or row edit; the key is not marked
                        // handled, so the grid still sees it.
                        EquivalentLengthsDataGrid.CancelEdit();
                        break;
                    }
                case Key.Delete:
                {
                    if (EquivalentLengthsDataGrid.SelectedItem != null)
                    {
                            EquivalentLengthVM selectedRow = EquivalentLengthsDataGrid.SelectedItem as EquivalentLengthVM;
                        if (selectedRow != null)
                            {
                                System.ComponentModel.IEditableCollectionView collectionView = EquivalentLengthsDataGrid.Items;
                                // declines the suppression of delete key if the datagrid is in editing mode (while editing a cell)
                                if (!collectionView.IsEditingItem)
                                {
                                    // The row is removed through its own VariantVM reference
                                    // rather than through the DataContext.
                                    selectedRow.VariantVM.RemoveEquivalentLengthRow((EquivalentLengthVM)EquivalentLengthsDataGrid.SelectedItem);
                                    // loosing the selection of the last row
                                    if (EquivalentLengthsDataGrid.SelectedIndex > -1)
                                    {
                                        // After removal, if the grid still has a selected row, the
                                        // current item is moved to it so keyboard navigation
                                        // continues from that row instead of from the removed one.
                                        EquivalentLengthsDataGrid.CurrentItem = EquivalentLengthsDataGrid.Items[EquivalentLengthsDataGrid.SelectedIndex];
                                    }
                                    // Handling the key here stops the DataGrid's built-in Delete
                                    // behaviour; while a cell is being edited the key is left to
                                    // the editor.
                                    e.Handled = true;
                                }
                            }
                        }
                        break;
                }

            }

        }

        private void EquivalentLengthsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first newly added item becomes the selected row; when the selection is cleared
            // AddedItems is empty and null is stored.
            EquivalentLengthVM equivalentLengthRowVM = null;
            IList<object> addedItems = (IList<object>)e.AddedItems;

            if (addedItems.Count > 0)
            {
                equivalentLengthRowVM = (EquivalentLengthVM)addedItems[0];
            }

            if (DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is PipeSeriesAndFittingsVariantVM
                        variantVM)
                    {
                        variantVM.SelectedEquivalentLengthRow = equivalentLengthRowVM;
                        if (equivalentLengthRowVM != null)
                        {
                            // Selecting an equivalent-length row clears the angle-row selection,
                            // so the two selections are not set together; clearing this selection
                            // leaves the angle row untouched.
                            variantVM.SelectedAngleRow = null;
                        }
                        // Button enabled states are recomputed only after both selections have
                        // been updated.
                        variantVM.CheckIfButtonsEnabled();
                    }
                }
            }
        }

        private void EquivalentLengthsDataGrid_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is MainVM mainVM)
            {
                if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM is PipeSeriesAndFittingsVariantVM
                        variantVM)
                    {
                        // Focusing the grid enables the remove button whether or not a row is
                        // selected.
                        variantVM.IsRemoveEquivalentLengthRowEnabled = true;
                    }
                }
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null context or another variant type leaves the layout unchanged, while a context
            // that is not a MainVM makes the cast throw.
            if (((MainVM)this.DataContext)?.CurrentProductVM?.CurrentVariantVM is PipeSeriesAndFittingsVariantVM
                seriesAndFittingsVariantVM)
            {
                // Elements are only ever set to Visible in this handler; nothing here collapses
                // them again.
                if (seriesAndFittingsVariantVM.IsElbow)
                {
                    Title1.Visibility = Visibility.Visible;
                }
                else if (seriesAndFittingsVariantVM.IsTBranchOrReduction || seriesAndFittingsVariantVM.IsPipeJointType)
                {
                    Title2.Visibility = Visibility.Visible;
                }

                if (!seriesAndFittingsVariantVM.IsElbowOrReduction && !seriesAndFittingsVariantVM.IsPipeJointType)
                {
                    Leqv2Column.Visibility = Visibility.Visible;
                }

                if (!seriesAndFittingsVariantVM.IsElbow && !seriesAndFittingsVariantVM.IsPipeJointType)
                {
                    DN2Column.Visibility = Visibility.Visible;
                }
                // A pipe joint type always shows Title2 and Leqv1Column_2; otherwise Leqv1Column_2
                // appears for an elbow or reduction, and Leqv1Column appears for a T-branch.
                if (seriesAndFittingsVariantVM.IsPipeJointType)
                {
                    Title2.Visibility = Visibility.Visible;
                    Leqv1Column_2.Visibility = Visibility.Visible;
                }
                else
                {
                    if (seriesAndFittingsVariantVM.IsElbowOrReduction)
                    {
                        Leqv1Column_2.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        if (seriesAndFittingsVariantVM.IsTBranch)
                        {
                            Leqv1Column.Visibility = Visibility.Visible;
                        }
                    }
                }

                // Example: for a pipe joint type the DN2 condition above is false, so DN2Column
                // keeps its state; if it is still Collapsed, the DN1 header is relabelled.
                if (DN2Column.Visibility == Visibility.Collapsed)
                {
                    DN1Column.Header = "DN1 [mm]";
                }
            }
        }
    }
}
