namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a gas valve.
    /// </summary>
    public class GasValveVariant : Variant
    {
    }
}
