namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of another valve (check valve, magnetic valve, safety valve ...).
    /// </summary>
    public class OtherValveVariant : PipeComponentVariant
    {
    }
}
