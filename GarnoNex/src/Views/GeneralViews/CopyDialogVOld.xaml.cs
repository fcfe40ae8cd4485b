/*
 * Asks the user for a number of copies and closes with DialogResult true for OK or false for
 * Cancel. The count lives in numberOfCopies and is mirrored in txtNum, and the arrow buttons and
 * typed text keep it within 1 to 100.
 */
using System.Windows;

using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
    // Utility dialog that has 2 buttons for returning a result: "OK" and "Cancel".
    public partial class CopyDialogVOld : Window
    {
        private int numberOfCopies = 1;


        public CopyDialogVOld(CopyDialogVM copyDialogVM)
        {

            if (copyDialogVM != null)
            {
                DataContext = copyDialogVM;
            }
            InitializeComponent();
            OkButton.Focus();
            // Setting the text raises TextChanged, which parses it back into the field.
            txtNum.Text = "1";
        }

        public int NumberOfCopies
        {
            get { return numberOfCopies; }
            set
            {
                numberOfCopies = value;
                // Writing the text re-enters TxtNum_TextChanged, and a value already in range ends
                // that loop after one pass.
                txtNum.Text = numberOfCopies.ToString();
            }
        }


        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void CmdUp_Click(object sender, RoutedEventArgs e)
        {
            // Stops at 100, matching the text handler's upper clamp.
            if (NumberOfCopies < 100) NumberOfCopies += 1;

        }

        private void CmdDown_Click(object sender, RoutedEventArgs e)
        {
            if (numberOfCopies > 1) NumberOfCopies -= 1;

        }

        private void TxtNum_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Returns early while txtNum is still unassigned.
            if (txtNum == null) return;
            // Parses straight into the field, bypassing the setter; only values outside 1 to 100
            // go back through it.
            if (!int.TryParse(txtNum.Text, out numberOfCopies) || numberOfCopies < 1)
            {
                // Typing "abc" fails parsing and leaves 0 in the field, so it resets to 1, while
                // "150" becomes 100 on the next branch.
                NumberOfCopies = 1;

            }
            else if (numberOfCopies > 100) NumberOfCopies = 100;

        }

    }
}
