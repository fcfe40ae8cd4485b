namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Guide vanes of a duct bend: the number of vanes used up to a largest duct width.
    /// </summary>
    public class CGuidedVanes
    {
        /// <summary>
        /// Largest duct width for this number of vanes.
        /// </summary>
        public short maxWidth;

        /// <summary>
        /// Number of vanes.
        /// </summary>
        public short nVanes;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CGuidedVanes other && maxWidth == other.maxWidth && nVanes == other.nVanes;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(maxWidth, nVanes);
        }
    }
}
