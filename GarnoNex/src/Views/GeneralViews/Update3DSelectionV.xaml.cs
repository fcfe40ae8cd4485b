/*
 * Dialog window bound to a caller-supplied Update3DSelectionVM, with localized captions for the
 * cancel, OK and copy-to-clipboard buttons. A left-button press drags the window, and OK closes it
 * with a true dialog result.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Windows;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for Update3DSelectionV.xaml
    /// </summary>
    public partial class Update3DSelectionV : Window
    {
        public Update3DSelectionV(Update3DSelectionVM update3DSelectionVm)
        {
            InitializeComponent();

            DataContext = update3DSelectionVm;

            CancelButton.Content = App.LocalStr("Message_Cancel");
            OkButton.Content = App.LocalStr("Message_OK");
            CopyToClipBoardButton.Content = App.LocalStr("Message_CopyToClipBoard");

        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult only works when the window was opened with ShowDialog, which
            // then returns true; otherwise it throws.
            DialogResult = true;
            Close();
        }
    }
}
