using Microsoft.Win32;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Reads and writes string values below the current user's registry key (HKEY_CURRENT_USER).
    /// </summary>
    public static class CRegistry
    {
        /// <summary>
        /// Reads the named value of the key at the path into value. Returns false, and leaves value
        /// as it was, when the key or the value does not exist.
        /// </summary>
        public static bool ReadStringFromRegistry(string path, string name, ref string value)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                object stored = key?.GetValue(name);
                if (stored == null)
                {
                    return false;
                }
                value = stored.ToString();
                return true;
            }
        }

        /// <summary>
        /// Writes the named string value of the key at the path, creating the key if needed.
        /// </summary>
        public static void WriteStringToRegistry(string path, string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(path))
            {
                key.SetValue(name, value);
            }
        }
    }
}
