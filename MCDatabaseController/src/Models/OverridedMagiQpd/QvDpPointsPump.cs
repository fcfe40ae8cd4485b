namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Pump curve point; equal when flow, pressure and revolutions are equal.
    /// </summary>
    public class QvDpPointsPump : CQvDpPointsPump
    {
        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is QvDpPointsPump other && Qv == other.Qv && dP == other.dP && Rpm == other.Rpm;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(Qv, dP, Rpm);
        }
    }
}
