namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a fan coil unit, with heating and cooling water connections.
    /// </summary>
    public class FanCoilVariant : GeneralVentilationVariant
    {
    }
}
