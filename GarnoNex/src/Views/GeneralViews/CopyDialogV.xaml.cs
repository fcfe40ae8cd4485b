/*
 * A modal dialog for choosing a copy count from 1 to 500. The count lives in a field that is
 * mirrored into the txtNum text box. The up and down buttons change it through NumberOfCopies,
 * whose setter also rewrites the text. Typed text is parsed back into the field and clamped. OK
 * and Cancel close the dialog with DialogResult true or false.
 */
using System.Windows;
using System.Windows.Input;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for CopyDialogV.xaml
    /// </summary>
    public partial class CopyDialogV
    {
        private int numberOfCopies = 1;

        public CopyDialogV(CopyDialogVM copyDialogVM)
        {
            if (copyDialogVM != null) DataContext = copyDialogVM;
            InitializeComponent();
            OkButton.Focus();
            // Matches the text to the field's starting value of 1.
            txtNum.Text = "1";
        }

        public int NumberOfCopies
        {
            get
            {
                return numberOfCopies;
            }
            set
            {
                numberOfCopies = value;
                txtNum.Text = numberOfCopies.ToString();
            }
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CmdUp_Click(object sender, RoutedEventArgs e)
        {
            // Stops at 500. Going through the property keeps the text box in step.
            if (NumberOfCopies < 500) NumberOfCopies++;
        }

        private void CmdDown_Click(object sender, RoutedEventArgs e)
        {
            if (numberOfCopies > 1) NumberOfCopies--;
        }

        private void TxtNum_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            // Skips events that arrive before txtNum is assigned.
            if (txtNum == null) return;
            // TryParse writes straight into the field. For example, "750" is clamped to 500 and
            // "-3" to 1, and the clamped value is written back to the box.
            if (int.TryParse(txtNum.Text, out numberOfCopies))
            {
                if (numberOfCopies > 500)
                {
                    numberOfCopies = 500;
                }
                else if (numberOfCopies < 1)
                {
                    numberOfCopies = 1;
                }
                txtNum.Text = numberOfCopies.ToString();
            }
            else
            {
                // For text like "abc", TryParse leaves the field at 0, so the setter resets it to
                // 1.
                NumberOfCopies = 1;
            }
        }
    }
}
