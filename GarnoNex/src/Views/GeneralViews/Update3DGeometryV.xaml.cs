/*
 * Dialog window bound to an Update3DGeometryVM supplied by the caller. On load the view model
 * reads the attachments, the first entry of each "from" and "to" list is preselected, and OK
 * starts disabled. Files dropped on the target list reach the view model only if every one has the
 * ".qmd" extension. Pressing OK hands the window itself to the view model's OK handler.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Interop;
using GarnoNex.Utils;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for Update3DGeometryV.xaml
    /// </summary>
    public partial class Update3DGeometryV : Window
    {
        public Update3DGeometryV(Update3DGeometryVM update3DGeometryVm)
        {
            this.InitializeComponent();

            DataContext = update3DGeometryVm;

            // Button captions come from localized strings, not from the XAML.
            CancelButton.Content = App.LocalStr("Message_Cancel");
            OkButton.Content = App.LocalStr("Message_OK");
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = (Update3DGeometryVM)this.DataContext;

            vm.ReadQmodelAttachments();
            // OK is disabled after loading and is not re-enabled anywhere in this class.
            this.OkButton.IsEnabled = false;
            // A null or empty list leaves the selection as an empty string rather than null.
            if (vm.QmodelAttachmentsFrom != null && vm.QmodelAttachmentsFrom.Count > 0)
            {
                vm.SelectedQmodelIdFrom = vm.QmodelAttachmentsFrom[0];
            }
            else
            {
                vm.SelectedQmodelIdFrom = string.Empty;
            }

            if (vm.QmodelAttachmentsTo != null && vm.QmodelAttachmentsTo.Count > 0)
            {
                vm.SelectedQmodelIdTo = vm.QmodelAttachmentsTo[0];
            }
            else
            {
                vm.SelectedQmodelIdTo = string.Empty;
            }
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left-button press that reaches the window drags the whole window.
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Update3DGeometryVM vm = (Update3DGeometryVM)this.DataContext;

            vm.OKPressedCmdExecute(this);
        }

        private void ListBoxTo_Drop(object sender, DragEventArgs e)
        {
            Update3DGeometryVM vm = (Update3DGeometryVM)this.DataContext;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files != null)
                {
                    foreach (var file in files)
                    {
                        // The comparison is case-sensitive, so "a.QMD" is rejected. One bad file
                        // shows the error dialog and discards the whole drop, so none of the files
                        // are added.
                        if (System.IO.Path.GetExtension(file) != ".qmd")
                        {
                            ConfirmRemoveDialogV confirmRemoveDialogV = new ConfirmRemoveDialogV(ConfirmQuestion.CANT_OPEN_FILE, true);
                            confirmRemoveDialogV.ShowDialog();
                            return;
                        }
                    }

                    // All dropped files are passed to the view model in a single call.
                    vm.Add3DGeometryFromFileCmdExecute(files);
                }
            }
        }
    }
}
