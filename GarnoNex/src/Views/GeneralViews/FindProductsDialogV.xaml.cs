/*
 * Product search dialog. Typing in the filter box pushes the text to
 * FindProductsDialogVM.FilterString, and the OK button stays enabled only while ListBox1 has a
 * selection. OK, Return in the list or a double-click all close the dialog with DialogResult true.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for FindProductsDialogV.xaml
    /// </summary>
    public partial class FindProductsDialogV : Window
    {
        private List<Product> selectedProducts = new List<Product>();
        /// <summary>
        /// Kept next to DataContext so the text-change handler can set FilterString without a cast.
        /// </summary>
        private FindProductsDialogVM findProductsDialogVm;

        public FindProductsDialogV(FindProductsDialogVM findProductsDialogVm)
        {
            InitializeComponent();
            DataContext = findProductsDialogVm;
            this.findProductsDialogVm = findProductsDialogVm;
            // Filter gets focus first so the user can type right away.
            Filter.Focus();

            OkButton.Content = App.LocalStr("Message_OK");
            CancelButton.Content = App.LocalStr("Message_Cancel");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // DialogResult can be set only on a window opened with ShowDialog; true tells the
            // caller the choice was confirmed.
            DialogResult = true;
            Close();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            findProductsDialogVm.FilterString = textBox.Text;
        }

        private void ListBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OkButton.IsEnabled = ListBox1.SelectedItems.Count > 0;
        }

        private void ListBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return confirms through the list's own key handling, whatever the state of the OK
            // button.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                DialogResult = true;
                Close();
            }
        }

        private void ListBox1_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            DialogResult = true;
            Close();
        }
    }
}
