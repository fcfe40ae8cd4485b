namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Data of a constant pressure valve: secondary and primary pressure limits, flow and
    /// pressure drop limits, largest pressure ratio and factory setting. -999 marks a value not
    /// entered; a new record has none entered.
    /// </summary>
    public class CConstPressureValve
    {
        /// <summary>
        /// Creates a record without values.
        /// </summary>
        public CConstPressureValve()
        {
            minSecondaryPressure = -999;
            maxSecondaryPressure = -999;
            maxPrimaryPressure = -999;
            minQv = -999;
            maxQv = -999;
            minDp = -999;
            maxPressureRatio = -999;
            factoryPressure = -999;
        }

        /// <summary>
        /// Smallest secondary pressure.
        /// </summary>
        public float minSecondaryPressure;

        /// <summary>
        /// Largest secondary pressure.
        /// </summary>
        public float maxSecondaryPressure;

        /// <summary>
        /// Largest primary pressure.
        /// </summary>
        public float maxPrimaryPressure;

        /// <summary>
        /// Smallest flow.
        /// </summary>
        public float minQv;

        /// <summary>
        /// Largest flow.
        /// </summary>
        public float maxQv;

        /// <summary>
        /// Smallest pressure drop.
        /// </summary>
        public float minDp;

        /// <summary>
        /// Largest ratio of primary to secondary pressure.
        /// </summary>
        public float maxPressureRatio;

        /// <summary>
        /// Factory set pressure.
        /// </summary>
        public float factoryPressure;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CConstPressureValve other
                && minSecondaryPressure == other.minSecondaryPressure
                && maxSecondaryPressure == other.maxSecondaryPressure
                && maxPrimaryPressure == other.maxPrimaryPressure
                && minQv == other.minQv
                && maxQv == other.maxQv
                && minDp == other.minDp
                && maxPressureRatio == other.maxPressureRatio
                && factoryPressure == other.factoryPressure;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(minSecondaryPressure, maxSecondaryPressure, maxPrimaryPressure, minQv, maxQv, minDp, maxPressureRatio, factoryPressure);
        }
    }
}
