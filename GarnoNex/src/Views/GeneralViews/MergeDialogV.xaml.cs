/*
 * A dialog that shows the given merge view model and closes from a button. Closing does not set
 * DialogResult, so a ShowDialog call returns false.
 */
using System.Windows;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for MergeDialogV.xaml
    /// </summary>
    public partial class MergeDialogV
    {
        public MergeDialogV(MergeDialogVM mergeDialogVm)
        {
            // A null view model leaves DataContext as whatever it inherits.
            if (mergeDialogVm != null) DataContext = mergeDialogVm;
            InitializeComponent();
        }

        /// <summary>
        /// Lets the user drag the window by any area that raises this handler.
        /// </summary>
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
