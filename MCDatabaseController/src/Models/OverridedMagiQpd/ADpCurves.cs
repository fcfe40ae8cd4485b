namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// One point of an adjustable air device's pressure curve: damper position a, air flow Qv and
    /// pressure drop Dp. -999 marks a value not entered.
    /// </summary>
    public class ADpCurves
    {
        /// <summary>
        /// Damper position (adjustment value).
        /// </summary>
        public float a;

        /// <summary>
        /// Pressure drop.
        /// </summary>
        public float Dp;

        /// <summary>
        /// Air flow.
        /// </summary>
        public float Qv;

        /// <summary>
        /// The damper position, a.
        /// </summary>
        public float DumperPosition
        {
            get { return a; }
        }

        /// <summary>
        /// True when position, pressure drop and flow equal those of the other point.
        /// </summary>
        public bool ValuesEqual(ADpCurves other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ADpCurves other && a == other.a && Dp == other.Dp && Qv == other.Qv;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(a, Dp, Qv);
        }
    }
}
