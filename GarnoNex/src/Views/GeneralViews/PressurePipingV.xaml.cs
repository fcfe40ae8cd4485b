/*
 * Code-behind for the pressure-piping tabs, with the main view model as data context. On focus, a
 * fan-coil or climate-beam variant that only heats selects tab 0, and one that only cools selects
 * tab 1. A tab change is checked against the main view model: validation errors or declined saving
 * revert it, and an accepted index is stored on the current variant. The Enter, select-all,
 * focus-on-click and grid edit helpers work as in the heating view.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews {
    /// <summary>
    /// Логика взаимодействия для PressurePipingV.xaml
    /// </summary>
    public partial class PressurePipingV : UserControl {
        public PressurePipingV() {
            InitializeComponent();
            // Every selection change, including SelectedIndex assignments made in this class, runs
            // through OnPressurePipingTabSelectionChanged.
            this.TabControlPressurePiping.SelectionChanged += OnPressurePipingTabSelectionChanged;
        }

        private void TabControlPressurePiping_GotFocus(object sender, RoutedEventArgs e) {
            // A direct cast: a data context of another type throws InvalidCastException; null
            // passes and is checked next.
            var mainVM = (MainVM)this.DataContext;
            if (mainVM != null && mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null) {

                if (mainVM.CurrentProductVM.CurrentVariantVM is FanCoilVariantVM) {
                    var variantVm = (FanCoilVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

                    if (variantVm != null) {

                        // Both modes active keeps the current tab, one active selects its tab, and
                        // neither active changes nothing.
                        if (variantVm.IsCooling && variantVm.IsHeating) {
                            //нет способа выбрать, что именно выключено, поэтому оставляем выбор пользователю
                            return;
                        } else if (variantVm.IsHeating) {
                            this.TabControlPressurePiping.SelectedIndex = 0;
                        } else if (variantVm.IsCooling) {
                            this.TabControlPressurePiping.SelectedIndex = 1;
                        }
                    }
                }

                if (mainVM.CurrentProductVM.CurrentVariantVM is ClimateBeamsVariantVM) {
                    var variantVm = (ClimateBeamsVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

                    if (variantVm != null) {
                        if (variantVm.IsCooling && variantVm.IsHeating) {
                            //нет способа выбрать, что именно выключено, поэтому оставляем выбор пользователю
                            return;
                        } else if (variantVm.IsHeating) {
                            this.TabControlPressurePiping.SelectedIndex = 0;
                        } else if (variantVm.IsCooling) {
                            this.TabControlPressurePiping.SelectedIndex = 1;
                        }
                    }
                }
            }
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                if ((e.OriginalSource as UIElement) is { } ele) {
                    ele.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                e.Handled = true;
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e) {
            if ((e.OriginalSource as TextBox) is { } txt) {
                txt.SelectAll();
                e.Handled = true;
            }
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e) {
            if (sender is TextBox { IsKeyboardFocusWithin: false } tb) {
                e.Handled = true;
                tb.Focus();
            }
        }

        /// <summary>
        /// SelectionChanged bubbles up from nested selectors such as combo boxes or grids too, so
        /// only the named tab control's own changes are processed.
        /// </summary>
        private void OnPressurePipingTabSelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.OriginalSource is TabControl tabControl) {
                if (tabControl.Name.Equals("TabControlPressurePiping")) {
                    e.Handled = true;
                    var mainVm = this.DataContext as MainVM;
                    if (mainVm != null) {
                        if (mainVm.CurrentProductVM != null && mainVm.CurrentProductVM.CurrentVariantVM != null) {

                            var variantVm = mainVm.CurrentProductVM.CurrentVariantVM;
                            // Example: the stored index is 0, the user picks 1 and the main view
                            // model reports invalid input; the index is set back to 0 and an error
                            // dialog shows. That reassignment re-enters this handler, which finds
                            // the index equal to the stored one and simply stores 0 again.
                            if (tabControl.SelectedIndex > -1 && tabControl.SelectedIndex != variantVm.CurrentPressurePipingTabIndex) {
                                if(!variantVm.MainVM.CheckChanges.IsValid) {
                                    tabControl.SelectedIndex = variantVm.CurrentPressurePipingTabIndex;
                                    var dialog = new ConfirmRemoveDialogV(ConfirmQuestion.CORRECT_VALIDATION_ERRORS, true);
                                    mainVm.PositionDialog(dialog);
                                    dialog.ShowDialog();
                                    return;
                                }
                                // With unsaved changes the user is asked to save; confirming saves
                                // and lets the switch proceed, while any other result, including
                                // closing without a value, reverts to the stored index.
                                if (variantVm.MainVM.IsModified) {
                                    var dialog = new ConfirmRemoveDialogV(ConfirmQuestion.SAVE_CHANGES_BEFORE_TAB_CHANGE, true);
                                    mainVm.PositionDialog(dialog);
                                    dialog.ShowDialog();
                                    if (dialog.DialogResult.HasValue && dialog.DialogResult.Value) {
                                        mainVm.SaveChangesCmdExecute(99);
                                    } else {
                                        tabControl.SelectedIndex = variantVm.CurrentPressurePipingTabIndex;
                                        return;
                                    }
                                }
                            }

                            // Reached when the index is unchanged, is -1, or passed both checks;
                            // the named field here is the same control as tabControl.
                            variantVm.CurrentPressurePipingTabIndex = this.TabControlPressurePiping.SelectedIndex;
                        }
                    }
                }
            }
        }
        private void XnDpCurvesGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {
            if (sender is DataGrid grid) {
                grid.BeginEdit();
            }
        }

        private void XnDpCurvesGrid_OnGotFocus(object sender, RoutedEventArgs e) {
            if (sender is DataGrid grid) {
                grid.BeginEdit();
            }
        }
    }
}
