namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a pipe or pipe fitting.
    /// </summary>
    public class PipeSeriesAndFittingsVariant : Variant
    {
    }
}
