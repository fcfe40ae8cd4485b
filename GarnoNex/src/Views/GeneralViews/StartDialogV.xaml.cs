/*
 * WPF start window where the user creates a new file, opens one, or picks a recent file. Each
 * action goes through the QpdFileHandler of the StartDialogVM held in DataContext, and a return
 * value of 0 closes the window. The recent-files path closes the window first and, on a nonzero
 * status, shows a new dialog with the same view model.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for StartDialogV.xaml
    /// </summary>
    public partial class StartDialogV : Window
    {
        /// <summary>
        /// This constructor leaves DataContext unset here, so the null checks in the click handlers
        /// skip the handler calls.
        /// </summary>
        public StartDialogV()
        {
            InitializeComponent();
        }

        public StartDialogV(StartDialogVM startDialogVM)
        {
            InitializeComponent();
            DataContext = startDialogVM;
        }

        private void NewButton_Click(object sender, RoutedEventArgs e)
        {
            // A null DataContext casts to null and is caught by the check below; an object of
            // another type makes the cast throw.
            var startDialogVM = (StartDialogVM)DataContext;

            if (startDialogVM != null)
            {
                int qpdFileCreated = startDialogVM.QpdFileHandler.CreateNewQpdExecute();

                // Only 0 counts as success; any other status keeps the dialog open so the user can
                // choose again.
                if (qpdFileCreated == 0)
                {
                    Close();
                }
            }
        }

        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            var startDialogVM = (StartDialogVM)DataContext;

            if (startDialogVM != null)
            {
                int qpdFileOpened = startDialogVM.QpdFileHandler.OpenQpdCmdExecute();
                if (qpdFileOpened == 0)
                {
                    Close();
                }
            }
        }

        private void ListBoxRecentFiles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;
            if (listBox != null && listBox.SelectedItems.Count > 0)
            {
                // A closed window cannot be shown again, so a failed open below creates and shows
                // a new instance instead.
                Close();

                var startDialogVM = (StartDialogVM)DataContext;
                if (startDialogVM != null)
                {
                    var recentFileVM = listBox.SelectedItems[0] as RecentFileVM;

                    if (recentFileVM != null)
                    {
                        // The selected entry's SortName is passed as the file to open.
                        int openStatus = startDialogVM.QpdFileHandler.OpenQpdCmdExecute(recentFileVM.SortName);
                        // Show the start dialog again
                        if(openStatus != 0)
                        {
                            var startdialogv = new StartDialogV(startDialogVM);
                            startdialogv.ShowDialog();
                        }
                    }
                }
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starts a process for the link's absolute URI, and marking the event handled ends its
            // handling here.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The title is the name and version separated by a space, with " (Domain)" appended
            // for domain users.
            Title = App.Name + " " + App.MagiCreateVersion;
            if (App.IsDomainUser)
            {
                Title += " (Domain)";
            }
        }
    }
}
