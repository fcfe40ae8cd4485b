/*
 * Code-behind for the product basics and code view: text boxes select all their text and are
 * focused on the first click, and typing in the product code box copies its text into the current
 * product's ProductCodeALL attribute.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews {
    /// <summary>
    /// Логика взаимодействия для ProductBasicAndCodeV.xaml
    /// </summary>
    public partial class ProductBasicAndCodeV : UserControl {
        public ProductBasicAndCodeV() {
            InitializeComponent();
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

        private void ProductCodeALL_KeyUp(object sender, KeyEventArgs e) {
            var mainVM = (MainVM)this.DataContext;
            if (mainVM != null) {
                if (mainVM.CurrentProductVM != null) {
                    // Text is copied on each key release only while the attribute already holds a
                    // non-null value; the sender cast assumes the handler sits on a TextBox.
                    if (mainVM.CurrentProductVM.AttributeVMs["ProductCodeALL"].GetValue<string>() != null) {
                        TextBox textBox = (TextBox)sender;
                        mainVM.CurrentProductVM.AttributeVMs["ProductCodeALL"].SetValue<string>(textBox.Text, false);
                    }
                }
            }
        }
    }
}
