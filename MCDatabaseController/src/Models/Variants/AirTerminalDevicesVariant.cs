namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of an air terminal device (supply, extract, outdoor or exhaust).
    /// </summary>
    public class AirTerminalDevicesVariant : GeneralVentilationVariant
    {
    }
}
