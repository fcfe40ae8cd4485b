namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Sound power levels per octave band, 63 Hz to 8000 Hz, of a Koct or sound row. Values are
    /// held as the text entered; -999 marks a value not entered and is held as empty text.
    /// </summary>
    public abstract class OctaveBandLevels
    {
        /// <summary>
        /// Creates the bands without values.
        /// </summary>
        protected OctaveBandLevels()
            : this(-999, -999, -999, -999, -999, -999, -999, -999)
        {
        }

        /// <summary>
        /// Creates the bands from their levels.
        /// </summary>
        protected OctaveBandLevels(long lw63, long lw125, long lw250, long lw500, long lw1000, long lw2000, long lw4000, long lw8000)
        {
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
        /// True when all eight bands equal those of the other row as numbers.
        /// </summary>
        protected bool BandsEqual(OctaveBandLevels other)
        {
            return Lw63AsLong == other.Lw63AsLong
                && Lw125AsLong == other.Lw125AsLong
                && Lw250AsLong == other.Lw250AsLong
                && Lw500AsLong == other.Lw500AsLong
                && Lw1000AsLong == other.Lw1000AsLong
                && Lw2000AsLong == other.Lw2000AsLong
                && Lw4000AsLong == other.Lw4000AsLong
                && Lw8000AsLong == other.Lw8000AsLong;
        }

        /// <summary>
        /// Hash over the eight bands.
        /// </summary>
        protected int BandsHash()
        {
            return ValueHash.Of(Lw63AsLong, Lw125AsLong, Lw250AsLong, Lw500AsLong, Lw1000AsLong, Lw2000AsLong, Lw4000AsLong, Lw8000AsLong);
        }
    }
}
