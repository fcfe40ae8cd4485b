using System.Linq;

namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Helpers for the value comparisons of the data classes.
    /// </summary>
    internal static class ValueHash
    {
        /// <summary>
        /// Hash combined from the given values (null counts as 0).
        /// </summary>
        internal static int Of(params object[] values)
        {
            unchecked
            {
                int hash = 17;
                foreach (object value in values)
                {
                    hash = hash * 31 + (value?.GetHashCode() ?? 0);
                }
                return hash;
            }
        }

        /// <summary>
        /// True when both arrays are null or hold the same bytes.
        /// </summary>
        internal static bool SameBytes(byte[] first, byte[] second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            return first.SequenceEqual(second);
        }

        /// <summary>
        /// Hash of the bytes of an array, 0 for null.
        /// </summary>
        internal static int OfBytes(byte[] bytes)
        {
            return bytes == null ? 0 : Of(bytes.Cast<object>().ToArray());
        }
    }
}
