namespace MCDatabaseController
{
    /// <summary>
    /// The groups of attributes that a copy can leave out.
    /// </summary>
    public enum Dataset
    {
        Attribute,
        ProductAttribute,
        VariantAttribute,
        Tec,
        Accessories1,
        Accessories2,
        Accessories3
    }
}
