namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a duct or duct fitting.
    /// </summary>
    public class DuctSeriesAndFittingsVariant : Variant
    {
    }
}
