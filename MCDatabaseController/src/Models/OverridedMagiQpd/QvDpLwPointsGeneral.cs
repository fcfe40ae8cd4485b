using System.Xml.Serialization;

namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flow, pressure and sound row: fan speed (or adjustment), reference sound level, air flow,
    /// pressure and the sound power levels per octave band, 63 Hz to 8000 Hz. Also used for
    /// attenuation rows, which fill only the bands. Values are held as the text entered; -999
    /// marks a value not entered and is held as empty text.
    /// </summary>
    public class QvDpLwPointsGeneral : OctaveBandLevels
    {
        /// <summary>
        /// Creates a row without values.
        /// </summary>
        public QvDpLwPointsGeneral()
        {
            FanSpeed = string.Empty;
            RefLw = string.Empty;
            Qv = string.Empty;
            Dp = string.Empty;
        }

        /// <summary>
        /// Creates a row from its values.
        /// </summary>
        public QvDpLwPointsGeneral(float fanSpeed, long refLw, float qv, float dp, long lw63, long lw125, long lw250, long lw500, long lw1000, long lw2000, long lw4000, long lw8000)
            : base(lw63, lw125, lw250, lw500, lw1000, lw2000, lw4000, lw8000)
        {
            FanSpeed = NumberText.FromFloat(fanSpeed);
            RefLw = NumberText.FromLong(refLw);
            Qv = NumberText.FromFloat(qv);
            Dp = NumberText.FromFloat(dp);
        }

        /// <summary>
        /// Fan speed or adjustment value as text.
        /// </summary>
        public string FanSpeed { get; set; }

        /// <summary>
        /// Reference sound level as text.
        /// </summary>
        public string RefLw { get; set; }

        /// <summary>
        /// Air flow as text.
        /// </summary>
        public string Qv { get; set; }

        /// <summary>
        /// Pressure as text.
        /// </summary>
        public string Dp { get; set; }

        /// <summary>
        /// Fan speed; -999 when not entered.
        /// </summary>
        [XmlIgnore]
        public float FanSpeedAsFloat
        {
            get { return NumberText.ToFloat(FanSpeed); }
            set { FanSpeed = NumberText.FromFloat(value); }
        }

        /// <summary>
        /// Reference sound level; -999 when not entered.
        /// </summary>
        public long RefLwAsLong
        {
            get { return NumberText.ToLong(RefLw); }
        }

        /// <summary>
        /// Air flow; -999 when not entered.
        /// </summary>
        [XmlIgnore]
        public float QvAsFloat
        {
            get { return NumberText.ToFloat(Qv); }
            set { Qv = NumberText.FromFloat(value); }
        }

        /// <summary>
        /// Pressure; -999 when not entered.
        /// </summary>
        [XmlIgnore]
        public float DpAsFloat
        {
            get { return NumberText.ToFloat(Dp); }
            set { Dp = NumberText.FromFloat(value); }
        }

        /// <summary>
        /// True when all values equal those of the other row.
        /// </summary>
        public bool ValuesEqual(QvDpLwPointsGeneral other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Equal when all values are equal as numbers.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is QvDpLwPointsGeneral other
                && FanSpeedAsFloat == other.FanSpeedAsFloat
                && RefLwAsLong == other.RefLwAsLong
                && QvAsFloat == other.QvAsFloat
                && DpAsFloat == other.DpAsFloat
                && BandsEqual(other);
        }

        /// <summary>
        /// Hash over the values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(FanSpeedAsFloat, RefLwAsLong, QvAsFloat, DpAsFloat, BandsHash());
        }
    }
}
