namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a venturi valve.
    /// </summary>
    public class VenturiValveVariant : Variant
    {
    }
}
