/*
 * A modal dialog for choosing between 0 and 100 empty rows, held as a short and mirrored into
 * txtNum. The up and down buttons change the count through NumberOfEmptyRows, whose setter
 * rewrites the text. Typed text is parsed back into the field and clamped. OK and Cancel close the
 * dialog with DialogResult true or false.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ExportDialogV.xaml
    /// </summary>
    public partial class ExportDialogV
    {
        private short numberOfEmptyRows;

        public short NumberOfEmptyRows
        {
            get { return numberOfEmptyRows; }
            set
            {
                numberOfEmptyRows = value;
                txtNum.Text = numberOfEmptyRows.ToString();
            }
        }

        /// <summary>
        /// The constructor does not write txtNum, so the box shows whatever the XAML sets until the
        /// count first changes.
        /// </summary>
        public ExportDialogV(ExportDialogVM exportDialogVM)
        {
            DataContext = exportDialogVM;
            InitializeComponent();
            OkButton.Focus();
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
            // Stops at the 100 ceiling, and the setter updates the text.
            if (NumberOfEmptyRows < 100) NumberOfEmptyRows++;
        }

        private void CmdDown_Click(object sender, RoutedEventArgs e)
        {
            if (numberOfEmptyRows > 0) NumberOfEmptyRows--;
        }

        private void TxtNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtNum == null) return;
            // Parses as a short. "250" is clamped to 100 and "-4" to 0, then written back. Text
            // outside the short range fails the parse and goes to the else branch.
            if (short.TryParse(txtNum.Text, out numberOfEmptyRows))
            {
                if (numberOfEmptyRows > 100)
                {
                    numberOfEmptyRows = 100;
                }
                else if (numberOfEmptyRows < 0)
                {
                    numberOfEmptyRows = 0;
                }
                txtNum.Text = numberOfEmptyRows.ToString();
            }
            else
            {
                // TryParse has left the field at 0 here, and the setter makes the box show "0".
                NumberOfEmptyRows = 0;
            }
        }
    }
}
