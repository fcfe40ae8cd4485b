namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a mixing valve.
    /// </summary>
    public class MixingValveVariant : PipeComponentVariant
    {
    }
}
