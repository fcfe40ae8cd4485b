namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Record type of the adjustable sound attenuation list (attribute AdLw); its name is the attribute's structure type.
    /// </summary>
    public class CadLw
    {
    }
}
