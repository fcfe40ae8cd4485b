namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// What the element factories share: the kinds of attribute value.
    /// </summary>
    public static class BaseElementFactory
    {
        /// <summary>
        /// The kinds of attribute value, as the attribute editors tell them apart.
        /// </summary>
        public enum AttributeType
        {
            Byte,
            String,
            LongList,
            DoubleList,
            StringList,
            Structure,
            StructureArray
        }
    }
}
