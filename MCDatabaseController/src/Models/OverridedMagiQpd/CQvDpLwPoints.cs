namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Record type of the flow, pressure and sound points list (attribute QvDpPoints66); its name is the attribute's structure type.
    /// </summary>
    public class CQvDpLwPoints
    {
    }
}
