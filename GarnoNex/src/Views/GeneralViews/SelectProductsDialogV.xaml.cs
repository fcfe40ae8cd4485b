/*
 * Modal dialog for filtering and multi-selecting products. Text typed in the filter box is passed
 * to the view model's FilterString. The OK button is enabled only while at least one item is
 * selected. The select-all check box follows whether every item is selected, and checking it
 * selects the whole list. OK sets DialogResult to true and Cancel sets it to false.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;

namespace GarnoNex.Views.GeneralViews
{
    public partial class SelectProductsDialogV : Window
    {
        private SelectProductsDialogVM selectProductsDialogVm;
        public SelectProductsDialogV(SelectProductsDialogVM selectProductsDialogVm)
        {
            InitializeComponent();
            DataContext = selectProductsDialogVm;
            this.selectProductsDialogVm = selectProductsDialogVm;
            this.Filter.Focus();
            this.OkButton.Content = App.LocalStr("Message_OK");
            this.CancelButton.Content = App.LocalStr("Message_Cancel");
            // Ctrl+A in the list is routed to the select-all check box rather than handled by the
            // list itself. The selection then follows from the check box becoming checked.
            this.ListBox1.InputBindings.Add(new KeyBinding(ApplicationCommands.SelectAll,new KeyGesture(Key.A,ModifierKeys.Control)));
            this.ListBox1.CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll,(_sender, _e) =>
            {
                this.SelectAllCheckBox.IsChecked = true;
            }));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void WindowMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            this.DialogResult = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            this.DialogResult = false;
            this.Close();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {      
            TextBox textBox = (TextBox) sender;
            this.selectProductsDialogVm.FilterString = textBox.Text;
        }

        private void ListBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With an empty list both counts are 0, so the check box is checked while OK stays
            // disabled.
            this.OkButton.IsEnabled = this.ListBox1.SelectedItems.Count > 0 ? true : false;
            //if everything is selected - check checkbox
            if (this.ListBox1.SelectedItems.Count == this.ListBox1.Items.Count)
            {
                this.SelectAllCheckBox.IsChecked = true;
            }
            else
            {
                // Unchecking does not clear the selection, because the check box handler only acts
                // when it is checked.
                this.SelectAllCheckBox.IsChecked = false;
            }
        }

        private void SelectAllCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox) sender;
            if (checkBox.IsChecked.HasValue && checkBox.IsChecked.Value)
            {
                this.ListBox1.SelectAll();
            }
        }
    }
}
