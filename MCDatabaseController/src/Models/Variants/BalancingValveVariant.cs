namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a balancing valve.
    /// </summary>
    public class BalancingValveVariant : AdjustableValveVariant
    {
    }
}
