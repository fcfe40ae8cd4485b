namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Sound attenuation per octave band, 63 Hz to 8000 Hz (dB).
    /// </summary>
    public class CdLw
    {
        /// <summary>Attenuation at 63 Hz.</summary>
        public float dLw63;

        /// <summary>Attenuation at 125 Hz.</summary>
        public float dLw125;

        /// <summary>Attenuation at 250 Hz.</summary>
        public float dLw250;

        /// <summary>Attenuation at 500 Hz.</summary>
        public float dLw500;

        /// <summary>Attenuation at 1000 Hz.</summary>
        public float dLw1000;

        /// <summary>Attenuation at 2000 Hz.</summary>
        public float dLw2000;

        /// <summary>Attenuation at 4000 Hz.</summary>
        public float dLw4000;

        /// <summary>Attenuation at 8000 Hz.</summary>
        public float dLw8000;

        /// <summary>
        /// Field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CdLw other
                && dLw63 == other.dLw63
                && dLw125 == other.dLw125
                && dLw250 == other.dLw250
                && dLw500 == other.dLw500
                && dLw1000 == other.dLw1000
                && dLw2000 == other.dLw2000
                && dLw4000 == other.dLw4000
                && dLw8000 == other.dLw8000;
        }

        /// <summary>
        /// Hash over the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(dLw63, dLw125, dLw250, dLw500, dLw1000, dLw2000, dLw4000, dLw8000);
        }
    }
}
