namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// A value as the database engine keeps it; the library hands values on as the attributes'
    /// own types, so callers only name this type.
    /// </summary>
    public class QbaseValue
    {
    }
}
