namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Limits of the throw length L0.2 of an air device.
    /// </summary>
    public class L02Limits
    {
        /// <summary>
        /// Smallest throw length.
        /// </summary>
        public float L02Min;

        /// <summary>
        /// Largest throw length.
        /// </summary>
        public float L02Max;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is L02Limits other && L02Min == other.L02Min && L02Max == other.L02Max;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(L02Min, L02Max);
        }
    }
}
