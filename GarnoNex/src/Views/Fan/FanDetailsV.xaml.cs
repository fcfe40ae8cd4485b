/*
 * Fan details view that guards sound generation tab switches and handles keyboard and mouse
 * behaviour for its input boxes. A tab change is compared with the variant's
 * CurrentSoundGenerationTabIndex, the last accepted tab. If validation fails, the old tab is
 * restored and a dialog asks for the errors to be corrected. Unsaved changes trigger a save
 * prompt; declining restores the old tab. Otherwise the diagram is redrawn, the sound, pressure
 * and Koct data are refreshed, and the new index is stored. Enter moves focus onward, and the text
 * box handlers select text and control the first click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Views.Fan
{
    /// <summary>
    /// Interaction logic for FanDetailsV.xaml
    /// </summary>
    public partial class FanDetailsV : UserControl
    {
        public FanDetailsV()
        {
            InitializeComponent();

            TabControlSoundGeneration.SelectionChanged += OnSoundGenerationTabSelectionChanged;
        }

        private void OnSoundGenerationTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource is TabControl)
            {
                TabControl tabSender = e.OriginalSource as TabControl;

                if (tabSender.Name.Equals("TabControlSoundGeneration"))
                {
                    e.Handled = true;

                    MainVM mainVM = DataContext as MainVM;

                    if (mainVM != null)
                    {
                        if (mainVM.CurrentProductVM != null && mainVM.CurrentProductVM.CurrentVariantVM != null)
                        {
                            // A direct cast, so this handler assumes the current variant is a
                            // FanVariantVM.
                            FanVariantVM currentVariantVM = (FanVariantVM)mainVM.CurrentProductVM.CurrentVariantVM;

                            // Restoring the old index raises this event again. Because the index
                            // then equals CurrentSoundGenerationTabIndex, the nested call skips
                            // all work and opens no second dialog.
                            if (tabSender.SelectedIndex > -1 && tabSender.SelectedIndex != currentVariantVM.CurrentSoundGenerationTabIndex)
                            {
                                if (!currentVariantVM.MainVM.CheckChanges.IsValid)
                                {
                                    // The tab is reverted before the modal dialog opens, so the
                                    // old tab is already shown behind it.
                                    tabSender.SelectedIndex = currentVariantVM.CurrentSoundGenerationTabIndex;

                                    var confirmValidation = new GeneralViews.ConfirmRemoveDialogV(Utils.ConfirmQuestion.CORRECT_VALIDATION_ERRORS, true);
                                    mainVM.PositionDialog(confirmValidation);
                                    confirmValidation.ShowDialog();
                                }
                                else
                                {
                                    if (currentVariantVM.MainVM.IsModified)
                                    {
                                        var confirmSave = new GeneralViews.ConfirmRemoveDialogV(Utils.ConfirmQuestion.SAVE_CHANGES_BEFORE_TAB_CHANGE, true);
                                        mainVM.PositionDialog(confirmSave);
                                        confirmSave.ShowDialog();

                                        // DialogResult stays null when the dialog is closed
                                        // without a choice, and that case is treated like
                                        // declining: the tab is reverted.
                                        if (confirmSave.DialogResult.HasValue && confirmSave.DialogResult.Value)
                                        {
                                            mainVM.SaveChangesCmdExecute(99);
                                        }
                                        else
                                        {
                                            tabSender.SelectedIndex = currentVariantVM.CurrentSoundGenerationTabIndex;

                                            return;
                                        }
                                    }

                                    mainVM.DiagramControl.DrawDiagram(mainVM.CurrentProductVM.CurrentVariantVM);

                                    currentVariantVM.SetCurrentSoundDataAndDiagram();
                                    currentVariantVM.SetCurrentPressureData();
                                    currentVariantVM.SetCurrentKoctData();

                                    // The new index is recorded only after the diagram and data
                                    // refresh, and it is never recorded on the revert paths.
                                    currentVariantVM.CurrentSoundGenerationTabIndex = TabControlSoundGeneration.SelectedIndex;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void DpValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                UIElement elementSender = e.OriginalSource as UIElement;

                if (elementSender != null)
                {
                    elementSender.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                // Marking Return handled keeps the focused box from also processing the key.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Acts only when the event source is a TextBox and marks the event handled after selecting
        /// all of its text.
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
        /// On the first click into an unfocused box, the mouse-down is swallowed and the box is
        /// focused in code, so the click does not place the caret. Clicks in a box that already has
        /// focus behave normally.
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
    }
}
