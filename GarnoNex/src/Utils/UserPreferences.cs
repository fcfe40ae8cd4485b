/*
 * Keeps the main window's size, position and state between runs: the constructor reads each value
 * from the registry and Save writes them back under the same names. Sizes and positions are stored
 * as invariant-culture text, so they read back the same whatever the machine's number format, and
 * a value that cannot be read or parsed takes its default.
 */
using System.Globalization;
using System.Windows;

namespace GarnoNex.Utils
{
    /// <summary>
    /// The main window's size, place and state as the user last left them, kept in the registry
    /// under App.RegistryFolder\UserPreferences. A new instance holds the stored values, or the
    /// defaults where none are stored.
    /// </summary>
    public class UserPreferences
    {
        private static readonly string registryPath = App.RegistryFolder + @"\UserPreferences";

        public UserPreferences()
        {
            WindowHeight = ReadDouble(nameof(WindowHeight), 800);
            WindowWidth = ReadDouble(nameof(WindowWidth), 1280);
            WindowTop = ReadDouble(nameof(WindowTop), 100);
            WindowLeft = ReadDouble(nameof(WindowLeft), 100);

            string state = string.Empty;
            CRegistry.ReadStringFromRegistry(registryPath, nameof(WindowState), ref state);
            WindowState windowState;
            // Text that does not parse as a WindowState name, an empty one included, gives Normal.
            WindowState = System.Enum.TryParse(state, out windowState) ? windowState : WindowState.Normal;
        }

        public double WindowHeight { get; set; }

        public double WindowWidth { get; set; }

        public double WindowTop { get; set; }

        public double WindowLeft { get; set; }

        public WindowState WindowState { get; set; }

        /// <summary>
        /// Stores the values in the registry.
        /// </summary>
        public void Save()
        {
            WriteDouble(nameof(WindowHeight), WindowHeight);
            WriteDouble(nameof(WindowWidth), WindowWidth);
            WriteDouble(nameof(WindowTop), WindowTop);
            WriteDouble(nameof(WindowLeft), WindowLeft);
            CRegistry.WriteStringToRegistry(registryPath, nameof(WindowState), WindowState.ToString());
        }

        private static double ReadDouble(string name, double defaultValue)
        {
            string text = string.Empty;
            double value;
            // The read must succeed and the text must parse in the invariant culture; otherwise
            // the default is used, e.g. "800,5" fails because NumberStyles.Float allows no comma.
            if (CRegistry.ReadStringFromRegistry(registryPath, name, ref text)
                && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return defaultValue;
        }

        private static void WriteDouble(string name, double value)
        {
            // The "R" round-trip format lets ReadDouble get back exactly the double that was
            // written.
            CRegistry.WriteStringToRegistry(registryPath, name, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
