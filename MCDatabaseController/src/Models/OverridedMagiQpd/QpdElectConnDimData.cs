namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Electrical connection data of a variant: the connection point it belongs to and voltage,
    /// power, current and power factor.
    /// </summary>
    public class QpdElectConnDimData
    {
        /// <summary>
        /// Id of the electrical connection point of the model.
        /// </summary>
        public short connId;

        /// <summary>
        /// Voltage.
        /// </summary>
        public float voltage;

        /// <summary>
        /// Power.
        /// </summary>
        public float power;

        /// <summary>
        /// Current.
        /// </summary>
        public float current;

        /// <summary>
        /// Power factor cos φ.
        /// </summary>
        public float cosPhi;

        /// <summary>
        /// Copy of this record.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is QpdElectConnDimData other
                && connId == other.connId
                && voltage == other.voltage
                && power == other.power
                && current == other.current
                && cosPhi == other.cosPhi;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(connId, voltage, power, current, cosPhi);
        }
    }
}
