namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Air device sizing data stored in a variant attribute; equal when every field is equal.
    /// </summary>
    public class AirDeviceDimData : CAirDeviceDimData
    {
        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is AirDeviceDimData other
                && Fnc == other.Fnc
                && d1 == other.d1
                && d2 == other.d2
                && dpmin == other.dpmin
                && dpmax == other.dpmax
                && qvmin == other.qvmin
                && qvmax == other.qvmax;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(Fnc, d1, d2, dpmin, dpmax, qvmin, qvmax);
        }
    }
}
