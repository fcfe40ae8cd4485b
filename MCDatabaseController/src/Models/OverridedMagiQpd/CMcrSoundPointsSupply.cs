namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Record type of the sound attenuation list (attribute DLwList); its name is the attribute's structure type.
    /// </summary>
    public class CMcrSoundPointsSupply
    {
    }
}
