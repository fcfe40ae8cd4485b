using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;
using System.Windows.Input;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for PromptPasswordV.xaml
    /// </summary>
    public partial class PromptPasswordV : Window
    {
        /// <summary>
        /// Asks for the password of the database named in the view model. OK hands the typed
        /// password to the view model and gives true; Cancel gives false and leaves it unchanged.
        /// </summary>
        public PromptPasswordV(PromptPasswordVM promptPasswordVM)
        {
            InitializeComponent();
            DataContext = promptPasswordVM;
            PasswordBox.Focus();
        }

        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // A PasswordBox cannot be bound, so the password is copied to the view model here.
            ((PromptPasswordVM)DataContext).UserPassword = PasswordBox.Password;
            DialogResult = true;
            Close();
        }
    }
}
