using System.Windows;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for AddPasswordV.xaml
    /// </summary>
    public partial class AddPasswordV : Window
    {
        public AddPasswordV()
        {
            InitializeComponent();
            PasswordBox.Focus();
        }

        /// <summary>
        /// The password typed for the database; set when the dialog closes with OK.
        /// </summary>
        public string NewPassword { get; private set; }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            NewPassword = PasswordBox.Password;
            DialogResult = true;
            Close();
        }
    }
}
