namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flow and pressure-drop point; equal when flow and pressure drop are equal.
    /// </summary>
    public class QvDpPoints : CQvDpPoints
    {
        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is QvDpPoints other && Qv == other.Qv && Dp == other.Dp;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(Qv, Dp);
        }
    }
}
