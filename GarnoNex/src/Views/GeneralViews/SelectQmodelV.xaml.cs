/*
 * Modal picker for a Qmodel attachment, bound to a SelectQmodelVM. On load, the window asks the
 * view model to read its attachments and preselects the first one as TemporaryProductQmodelId, or
 * an empty id when there are none. OK stays disabled until the list box has a selection. Dropped
 * files are handed to the view model only when every name ends in .qmd.
 */
#region using
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using System.CodeDom.Compiler;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
#endregion using

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for SelectQmodelV.xaml
    /// </summary>
    public partial class SelectQmodelV : Window
    {
        public SelectQmodelV(SelectQmodelVM selectQmodelVM)
        {
            InitializeComponent();
            this.DataContext = selectQmodelVM;
            CancelButton.Content = App.LocalStr("Message_Cancel");
            OkButton.Content = App.LocalStr("Message_OK");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var selectQmodelVM = (SelectQmodelVM)this.DataContext;
            selectQmodelVM.ReadQmodelAttachments();
            // OK stays disabled until ListBox1_SelectionChanged sees a selected item.
            this.OkButton.IsEnabled = false;

            if (selectQmodelVM.QmodelAttachments != null && selectQmodelVM.QmodelAttachments.Count > 0)
            {
                selectQmodelVM.TemporaryProductQmodelId = selectQmodelVM.QmodelAttachments[0];
            }
            else
            {
                selectQmodelVM.TemporaryProductQmodelId = string.Empty;
            }
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void ListBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection disables OK again.
            this.OkButton.IsEnabled = (ListBox1.SelectedItems.Count > 0);
        }

        private void ListBox1_Drop(object sender, System.Windows.DragEventArgs e)
        {
            var selectQmodelVM = (SelectQmodelVM)this.DataContext;
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                string[] droppedFileNames = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);
                if (droppedFileNames != null)
                {
                    // One non-.qmd name rejects the whole drop: an error dialog is shown and no
                    // file is added. The comparison is case-sensitive, so a name such as model.QMD
                    // is rejected too.
                    foreach (string name in droppedFileNames)
                    {
                        if (Path.GetExtension(name) != ".qmd")
                        {
                            ConfirmRemoveDialogV confirmRemoveDialog = new ConfirmRemoveDialogV(ConfirmQuestion.CANT_OPEN_FILE, true);
                            confirmRemoveDialog.ShowDialog();
                            return;
                        }
                    }
                    selectQmodelVM.Add3DGeometryFromFileCmdExecute(droppedFileNames);
                }
            }
        }
    }
}
