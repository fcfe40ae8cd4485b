using System;
using System.Globalization;

namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Conversions between the text the editable data classes hold and their numbers. The
    /// number -999 marks a value that is not entered and is held as empty text; empty or
    /// unparsable text reads as -999. A decimal comma is read as a dot.
    /// </summary>
    internal static class NumberText
    {
        /// <summary>
        /// The number that marks a value as not entered.
        /// </summary>
        internal const double Unset = -999;

        /// <summary>
        /// Text of a number in invariant culture, empty for the -999 marker.
        /// </summary>
        internal static string FromDouble(double value)
        {
            return value == Unset ? string.Empty : value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Text of a float in invariant culture (shortest round-trip form), empty for -999.
        /// </summary>
        internal static string FromFloat(float value)
        {
            return value == Unset ? string.Empty : value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Text of a whole number, empty for -999.
        /// </summary>
        internal static string FromLong(long value)
        {
            return value == Unset ? string.Empty : value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Number held by the text; -999 when the text is empty or not a number.
        /// </summary>
        internal static double ToDouble(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return Unset;
            }
            double value;
            return double.TryParse(text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : Unset;
        }

        /// <summary>
        /// Float held by the text; -999 when the text is empty or not a number.
        /// </summary>
        internal static float ToFloat(string text)
        {
            return (float)ToDouble(text);
        }

        /// <summary>
        /// Whole number held by the text, rounded to the nearest; -999 when the text is empty or
        /// not a number.
        /// </summary>
        internal static long ToLong(string text)
        {
            double value = ToDouble(text);
            return double.IsNaN(value) || double.IsInfinity(value) ? -999L : (long)Math.Round(value);
        }
    }
}
