// Part of the stand-in for the outside MCDatabaseValidator library, which can't be had.
namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Shared helpers of the rules. -999 marks a value that is not entered; it is no value and
    /// breaks no rule.
    /// </summary>
    internal static class ValueCheck
    {
        /// <summary>
        /// The marker of a value not entered.
        /// </summary>
        internal const double Unset = -999;

        /// <summary>
        /// True when the value is entered (not the -999 marker and not NaN).
        /// </summary>
        internal static bool IsSet(double value)
        {
            return value != Unset && !double.IsNaN(value);
        }
    }
}
