/*
 * Dialog window for a sizing mode conversion. It localizes its OK and Cancel labels, can bind a
 * SizingModeConversionVM, can be dragged with the left mouse button, and reports true through
 * DialogResult when OK is clicked.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// SizingModeConversionDialogV.xaml 的交互逻辑
    /// </summary>
    public partial class SizingModeConversionDialogV : Window
    {

        public SizingModeConversionDialogV()
        {
            InitializeComponent();
            CancelButton.Content = App.LocalStr("Message_Cancel");
            OkButton.Content = App.LocalStr("Message_OK");
        }
        public SizingModeConversionDialogV(SizingModeConversionVM sizingModeConversionVM)
        {
            InitializeComponent();
            // Without this overload, DataContext stays unset and the window's bindings have no
            // view model.
            DataContext = sizingModeConversionVM;
            CancelButton.Content = App.LocalStr("Message_Cancel");
            OkButton.Content = App.LocalStr("Message_OK");
        }
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left mouse button to be down, which this left-button-down
            // handler guarantees.
            DragMove();
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult makes ShowDialog return true to the caller; it throws if the
            // window was opened with Show rather than ShowDialog.
            DialogResult = true;
            Close();
        }
    }
}
