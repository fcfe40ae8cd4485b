namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// The object types of the members of a database class.
    /// </summary>
    public static class QbaseObjectType
    {
        public const short Product = 1;
        public const short Variant = 2;
        public const short Group = 3;
        public const short Attachment = 4;
    }
}
