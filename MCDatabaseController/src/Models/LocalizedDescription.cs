namespace MCDatabaseController.Models
{
    /// <summary>
    /// A product's or variant's description in one language.
    /// </summary>
    public class LocalizedDescription
    {
        /// <summary>
        /// The description text.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The culture name of the language, such as "en-GB".
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// The attribute id that holds the description of this language.
        /// </summary>
        public short LanguageCodeShort { get; set; }

        /// <summary>
        /// True when the variant's description is the one its product hands down.
        /// </summary>
        public bool IsAtProductLevel { get; set; }

        /// <summary>
        /// True when the description and the language are the same.
        /// </summary>
        public bool IsValueEqual(LocalizedDescription other)
        {
            return other != null && LanguageCodeShort == other.LanguageCodeShort && (Description ?? string.Empty) == (other.Description ?? string.Empty);
        }
    }
}
