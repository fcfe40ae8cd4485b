namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Single flow and pressure-drop point of a device.
    /// </summary>
    public class DpCurve : DpCurvePoint
    {
    }
}
