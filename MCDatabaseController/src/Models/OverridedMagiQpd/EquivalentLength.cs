namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Equivalent lengths of a pipe series between two nominal sizes.
    /// </summary>
    public class EquivalentLength
    {
        /// <summary>
        /// First nominal size.
        /// </summary>
        public short DN1;

        /// <summary>
        /// Second nominal size.
        /// </summary>
        public short DN2;

        /// <summary>
        /// Equivalent length for the first size.
        /// </summary>
        public float Leqv1;

        /// <summary>
        /// Equivalent length for the second size.
        /// </summary>
        public float Leqv2;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is EquivalentLength other
                && DN1 == other.DN1
                && DN2 == other.DN2
                && Leqv1 == other.Leqv1
                && Leqv2 == other.Leqv2;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(DN1, DN2, Leqv1, Leqv2);
        }
    }
}
