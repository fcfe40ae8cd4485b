namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Whether a fan side takes its sound data from another side: 1 when equal to the supply
    /// data, or to the extract data, 0 otherwise.
    /// </summary>
    public class CMcrUseSupExtrSData
    {
        /// <summary>
        /// Equal to the supply side's data.
        /// </summary>
        public int EqualToSupply;

        /// <summary>
        /// Equal to the extract side's data.
        /// </summary>
        public int EqualToExtract;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CMcrUseSupExtrSData other && EqualToSupply == other.EqualToSupply && EqualToExtract == other.EqualToExtract;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(EqualToSupply, EqualToExtract);
        }
    }
}
