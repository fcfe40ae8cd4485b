using System.Xml.Serialization;

namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// Flow and pressure-drop point edited as text: AirFlow and PressureDrop read and write Qv
    /// and Dp (invariant culture, a decimal comma read as a dot); empty or unparsable text stores
    /// the -999 marker, which reads back as empty text.
    /// </summary>
    public class QvDpPointsExtension : QvDpPoints
    {
        /// <summary>
        /// Creates a point with flow and pressure drop 0.
        /// </summary>
        public QvDpPointsExtension()
        {
        }

        /// <summary>
        /// Creates a copy of the flow and pressure drop of the given point.
        /// </summary>
        public QvDpPointsExtension(QvDpPoints source)
        {
            Qv = source.Qv;
            Dp = source.Dp;
        }

        /// <summary>
        /// Flow as text.
        /// </summary>
        [XmlIgnore]
        public string AirFlow
        {
            get { return NumberText.FromFloat(Qv); }
            set { Qv = NumberText.ToFloat(value); }
        }

        /// <summary>
        /// Pressure drop as text.
        /// </summary>
        [XmlIgnore]
        public string PressureDrop
        {
            get { return NumberText.FromFloat(Dp); }
            set { Dp = NumberText.ToFloat(value); }
        }
    }
}
