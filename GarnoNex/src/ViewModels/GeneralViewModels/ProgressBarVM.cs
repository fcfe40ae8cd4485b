/*
 * Holds the state a progress dialog binds to: a title, a current value, a maximum and whether the
 * bar is indeterminate. Every property except WindowTitle raises a change notification when set.
 */
using System.Windows;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class ProgressBarVM : BaseVM
    {
        #region Fields
        int progress;
        string title;
        bool isIndeterminate;
        int progressBarMax;
        #endregion

        #region Constructors
        public ProgressBarVM()
        {

        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public string Title
        {
            get => title;
            set
            {
                title = value;
                NotifyPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Plain auto-property that raises no change notification.
        /// </summary>
        public string WindowTitle { get; set; }

        public int Progress
        {
            get => progress;
            set
            {
                progress = value;
                NotifyPropertyChanged("Progress");
            }
        }
        /// <summary>
        /// Declared with new, so it hides a base member of the same name, and code holding the
        /// object as BaseVM reaches the base member instead.
        /// </summary>
        public new bool IsIndeterminate
        {
            get => isIndeterminate;
            set
            {
                isIndeterminate = value;
                NotifyPropertyChanged("IsIndeterminate");
            }
        }

        public int ProgressBarMax
        {
            get => progressBarMax;
            set
            {
                progressBarMax = value;
                NotifyPropertyChanged("ProgressBarMax");
            }
        }
        #endregion
    }
}
