namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of an accessory.
    /// </summary>
    public class AccessoriesVariant : Variant
    {
    }
}
