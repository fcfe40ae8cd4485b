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
            unchecked
            {
                int hash = Fnc;
                hash = hash * 31 + d1;
                hash = hash * 31 + d2;
                hash = hash * 31 + dpmin.GetHashCode();
                hash = hash * 31 + dpmax.GetHashCode();
                hash = hash * 31 + qvmin.GetHashCode();
                hash = hash * 31 + qvmax.GetHashCode();
                return hash;
            }
        }
    }
}
