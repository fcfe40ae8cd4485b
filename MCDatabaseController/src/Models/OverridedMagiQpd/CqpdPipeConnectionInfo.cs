namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Pipe connection of a device as the qpd file holds it: connection id, the sub item it
    /// belongs to, its function, nominal diameter and reference flow and pressure drop.
    /// </summary>
    public class CqpdPipeConnectionInfo
    {
        /// <summary>Connection point id.</summary>
        public short connId;

        /// <summary>Sub item the connection belongs to.</summary>
        public short subItemId;

        /// <summary>Function code of the connection.</summary>
        public short functionId;

        /// <summary>Nominal diameter.</summary>
        public float dn;

        /// <summary>Reference flow.</summary>
        public float qvRef;

        /// <summary>Reference pressure drop.</summary>
        public float dpRef;

        /// <summary>Reserved.</summary>
        public short reserved1;

        /// <summary>Reserved.</summary>
        public float reserved2;
    }
}
