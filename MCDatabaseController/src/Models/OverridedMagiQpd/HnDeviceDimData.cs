namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Sizing data of a heating water device: the sizing function code, the nominal diameter and
    /// the flow and pressure drop limits.
    /// </summary>
    public class HnDeviceDimData
    {
        /// <summary>
        /// Sizing function code.
        /// </summary>
        public int Func;

        /// <summary>
        /// Nominal diameter.
        /// </summary>
        public short DN;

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
            return obj is HnDeviceDimData other
                && Func == other.Func
                && DN == other.DN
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
            return ValueHash.Of(Func, DN, qvmin, qvmax, dpmin, dpmax);
        }
    }
}
