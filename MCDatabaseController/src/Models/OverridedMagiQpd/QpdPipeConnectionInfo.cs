namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Pipe connection of a device; equal when every field is equal.
    /// </summary>
    public class QpdPipeConnectionInfo : CqpdPipeConnectionInfo
    {
        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is QpdPipeConnectionInfo other
                && connId == other.connId
                && subItemId == other.subItemId
                && functionId == other.functionId
                && dn == other.dn
                && qvRef == other.qvRef
                && dpRef == other.dpRef
                && reserved1 == other.reserved1
                && reserved2 == other.reserved2;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(connId, subItemId, functionId, dn, qvRef, dpRef, reserved1, reserved2);
        }
    }
}
