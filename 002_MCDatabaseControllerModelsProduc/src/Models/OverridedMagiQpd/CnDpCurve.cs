namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flow and pressure-drop point of a device's cooling water side. -999 marks a value not entered; a new point has neither entered.
    /// </summary>
    public class CnDpCurve
    {
        /// <summary>
        /// Creates a point without values.
        /// </summary>
        public CnDpCurve()
        {
            Qv = -999;
            Dp = -999;
        }

        /// <summary>
        /// Flow.
        /// </summary>
        public float Qv { get; set; }

        /// <summary>
        /// Pressure drop.
        /// </summary>
        public float Dp { get; set; }

        /// <summary>
        /// Equal when flow and pressure drop are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CnDpCurve other && Qv == other.Qv && Dp == other.Dp;
        }

        /// <summary>
        /// Hash over the same values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(Qv, Dp);
        }
    }
}
