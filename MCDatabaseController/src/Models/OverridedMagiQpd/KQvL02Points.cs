namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Throw length point of an adjustable air device: adjustment k (its text as up to six
    /// bytes), air flow and throw length L0.2. -999 marks a value not entered.
    /// </summary>
    public class KQvL02Points
    {
        /// <summary>
        /// Adjustment value as text bytes.
        /// </summary>
        public byte[] k;

        /// <summary>
        /// Air flow.
        /// </summary>
        public float Qv;

        /// <summary>
        /// Throw length at 0.2 m/s.
        /// </summary>
        public float L02;

        /// <summary>
        /// True when adjustment, flow and throw length equal those of the other point.
        /// </summary>
        public bool ValuesEqual(KQvL02Points other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is KQvL02Points other
                && ValueHash.SameBytes(k, other.k)
                && Qv == other.Qv
                && L02 == other.L02;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(ValueHash.OfBytes(k), Qv, L02);
        }
    }
}
