/*
 * Code-behind for a modal window that binds the duct fan type view model passed in, sets localised
 * button captions, and closes with a true result on OK.
 */
using System.Windows;
using System.Windows.Input;
using GarnoNex.ViewModels.ProductViewModels;

namespace GarnoNex.Views.Fan
{
    /// <summary>
    /// Interaction logic for DuctFanTypeSelectionDialogV.xaml
    /// </summary>
    public partial class DuctFanTypeSelectionDialogV : Window
    {
        public DuctFanTypeSelectionDialogV(DuctFanTypeSelectionVM deviceTypeSelectionVM)
        {
            InitializeComponent();
            this.DataContext = deviceTypeSelectionVM;
            this.CancelButton.Content = App.LocalStr("Message_Cancel");
            this.OkButton.Content = App.LocalStr("Message_OK");
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the left button anywhere on the window lets the user drag it.
            this.DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult makes ShowDialog return true, so the caller can read the choice
            // from the view model.
            this.DialogResult = true;
            this.Close();
        }
    }
}
