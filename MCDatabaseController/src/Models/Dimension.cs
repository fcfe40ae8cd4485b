namespace MCDatabaseController.Models
{
    /// <summary>
    /// One named dimension of a product or variant (a qmodel parameter such as "B", "H" or "D")
    /// with its value as text. OriginalValue holds the value as last read or saved, DrawnValue
    /// the value the 3D model was last drawn with.
    /// </summary>
    public class Dimension
    {
        /// <summary>
        /// Creates a dimension with empty texts.
        /// </summary>
        public Dimension()
        {
            Name = string.Empty;
            Value = string.Empty;
            Description = string.Empty;
            OriginalValue = string.Empty;
            DrawnValue = string.Empty;
        }

        /// <summary>
        /// Parameter name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Current value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Description shown with the value.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Value as last read or saved; changes are detected against it.
        /// </summary>
        public string OriginalValue { get; set; }

        /// <summary>
        /// Value the 3D model was last drawn with.
        /// </summary>
        public string DrawnValue { get; set; }

        /// <summary>
        /// True when name, value and description equal those of the other dimension.
        /// </summary>
        public bool IsValueEqual(Dimension other)
        {
            return other != null
                && Name == other.Name
                && Value == other.Value
                && Description == other.Description;
        }
    }
}
