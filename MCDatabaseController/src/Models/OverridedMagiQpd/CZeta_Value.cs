namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// One stored pressure loss coefficient of a pipe series: the coefficient's code (fixed-width
    /// ASCII bytes, e.g. "W90" or "TA"), the nominal size it belongs to and its value.
    /// </summary>
    public class CZeta_Value
    {
        /// <summary>
        /// Coefficient code as ASCII bytes, padded.
        /// </summary>
        public byte[] Code;

        /// <summary>
        /// Nominal size (DN).
        /// </summary>
        public short Size;

        /// <summary>
        /// Coefficient value.
        /// </summary>
        public float Zeta_value;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CZeta_Value other
                && ValueHash.SameBytes(Code, other.Code)
                && Size == other.Size
                && Zeta_value == other.Zeta_value;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(ValueHash.OfBytes(Code), Size, Zeta_value);
        }
    }
}
