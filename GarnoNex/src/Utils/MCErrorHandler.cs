using System.Diagnostics;
using System.Windows;
using MCDatabaseController.Utils;

namespace GarnoNex.Utils
{
    /// <summary>
    /// The program's error handler for the data library: every error and debug message is written
    /// to the trace output; errors are also shown to the user unless ShowErrorMessages is off.
    /// </summary>
    public class MCErrorHandler : IErrorHandler
    {
        /// <summary>
        /// Whether errors are shown in a message box (default true). Comparisons and merges turn it
        /// off so that reading a second database shows nothing.
        /// </summary>
        public bool ShowErrorMessages { get; set; } = true;

        /// <summary>
        /// Records an error and, if ShowErrorMessages is on, shows its message.
        /// </summary>
        public void AddError(PException e)
        {
            Trace.WriteLine("Error: " + e.Message);
            if (ShowErrorMessages)
            {
                MessageBox.Show(e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Records an error the current action cannot go on from and, if ShowErrorMessages is on,
        /// shows its message.
        /// </summary>
        public void AddFatalError(PException e)
        {
            Trace.WriteLine("Fatal error: " + e.Message);
            if (ShowErrorMessages)
            {
                MessageBox.Show(e.Message, "Fatal error", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// Records a debug message; it is not shown.
        /// </summary>
        public void AddDebug(string message)
        {
            Trace.WriteLine("Debug: " + message);
        }
    }
}
