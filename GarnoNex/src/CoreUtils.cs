using GarnoNex.Utils;

namespace GarnoNex
{
    /// <summary>
    /// Text helpers used as extension methods; in the program's root namespace, so every view
    /// model reaches them.
    /// </summary>
    public static class CoreUtils
    {
        /// <summary>
        /// The interface text for the key (App.LocalStr).
        /// </summary>
        public static string Loc(this string key)
        {
            return App.LocalStr(key);
        }

        /// <summary>
        /// The text with the other text appended on a new line; an empty text gives just the other
        /// text, and an empty other text leaves the text as it is.
        /// </summary>
        public static string JoinWithNewLine(this string text, string other)
        {
            string joined = text;
            MCCommonUtils.JoinStringsWithCR(ref joined, other);
            return joined;
        }
    }
}
