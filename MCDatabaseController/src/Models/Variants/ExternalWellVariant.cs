namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of an external well.
    /// </summary>
    public class ExternalWellVariant : Variant
    {
    }
}
