namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Working area of a valve: flow and pressure drop limits. -999 marks a limit not entered; a
    /// new record has none entered.
    /// </summary>
    public class QvDpLimits
    {
        /// <summary>
        /// Creates a record without limits.
        /// </summary>
        public QvDpLimits()
        {
            qvmin = -999;
            qvmax = -999;
            dpmin = -999;
            dpmax = -999;
        }

        /// <summary>
        /// Smallest flow.
        /// </summary>
        public float qvmin;

        /// <summary>
        /// Largest flow.
        /// </summary>
        public float qvmax;

        /// <summary>
        /// Smallest pressure drop.
        /// </summary>
        public float dpmin;

        /// <summary>
        /// Largest pressure drop.
        /// </summary>
        public float dpmax;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is QvDpLimits other
                && qvmin == other.qvmin
                && qvmax == other.qvmax
                && dpmin == other.dpmin
                && dpmax == other.dpmax;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(qvmin, qvmax, dpmin, dpmax);
        }
    }
}
