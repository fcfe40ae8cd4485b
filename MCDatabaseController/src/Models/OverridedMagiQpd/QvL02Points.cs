namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Throw length point of an air device: air flow and throw length L0.2. -999 marks a value
    /// not entered.
    /// </summary>
    public class QvL02Points
    {
        /// <summary>
        /// Air flow.
        /// </summary>
        public float Qv;

        /// <summary>
        /// Throw length at 0.2 m/s.
        /// </summary>
        public float L02;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is QvL02Points other && Qv == other.Qv && L02 == other.L02;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(Qv, L02);
        }
    }
}
