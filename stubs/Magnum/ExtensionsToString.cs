// Stand-in for the string extensions of the outside Magnum library, which isn't served.
namespace Magnum.Extensions
{
    /// <summary>
    /// Extensions of string.
    /// </summary>
    public static class ExtensionsToString
    {
        /// <summary>
        /// True when the string is null or empty.
        /// </summary>
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
