/*
 * A dialog that asks whether to size one variant or a size range. DialogResult reports the choice:
 * true means a size range.
 */
using System.Windows;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for SizingModeSelectionDialogV.xaml
    /// </summary>
    public partial class SizingModeSelectionDialogV
    {
        public SizingModeSelectionDialogV()
        {
            InitializeComponent();
            // One variant is chosen by default, so a plain OK returns false.
            OneVariant.IsChecked = true;
            // The OK caption is a localized string from App.LocalStr.
            OkButton.Content = App.LocalStr("Message_OK");
        }
        
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {

            // IsChecked is a nullable bool, so null as well as false counts as not selecting a
            // size range.
            if (SizeRange.IsChecked == true)
            {
                DialogResult = true;
            }
            else
            {
                DialogResult = false;
            }
            Close();
        }
    }
}
