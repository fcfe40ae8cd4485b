namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a sewer component.
    /// </summary>
    public class SewerComponentVariant : Variant
    {
    }
}
