namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Size entry of one connection port of a variant's model.
    /// </summary>
    public class CConnectionPortSizes
    {
        /// <summary>
        /// Id of the connection point (duct connections are 200 to 299).
        /// </summary>
        public short connectionpointID;
    }
}
