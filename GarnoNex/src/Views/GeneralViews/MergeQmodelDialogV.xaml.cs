/*
 * Shows a MergeDialogVM in a draggable window, as the merge dialog does, and closes on a button
 * click. No DialogResult is set, so ShowDialog returns false.
 */
using System.Windows;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    ///     Interaction logic for MergeQmodelDialogV.xaml
    /// </summary>
    public partial class MergeQmodelDialogV
    {
        public MergeQmodelDialogV(MergeDialogVM mergeDialogVm)
        {
            // With a null view model, DataContext stays unset here and any inherited value
            // applies.
            if (mergeDialogVm != null) DataContext = mergeDialogVm;
            InitializeComponent();
        }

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
