using System.Xml.Serialization;

namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Pump curve point edited as text: Flow, PressureDrop and RevolutionsPerMinute read and
    /// write Qv, dP and Rpm (invariant culture, a decimal comma read as a dot); empty or
    /// unparsable text stores the -999 marker, which reads back as empty text.
    /// </summary>
    public class QvDpPointsPumpExtension : QvDpPointsPump
    {
        /// <summary>
        /// Creates a point with all values 0.
        /// </summary>
        public QvDpPointsPumpExtension()
        {
        }

        /// <summary>
        /// Creates a copy of the values of the given point.
        /// </summary>
        public QvDpPointsPumpExtension(QvDpPointsPump source)
        {
            Qv = source.Qv;
            dP = source.dP;
            Rpm = source.Rpm;
        }

        /// <summary>
        /// Flow as text.
        /// </summary>
        [XmlIgnore]
        public string Flow
        {
            get { return NumberText.FromFloat(Qv); }
            set { Qv = NumberText.ToFloat(value); }
        }

        /// <summary>
        /// Pressure as text.
        /// </summary>
        [XmlIgnore]
        public string PressureDrop
        {
            get { return NumberText.FromFloat(dP); }
            set { dP = NumberText.ToFloat(value); }
        }

        /// <summary>
        /// Revolutions per minute as text.
        /// </summary>
        [XmlIgnore]
        public string RevolutionsPerMinute
        {
            get { return NumberText.FromFloat(Rpm); }
            set { Rpm = NumberText.ToFloat(value); }
        }
    }
}
