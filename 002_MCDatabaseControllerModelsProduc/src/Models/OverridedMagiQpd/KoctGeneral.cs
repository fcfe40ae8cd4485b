namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Octave correction row (Koct) for one adjustment value A: sound power levels per octave
    /// band, 63 Hz to 8000 Hz. Values are held as the text entered; -999 marks a value not
    /// entered and is held as empty text.
    /// </summary>
    public class KoctGeneral
    {
        /// <summary>
        /// Creates a row without values.
        /// </summary>
        public KoctGeneral()
        {
            A = string.Empty;
            Lw63 = string.Empty;
            Lw125 = string.Empty;
            Lw250 = string.Empty;
            Lw500 = string.Empty;
            Lw1000 = string.Empty;
            Lw2000 = string.Empty;
            Lw4000 = string.Empty;
            Lw8000 = string.Empty;
        }

        /// <summary>
        /// Creates a row from the adjustment value and the eight band levels.
        /// </summary>
        public KoctGeneral(float a, long lw63, long lw125, long lw250, long lw500, long lw1000, long lw2000, long lw4000, long lw8000)
        {
            A = NumberText.FromFloat(a);
            Lw63 = NumberText.FromLong(lw63);
            Lw125 = NumberText.FromLong(lw125);
            Lw250 = NumberText.FromLong(lw250);
            Lw500 = NumberText.FromLong(lw500);
            Lw1000 = NumberText.FromLong(lw1000);
            Lw2000 = NumberText.FromLong(lw2000);
            Lw4000 = NumberText.FromLong(lw4000);
            Lw8000 = NumberText.FromLong(lw8000);
        }

        /// <summary>
        /// Adjustment value as text.
        /// </summary>
        public string A { get; set; }

        /// <summary>
        /// Sound power level at 63 Hz as text.
        /// </summary>
        public string Lw63 { get; set; }

        /// <summary>
        /// Sound power level at 125 Hz as text.
        /// </summary>
        public string Lw125 { get; set; }

        /// <summary>
        /// Sound power level at 250 Hz as text.
        /// </summary>
        public string Lw250 { get; set; }

        /// <summary>
        /// Sound power level at 500 Hz as text.
        /// </summary>
        public string Lw500 { get; set; }

        /// <summary>
        /// Sound power level at 1000 Hz as text.
        /// </summary>
        public string Lw1000 { get; set; }

        /// <summary>
        /// Sound power level at 2000 Hz as text.
        /// </summary>
        public string Lw2000 { get; set; }

        /// <summary>
        /// Sound power level at 4000 Hz as text.
        /// </summary>
        public string Lw4000 { get; set; }

        /// <summary>
        /// Sound power level at 8000 Hz as text.
        /// </summary>
        public string Lw8000 { get; set; }

        /// <summary>
        /// Adjustment value; -999 when not entered.
        /// </summary>
        public float AAsFloat
        {
            get { return NumberText.ToFloat(A); }
        }

        /// <summary>
        /// Sound power level at 63 Hz; -999 when not entered.
        /// </summary>
        public long Lw63AsLong
        {
            get { return NumberText.ToLong(Lw63); }
        }

        /// <summary>
        /// Sound power level at 125 Hz; -999 when not entered.
        /// </summary>
        public long Lw125AsLong
        {
            get { return NumberText.ToLong(Lw125); }
        }

        /// <summary>
        /// Sound power level at 250 Hz; -999 when not entered.
        /// </summary>
        public long Lw250AsLong
        {
            get { return NumberText.ToLong(Lw250); }
        }

        /// <summary>
        /// Sound power level at 500 Hz; -999 when not entered.
        /// </summary>
        public long Lw500AsLong
        {
            get { return NumberText.ToLong(Lw500); }
        }

        /// <summary>
        /// Sound power level at 1000 Hz; -999 when not entered.
        /// </summary>
        public long Lw1000AsLong
        {
            get { return NumberText.ToLong(Lw1000); }
        }

        /// <summary>
        /// Sound power level at 2000 Hz; -999 when not entered.
        /// </summary>
        public long Lw2000AsLong
        {
            get { return NumberText.ToLong(Lw2000); }
        }

        /// <summary>
        /// Sound power level at 4000 Hz; -999 when not entered.
        /// </summary>
        public long Lw4000AsLong
        {
            get { return NumberText.ToLong(Lw4000); }
        }

        /// <summary>
        /// Sound power level at 8000 Hz; -999 when not entered.
        /// </summary>
        public long Lw8000AsLong
        {
            get { return NumberText.ToLong(Lw8000); }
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
            return obj is KoctGeneral other
                && AAsFloat == other.AAsFloat
                && Lw63AsLong == other.Lw63AsLong
                && Lw125AsLong == other.Lw125AsLong
                && Lw250AsLong == other.Lw250AsLong
                && Lw500AsLong == other.Lw500AsLong
                && Lw1000AsLong == other.Lw1000AsLong
                && Lw2000AsLong == other.Lw2000AsLong
                && Lw4000AsLong == other.Lw4000AsLong
                && Lw8000AsLong == other.Lw8000AsLong;
        }

        /// <summary>
        /// Hash over the values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(AAsFloat, Lw63AsLong, Lw125AsLong, Lw250AsLong, Lw500AsLong, Lw1000AsLong, Lw2000AsLong, Lw4000AsLong, Lw8000AsLong);
        }
    }
}
