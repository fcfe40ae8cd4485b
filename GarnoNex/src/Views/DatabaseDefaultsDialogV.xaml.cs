/*
 * Code-behind for a draggable dialog that edits database defaults held in a
 * DatabaseDefaultsDialogVM. The constructor binds the view model and copies its LocalDatabase
 * value (inverted) and its IsAutoUpdate value onto two checkboxes, and the click handlers write
 * the checkbox states back. OK pushes any changed manufacturer fields out to the products, then
 * closes with DialogResult true.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Input;

namespace GarnoNex.Views
{
    public partial class DatabaseDefaultsDialogV : Window
    {
        public DatabaseDefaultsDialogV(DatabaseDefaultsDialogVM fileHeader)
        {
            InitializeComponent();
            DataContext = fileHeader;
            var dataContext = (DatabaseDefaultsDialogVM)DataContext;
            // The checkbox shows the inverse of LocalDatabase, so LocalDatabase false means the
            // templates box starts checked.
            UseTemplatesCheckBox.IsChecked = !dataContext.LocalDatabase;
            AutoUpdateCheckBox.IsChecked = dataContext.IsAutoUpdate;
            CancelButton.Content = App.LocalStr("Message_Cancel");
            OkButton.Content = App.LocalStr("Message_OK");
            CFUButton.Content = App.LocalStr("Updater_CheckForUpdates");
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var databaseHeaderVM = (DatabaseDefaultsDialogVM)DataContext;

            // Each comparison against its Original value makes products get rewritten only when
            // that field differs; editing a field and restoring the same text triggers no update.
            if (!databaseHeaderVM.Manufacturer.Equals(databaseHeaderVM.OriginalManufacturer))
            {
                databaseHeaderVM.UpdateManufacturerDataToProducts();
            }

            if (!databaseHeaderVM.ManufacturerABBR.Equals(databaseHeaderVM.OriginalManufacturerABBR))
            {
                databaseHeaderVM.UpdateManufacturerABBRDataToProducts();
            }

            // A true DialogResult lets a ShowDialog caller tell OK apart from cancelling.
            DialogResult = true;
            Close();
        }

        private void UseTemplates_Click(object sender, RoutedEventArgs e)
        {
            var temp = (DatabaseDefaultsDialogVM)DataContext;
            // IsChecked is a nullable bool, so comparing it to true treats unchecked and
            // indeterminate alike and sets LocalDatabase to true.
            temp.LocalDatabase = !(UseTemplatesCheckBox.IsChecked == true);
        }

        private void AutoUpdateCheckBox_Click(object sender, RoutedEventArgs e)
        {
            var temp = (DatabaseDefaultsDialogVM)DataContext;
            temp.IsAutoUpdate = AutoUpdateCheckBox.IsChecked == true;
        }

        private void CFUButton_Click(object sender, RoutedEventArgs e)
        {
            // Uses the UI language currently selected on the shared MainVM instance.
            Updater.CheckForUpdates(MainVM.Instance.SelectedUILanguage, false);
        }
    }
}
