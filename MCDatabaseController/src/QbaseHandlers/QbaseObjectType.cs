namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// The object types of the members of a database class. Products have the engine's product
    /// database object type, 1150; the other kinds follow it.
    /// </summary>
    public static class QbaseObjectType
    {
        public const short Product = 1150;
        public const short Variant = 1151;
        public const short Group = 1152;
        public const short Attachment = 1153;
        public const short Header = 1154;
    }
}
