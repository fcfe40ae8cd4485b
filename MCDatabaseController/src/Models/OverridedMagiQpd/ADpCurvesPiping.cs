using System;
using System.Globalization;
using System.Xml.Serialization;

namespace MCDatabaseController.Models.OverridedMagiQpd
{
    /// <summary>
    /// One point of a piping pressure-drop curve: adjustment value A, flow Qv (l/s) and pressure
    /// drop Dp (kPa) at a connection of the given inner diameter (mm). Kv (m³/h at 1 bar) and
    /// Zeta (for water, 1000 kg/m³) are computed from Qv and Dp; setting either of them computes
    /// the pressure drop (or for Kv, when no flow is entered, the flow) that gives it. Values are
    /// held as the text entered; -999 marks a value not entered and is held as empty text, and a
    /// value that can't be computed reads as -999.
    /// </summary>
    public class ADpCurvesPiping
    {
        private const double WaterDensity = 1000;

        /// <summary>
        /// Creates a point without values.
        /// </summary>
        public ADpCurvesPiping()
        {
            A = string.Empty;
            Qv = string.Empty;
            Dp = string.Empty;
            Diameter = NumberText.Unset;
        }

        /// <summary>
        /// Creates a point from adjustment value, flow, pressure drop and diameter.
        /// </summary>
        public ADpCurvesPiping(double a, double qv, double dp, double diameter)
        {
            A = NumberText.FromFloat((float)a);
            Qv = NumberText.FromFloat((float)qv);
            Dp = NumberText.FromFloat((float)dp);
            Diameter = diameter;
        }

        /// <summary>
        /// Adjustment value as text.
        /// </summary>
        public string A { get; set; }

        /// <summary>
        /// Flow (l/s) as text.
        /// </summary>
        public string Qv { get; set; }

        /// <summary>
        /// Pressure drop (kPa) as text.
        /// </summary>
        public string Dp { get; set; }

        /// <summary>
        /// Inner diameter of the connection (mm).
        /// </summary>
        public double Diameter { get; set; }

        /// <summary>
        /// Adjustment value; -999 when not entered.
        /// </summary>
        public float AAsFloat
        {
            get { return NumberText.ToFloat(A); }
        }

        /// <summary>
        /// Flow; -999 when not entered.
        /// </summary>
        [XmlIgnore]
        public float QvAsFloat
        {
            get { return NumberText.ToFloat(Qv); }
            set { Qv = NumberText.FromFloat(value); }
        }

        /// <summary>
        /// Pressure drop; -999 when not entered.
        /// </summary>
        [XmlIgnore]
        public float DpAsFloat
        {
            get { return NumberText.ToFloat(Dp); }
            set { Dp = NumberText.FromFloat(value); }
        }

        /// <summary>
        /// Kv = 3.6·Qv / √(Dp / 100); -999 when flow or pressure drop is not entered.
        /// </summary>
        public double KvAsDouble
        {
            get
            {
                double qv = NumberText.ToDouble(Qv);
                double dp = NumberText.ToDouble(Dp);
                if (qv == NumberText.Unset || dp == NumberText.Unset)
                {
                    return NumberText.Unset;
                }
                return 3.6 * qv / Math.Sqrt(dp / 100);
            }
        }

        /// <summary>
        /// Kv as text ("NaN" or "INF" when it can't be computed from the values). Setting it
        /// computes the pressure drop from the flow, or the flow from the pressure drop when no
        /// flow is entered; a value that isn't a positive number changes nothing.
        /// </summary>
        [XmlIgnore]
        public string Kv
        {
            get { return ComputedText(KvAsDouble); }
            set
            {
                double kv = NumberText.ToDouble(value);
                if (kv == NumberText.Unset || !(kv > 0) || double.IsInfinity(kv))
                {
                    return;
                }
                double qv = NumberText.ToDouble(Qv);
                double dp = NumberText.ToDouble(Dp);
                if (qv != NumberText.Unset)
                {
                    double ratio = 3.6 * qv / kv;
                    DpAsFloat = (float)(ratio * ratio * 100);
                }
                else if (dp != NumberText.Unset && dp >= 0)
                {
                    QvAsFloat = (float)(kv * Math.Sqrt(dp / 100) / 3.6);
                }
            }
        }

        /// <summary>
        /// Pressure loss coefficient ζ = Dp / (ρ·v²/2) with v the flow velocity in the diameter;
        /// -999 when flow, pressure drop or diameter is missing.
        /// </summary>
        public double ZetaAsDouble
        {
            get
            {
                double qv = NumberText.ToDouble(Qv);
                double dp = NumberText.ToDouble(Dp);
                double velocity = Velocity(qv);
                if (qv == NumberText.Unset || dp == NumberText.Unset || double.IsNaN(velocity))
                {
                    return NumberText.Unset;
                }
                return dp * 1000 / (WaterDensity * velocity * velocity / 2);
            }
        }

        /// <summary>
        /// Zeta as text ("NaN" or "INF" when it can't be computed from the values). Setting it
        /// computes the pressure drop from the flow and diameter; without a flow or diameter, or
        /// for a value that isn't a number, nothing changes.
        /// </summary>
        [XmlIgnore]
        public string Zeta
        {
            get { return ComputedText(ZetaAsDouble); }
            set
            {
                double zeta = NumberText.ToDouble(value);
                double qv = NumberText.ToDouble(Qv);
                double velocity = Velocity(qv);
                if (zeta == NumberText.Unset || double.IsNaN(zeta) || double.IsInfinity(zeta) || qv == NumberText.Unset || double.IsNaN(velocity))
                {
                    return;
                }
                DpAsFloat = (float)(zeta * WaterDensity * velocity * velocity / 2 / 1000);
            }
        }

        /// <summary>
        /// Equal when A, Qv, Dp and the diameter are equal as numbers.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ADpCurvesPiping other
                && AAsFloat.Equals(other.AAsFloat)
                && QvAsFloat.Equals(other.QvAsFloat)
                && DpAsFloat.Equals(other.DpAsFloat)
                && Diameter.Equals(other.Diameter);
        }

        /// <summary>
        /// Hash over the values Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return ValueHash.Of(AAsFloat, QvAsFloat, DpAsFloat, Diameter);
        }

        /// <summary>
        /// Flow velocity (m/s) of the flow (l/s) in the diameter; NaN without a positive diameter.
        /// </summary>
        private double Velocity(double qv)
        {
            if (!(Diameter > 0))
            {
                return double.NaN;
            }
            double radius = Diameter / 2000;
            return qv / 1000 / (Math.PI * radius * radius);
        }

        /// <summary>
        /// Text of a computed value: empty for -999, "NaN" or "INF" when it isn't finite.
        /// </summary>
        private static string ComputedText(double value)
        {
            if (double.IsNaN(value))
            {
                return "NaN";
            }
            if (double.IsInfinity(value))
            {
                return "INF";
            }
            return value == NumberText.Unset ? string.Empty : value.ToString("0.########", CultureInfo.InvariantCulture);
        }
    }
}
