namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a cable tray or conduit fitting.
    /// </summary>
    public class CableTrayAndConduitFittingsVariant : Variant
    {
    }
}
