// Part of the stand-in for the outside MCDatabaseValidator library, which can't be had.
namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// The attribute names the rules report their results under.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// The angle set of a fitting series.
        /// </summary>
        public const string ValidationAngleSet = "AngleSet";
    }
}
