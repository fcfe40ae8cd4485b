namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flow and pressure-drop point of a device's water side, as DpCurve, HnDpCurve, WnDpCurve
    /// and CnDpCurve hold it. -999 marks a value not entered; a new point has neither entered.
    /// </summary>
    public abstract class DpCurvePoint
    {
        /// <summary>
        /// Creates a point without values.
        /// </summary>
        protected DpCurvePoint()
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
        /// Equal when the other point is of the same kind and flow and pressure drop are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is DpCurvePoint other && other.GetType() == GetType() && Qv == other.Qv && Dp == other.Dp;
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
