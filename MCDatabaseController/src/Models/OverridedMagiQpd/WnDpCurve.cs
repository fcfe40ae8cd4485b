namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flow and pressure-drop point of a device's domestic water side.
    /// </summary>
    public class WnDpCurve : DpCurvePoint
    {
    }
}
