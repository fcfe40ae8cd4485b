namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flow and pressure-drop point of a device's heating water side.
    /// </summary>
    public class HnDpCurve : DpCurvePoint
    {
    }
}
