namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a three-way valve.
    /// </summary>
    public class ThreePortValveVariant : PipeComponentVariant
    {
    }
}
