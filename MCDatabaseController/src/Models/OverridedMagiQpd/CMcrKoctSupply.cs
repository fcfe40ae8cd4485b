namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Record type of the supply octave correction list (attribute KoctSupplyList); its name is the attribute's structure type.
    /// </summary>
    public class CMcrKoctSupply
    {
    }
}
