namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Pressure range of a valve. -999 marks a bound not entered; a new range has neither entered.
    /// </summary>
    public class PressureRange
    {
        /// <summary>
        /// Creates a range without bounds.
        /// </summary>
        public PressureRange()
        {
            PressureMin = -999;
            PressureMax = -999;
        }

        /// <summary>
        /// Smallest pressure.
        /// </summary>
        public float PressureMin;

        /// <summary>
        /// Largest pressure.
        /// </summary>
        public float PressureMax;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is PressureRange other && PressureMin == other.PressureMin && PressureMax == other.PressureMax;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(PressureMin, PressureMax);
        }
    }
}
