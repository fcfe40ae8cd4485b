/*
 * Code-behind for a WPF control with editing aids: Enter moves focus onward, text boxes select all
 * their text and take focus on the first click, and the curve data grid enters edit mode whenever
 * its selected cells change or it gets focus.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;

namespace GarnoNex.Views.GeneralViews {
    /// <summary>
    /// Логика взаимодействия для PressurePipingHeatingV.xaml
    /// </summary>
    public partial class PressurePipingHeatingV : UserControl {
        public PressurePipingHeatingV() {
            InitializeComponent();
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
            // Only a text box without keyboard focus is affected: the click is swallowed so it
            // does not position the caret, and the box is focused instead; once it has focus,
            // clicks pass through normally.
            if (sender is TextBox { IsKeyboardFocusWithin: false } tb) {
                e.Handled = true;
                tb.Focus();
            }
        }

        private void DpCurveGrid_OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {
            if (sender is DataGrid grid) {
                // BeginEdit opens the current cell, so moving into a cell by click or arrow starts
                // editing at once.
                grid.BeginEdit();
            }
        }

        private void DpCurveGrid_OnGotFocus(object sender, RoutedEventArgs e) {
            if (sender is DataGrid grid) {
                grid.BeginEdit();
            }
        }
    }
}
