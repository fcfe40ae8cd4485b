namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Octave correction row (Koct) for one adjustment value A: sound power levels per octave
    /// band, 63 Hz to 8000 Hz. Values are held as the text entered; -999 marks a value not
    /// entered and is held as empty text.
    /// </summary>
    public class KoctGeneral : OctaveBandLevels
    {
        /// <summary>
        /// Creates a row without values.
        /// </summary>
        public KoctGeneral()
        {
            A = string.Empty;
        }

        /// <summary>
        /// Creates a row from the adjustment value and the eight band levels.
        /// </summary>
        public KoctGeneral(float a, long lw63, long lw125, long lw250, long lw500, long lw1000, long lw2000, long lw4000, long lw8000)
            : base(lw63, lw125, lw250, lw500, lw1000, lw2000, lw4000, lw8000)
        {
            A = NumberText.FromFloat(a);
        }

        /// <summary>
        /// Adjustment value as text.
        /// </summary>
        public string A { get; set; }

        /// <summary>
        /// Adjustment value; -999 when not entered.
        /// </summary>
        public float AAsFloat
        {
            get { return NumberText.ToFloat(A); }
        }

        /// <summary>
        /// True when the adjustment value and all band levels equal those of the other row.
        /// </summary>
        public bool ValuesEqual(KoctGeneral other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Equal when the adjustment value and all band levels are equal as numbers.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is KoctGeneral other && AAsFloat == other.AAsFloat && BandsEqual(other);
        }

        /// <summary>
        /// Hash over the values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(AAsFloat, BandsHash());
        }
    }
}
