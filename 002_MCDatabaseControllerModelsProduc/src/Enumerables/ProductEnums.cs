namespace MCDatabaseController.Enumerables
{
    /// <summary>
    /// The home of product enumerations that editors import with using static.
    /// </summary>
    public static class ProductEnums
    {
    }
}
