/*
 * Code-behind for a WPF control: Enter in the technical-data fields moves focus to the next
 * element, and a text box raising the routed event gets all its text selected.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews {
    /// <summary>
    /// Логика взаимодействия для PowerSupplyV.xaml
    /// </summary>
    public partial class PowerSupplyV : UserControl {
        public PowerSupplyV() {
            InitializeComponent();
        }

        private void TechnicalData_PreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                if ((e.OriginalSource as UIElement) is { } ele) {
                    ele.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                // Marked handled even when the source is no UIElement, so Enter never reaches the
                // focused control itself.
                e.Handled = true;
            }
        }

        private void SelectAll(object sender, RoutedEventArgs e) {
            if ((e.OriginalSource as TextBox) is { } txt) {
                txt.SelectAll();
                e.Handled = true;
            }
        }
    }
}
