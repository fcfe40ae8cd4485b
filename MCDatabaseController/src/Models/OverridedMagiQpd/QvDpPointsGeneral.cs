namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Fan curve point: fan speed, voltage, air flow and pressure. -999 marks a value not
    /// entered.
    /// </summary>
    public class QvDpPointsGeneral
    {
        /// <summary>
        /// Creates a point with all values 0.
        /// </summary>
        public QvDpPointsGeneral()
        {
        }

        /// <summary>
        /// Creates a point from fan speed, voltage, flow and pressure.
        /// </summary>
        public QvDpPointsGeneral(float fanSpeed, float voltage, float qv, float dp)
        {
            FanSpeed = fanSpeed;
            Voltage = voltage;
            Qv = qv;
            Dp = dp;
        }

        /// <summary>
        /// Fan speed.
        /// </summary>
        public float FanSpeed { get; set; }

        /// <summary>
        /// Control voltage.
        /// </summary>
        public float Voltage { get; set; }

        /// <summary>
        /// Air flow.
        /// </summary>
        public float Qv { get; set; }

        /// <summary>
        /// Pressure.
        /// </summary>
        public float Dp { get; set; }

        /// <summary>
        /// True when all four values equal those of the other point.
        /// </summary>
        public bool ValuesEqual(QvDpPointsGeneral other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is QvDpPointsGeneral other
                && FanSpeed == other.FanSpeed
                && Voltage == other.Voltage
                && Qv == other.Qv
                && Dp == other.Dp;
        }

        /// <summary>
        /// Hash over the same values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(FanSpeed, Voltage, Qv, Dp);
        }
    }
}
