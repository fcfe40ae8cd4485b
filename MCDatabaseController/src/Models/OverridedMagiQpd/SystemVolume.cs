namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Water volume of a device's system behind one supply connection point.
    /// </summary>
    public class SystemVolume
    {
        /// <summary>
        /// Id of the supply connection point.
        /// </summary>
        public short ConnectPointSupplyID;

        /// <summary>
        /// Water volume.
        /// </summary>
        public float Volume;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is SystemVolume other && ConnectPointSupplyID == other.ConnectPointSupplyID && Volume == other.Volume;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(ConnectPointSupplyID, Volume);
        }
    }
}
