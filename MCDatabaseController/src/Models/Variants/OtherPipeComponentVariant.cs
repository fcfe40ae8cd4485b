namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of another pipe component (accumulator, air separator, expansion vessel, filter ...).
    /// </summary>
    public class OtherPipeComponentVariant : PipeComponentVariant
    {
    }
}
