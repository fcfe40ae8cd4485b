namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a fire seal.
    /// </summary>
    public class FireSealVariant : Variant
    {
    }
}
