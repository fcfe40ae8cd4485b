using System.Reflection;
using System.Windows;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Checks for a newer release of the program. This build has no update server to ask, so the
    /// check can only report that, with the installed version.
    /// </summary>
    public static class Updater
    {
        /// <summary>
        /// Tells the user that no update server is configured and which version is installed. A
        /// silent check (at start-up) has nothing to report and shows nothing. The message is in
        /// English whatever the interface language.
        /// </summary>
        public static void CheckForUpdates(string language, bool silent)
        {
            if (silent)
            {
                return;
            }

            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            MessageBox.Show("No update server is configured for this installation, so updates cannot be checked."
                + "\nInstalled version: " + version,
                "Check for updates", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
