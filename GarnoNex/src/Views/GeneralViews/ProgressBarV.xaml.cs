using GarnoNex.ViewModels.GeneralViewModels;
using System.Windows;

namespace GarnoNex.Views.GeneralViews
{
    /// <summary>
    /// Interaction logic for ProgressBarV.xaml
    /// </summary>
    public partial class ProgressBarV : Window
    {
        /// <summary>
        /// Shows the title and progress of the given view model. The caller attaches its own
        /// cancel action to CancelButton and closes the window when the work ends.
        /// </summary>
        public ProgressBarV(ProgressBarVM progressBarVM)
        {
            InitializeComponent();
            DataContext = progressBarVM;
        }
    }
}
