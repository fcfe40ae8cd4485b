/*
 * Dialog bound to a DeviceTypeSelectionVM: the button captions come from App.LocalStr, a
 * left-button press drags the window, and OK closes it with DialogResult true so the caller can
 * tell OK from cancel.
 */
using System.Windows;
using System.Windows.Input;
using GarnoNex.ViewModels.ProductViewModels;

namespace GarnoNex.Views.GeneralViews
{
    public partial class DeviceTypeSelectionDialogV
    {
        public DeviceTypeSelectionDialogV(DeviceTypeSelectionVM deviceTypeSelectionVM)
        {
            InitializeComponent();
            DataContext = deviceTypeSelectionVM;
            CancelButton.Content = App.LocalStr("Message_Cancel");
            OkButton.Content = App.LocalStr("Message_OK");
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
