namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A variant of an electrical or building automation product.
    /// </summary>
    public class GeneralElectricalVariant : Variant
    {
    }
}
