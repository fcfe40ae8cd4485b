namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flow and pressure-drop point of a device's cooling water side.
    /// </summary>
    public class CnDpCurve : DpCurvePoint
    {
    }
}
