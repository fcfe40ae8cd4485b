using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of an air-side device. Its pressure, sound, Koct and throw-length data are kept as
    /// arrays in attributes and edited as lists: the lists are read from the attributes after a
    /// read and written back before a save. Pressure drops follow the power law
    /// dp = k * (qv * 3.6)^n * 100000 (qv in l/s).
    /// </summary>
    public class GeneralVentilationVariant : Variant
    {
        #region Constants

        /// <summary>
        /// The value of a k that can't be worked out.
        /// </summary>
        private const double NoValue = -999d;

        /// <summary>
        /// The pressure-drop exponent when the variant has none.
        /// </summary>
        private const double DefaultExponent = 2d;

        #endregion

        #region Lists

        /// <summary>
        /// Pressure drop curves per damper position (attribute aDpCurves).
        /// </summary>
        public List<ADpCurves> ADpCurvesList { get; set; } = new List<ADpCurves>();

        /// <summary>
        /// Flow and pressure drop points of a device without adjustment (attribute QvDpPoints).
        /// </summary>
        public List<QvDpPointsExtension> QvDpPointsList { get; set; } = new List<QvDpPointsExtension>();

        /// <summary>
        /// Sound generation points (attribute QvDpLwPoints).
        /// </summary>
        public List<QvDpLwPointsGeneral> QvDpLwPointsList { get; set; } = new List<QvDpLwPointsGeneral>();

        /// <summary>
        /// Sound attenuation per adjustment position (attribute AdLw).
        /// </summary>
        public List<QvDpLwPointsGeneral> AdLwList { get; set; } = new List<QvDpLwPointsGeneral>();

        /// <summary>
        /// Sound attenuation of a device without adjustment (attribute McrSoundPointsSupply).
        /// </summary>
        public List<QvDpLwPointsGeneral> DLwList { get; set; } = new List<QvDpLwPointsGeneral>();

        /// <summary>
        /// Koct corrections (attribute McrKoctSupply).
        /// </summary>
        public List<KoctGeneral> KoctSupplyList { get; set; } = new List<KoctGeneral>();

        /// <summary>
        /// Throw-length points (attribute QvL02Points).
        /// </summary>
        public List<QvL02Points> QvL02PointsList { get; set; } = new List<QvL02Points>();

        /// <summary>
        /// Throw-length points per adjustment position (attribute kQvL02Points).
        /// </summary>
        public List<KQvL02Points> KQvL02PointsList { get; set; } = new List<KQvL02Points>();

        #endregion

        #region Attributes

        /// <summary>
        /// The pressure drop curves attribute.
        /// </summary>
        public ProductAttribute aDpCurves
        {
            get { return AttributeOrNull(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves })); }
        }

        /// <summary>
        /// The sound generation points attribute.
        /// </summary>
        public ProductAttribute QvDpLwPoints
        {
            get { return AttributeOrNull(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPoints })); }
        }

        /// <summary>
        /// The attribute of the pressure curve points that the sound points are worked out from.
        /// </summary>
        public ProductAttribute QvDpCurveAX
        {
            get { return AttributeOrNull(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpCurveAX })); }
        }

        /// <summary>
        /// The pressure curve attribute of a device without adjustment.
        /// </summary>
        public ProductAttribute DpCurve
        {
            get { return AttributeOrNull(CommonUtils.GetName(new { QbaseInternalAttributeID.DpCurve })); }
        }

        /// <summary>
        /// True for a device with an adjustment (damper position); its pressure data are
        /// <see cref="ADpCurvesList"/>.
        /// </summary>
        public bool IsAdjustable
        {
            get { return GetAttributeValue<bool>(CommonUtils.GetName(new { QbaseInternalAttributeID.IsAdjustable })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.IsAdjustable }), value); }
        }

        /// <summary>
        /// True when the device is sized by flow (else by velocity).
        /// </summary>
        public bool IsUsingFlow
        {
            get { return GetAttributeValue<bool>(CommonUtils.GetName(new { QbaseInternalAttributeID.IsUsingFlow })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.IsUsingFlow }), value); }
        }

        /// <summary>
        /// True for a damper that keeps its flow constant.
        /// </summary>
        public bool IsConstantQvDamper
        {
            get { return GetAttributeValue<bool>(CommonUtils.GetName(new { QbaseInternalAttributeID.IsConstantQvDamper })); }
            set { SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.IsConstantQvDamper }), value); }
        }

        /// <summary>
        /// True for a round damper: a cylinder size (mode 4), or a diameter among the qmodel
        /// parameters.
        /// </summary>
        public bool IsRoundFlowDamper
        {
            get { return Parent?.IsSizingMode4() == true || (!IsRectFlowDamper && Dimensions.Any(d => d.Name == "D")); }
        }

        /// <summary>
        /// True for a rectangular damper: a rectangle size (modes 3 and 5), or a width and a height
        /// among the qmodel parameters.
        /// </summary>
        public bool IsRectFlowDamper
        {
            get
            {
                return Parent?.IsSizingMode5() == true || Parent?.IsSizingMode3() == true
                    || (Dimensions.Any(d => d.Name == "B") && Dimensions.Any(d => d.Name == "H"));
            }
        }

        /// <summary>
        /// The ids of the cooling supply connections (341 to 349) of the qmodel.
        /// </summary>
        public List<short> CoolingSupplyConnectionIds
        {
            get { return ConnectionIds(341, 349); }
        }

        /// <summary>
        /// The ids of the heating supply connections (331 to 339) of the qmodel.
        /// </summary>
        public List<short> HeatingSupplyConnectionIds
        {
            get { return ConnectionIds(331, 339); }
        }

        #endregion

        #region Update hooks

        /// <summary>
        /// Reads the dimensions and the lists from their attributes.
        /// </summary>
        public override void VariantUpdateAfterRead()
        {
            base.VariantUpdateAfterRead();
            ADpCurvesArrayToList(aDpCurves);
            QvDpPointsArrayToList();
            QvDpLwPointsList = QvDpLwPointsArrayToList(QvDpLwPoints);
            AdLwList = GetAttributeItems<QvDpLwPointsGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.AdLw }));
            DLwList = GetAttributeItems<QvDpLwPointsGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrSoundPointsSupply }));
            KoctSupplyList = GetAttributeItems<KoctGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctSupply }));
            QvL02PointsList = GetAttributeItems<QvL02Points>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvL02Points }));
            KQvL02PointsList = GetAttributeItems<KQvL02Points>(CommonUtils.GetName(new { QbaseInternalAttributeID.kQvL02Points }));
        }

        /// <summary>
        /// Writes the lists back into their attributes (an empty list removes the value), and the
        /// dimensions into the qmodel parameters.
        /// </summary>
        public override void VariantUpdateBeforeSave()
        {
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves }), ADpCurvesList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPoints }), QvDpPointsList);
            QvDpLwPointsListToArray();
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.AdLw }), AdLwList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.McrSoundPointsSupply }), DLwList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctSupply }), KoctSupplyList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvL02Points }), QvL02PointsList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.kQvL02Points }), KQvL02PointsList);
            base.VariantUpdateBeforeSave();
        }

        #endregion

        #region Arrays and lists

        /// <summary>
        /// Makes <see cref="ADpCurvesList"/> the curves held in the attribute.
        /// </summary>
        public List<ADpCurves> ADpCurvesArrayToList(ProductAttribute attribute)
        {
            ADpCurvesList = ItemsOf<ADpCurves>(attribute);
            return ADpCurvesList;
        }

        /// <summary>
        /// Makes <see cref="QvDpPointsList"/> the points held in the QvDpPoints attribute.
        /// </summary>
        public void QvDpPointsArrayToList()
        {
            QvDpPointsList = GetAttributeItems<QvDpPoints>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPoints }))
                .Select(point => point as QvDpPointsExtension ?? new QvDpPointsExtension(point))
                .ToList();
        }

        /// <summary>
        /// The sound points held in the attribute.
        /// </summary>
        public List<QvDpLwPointsGeneral> QvDpLwPointsArrayToList(ProductAttribute attribute)
        {
            return ItemsOf<QvDpLwPointsGeneral>(attribute);
        }

        /// <summary>
        /// Writes <see cref="QvDpLwPointsList"/> into the QvDpLwPoints attribute.
        /// </summary>
        public void QvDpLwPointsListToArray()
        {
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPoints }), QvDpLwPointsList);
        }

        #endregion

        #region Pressure calculation

        /// <summary>
        /// The pressure-drop exponent n (attribute qpdAirDpExponent); 2 when none is set.
        /// </summary>
        public double DefineExponent()
        {
            float exponent = GetAttributeValue<float>(CommonUtils.GetName(new { QbaseInternalAttributeID.qpdAirDpExponent }));
            return exponent > 0 ? exponent : DefaultExponent;
        }

        /// <summary>
        /// The k of a device without adjustment: the mean of dp / 100000 / (qv * 3.6)^n over its
        /// flow and pressure points; -999 without a usable point.
        /// </summary>
        public double CalculateKValue()
        {
            double n = DefineExponent();
            List<double> ks = QvDpPointsList
                .Where(point => point.Qv > 0 && point.Dp > 0)
                .Select(point => point.Dp / 100000d / Math.Pow(point.Qv * 3.6, n))
                .ToList();
            return ks.Count == 0 ? NoValue : ks.Average();
        }

        /// <summary>
        /// The k at the damper position a for the flow qv: the pressure drop read from the curve of
        /// that position (linear between its points, the end segments carried on), divided by
        /// 100000 and (qv * 3.6)^n; -999 when the position has no curve or the flow no pressure.
        /// </summary>
        public double CalculateKValue(float qv, float a)
        {
            List<ADpCurves> curve = ADpCurvesList.Where(point => point.a == a && point.Qv > 0).OrderBy(point => point.Qv).ToList();
            if (curve.Count == 0 || qv <= 0)
            {
                return NoValue;
            }
            double dp = curve[0].Dp;
            if (curve.Count > 1)
            {
                int upper = curve.FindIndex(point => point.Qv >= qv);
                upper = upper <= 0 ? 1 : upper;
                ADpCurves low = curve[upper - 1];
                ADpCurves high = curve[upper];
                dp = low.Dp + (high.Dp - low.Dp) * (qv - low.Qv) / (high.Qv - low.Qv);
            }
            return dp > 0 ? dp / 100000d / Math.Pow(qv * 3.6, DefineExponent()) : NoValue;
        }

        /// <summary>
        /// True when the pressure drop rises with the damper position: the curves, given in
        /// position order, have ascending k at each position.
        /// </summary>
        public bool IsPressureCurvesAscending(List<ADpCurves> curvesByPosition)
        {
            double n = DefineExponent();
            List<double> ks = curvesByPosition
                .Where(point => point.Qv > 0 && point.Dp > 0)
                .GroupBy(point => point.a)
                .Select(position => position.Average(point => point.Dp / Math.Pow(point.Qv * 3.6, n)))
                .ToList();
            for (int i = 1; i < ks.Count; i++)
            {
                if (ks[i] < ks[i - 1])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The sound points of an adjustable device with their pressure drops worked out from the
        /// pressure curves at each point's position (held in its fan speed): the curves of
        /// qvDpCurveAX when given, else <see cref="ADpCurvesList"/>. The points are the current
        /// list, or those of the attribute when the list is empty.
        /// </summary>
        public List<QvDpLwPointsGeneral> UpdateQvDpLwPointsAdj(ProductAttribute qvDpLwPoints, ProductAttribute qvDpCurveAX)
        {
            List<QvDpLwPointsGeneral> points = QvDpLwPointsList.Count > 0 ? QvDpLwPointsList : QvDpLwPointsArrayToList(qvDpLwPoints);
            List<ADpCurves> curves = ADpCurvesList;
            if (qvDpCurveAX?.Value != null)
            {
                ADpCurvesList = ItemsOf<ADpCurves>(qvDpCurveAX);
            }
            foreach (QvDpLwPointsGeneral point in points)
            {
                double k = CalculateKValue(point.QvAsFloat, point.FanSpeedAsFloat);
                if (k != NoValue)
                {
                    point.DpAsFloat = (float)Math.Round(k * Math.Pow(point.QvAsFloat * 3.6, DefineExponent()) * 100000d, 8);
                }
            }
            ADpCurvesList = curves;
            return points;
        }

        /// <summary>
        /// The sound points of a device without adjustment with their pressure drops worked out
        /// from its k (from the flow and pressure points of qvDpCurveAX when given, else
        /// <see cref="QvDpPointsList"/>). The points are the current list, or those of the
        /// attribute when the list is empty.
        /// </summary>
        public List<QvDpLwPointsGeneral> UpdateQvDpLwPointsNonAdj(ProductAttribute qvDpLwPoints, ProductAttribute qvDpCurveAX)
        {
            List<QvDpLwPointsGeneral> points = QvDpLwPointsList.Count > 0 ? QvDpLwPointsList : QvDpLwPointsArrayToList(qvDpLwPoints);
            List<QvDpPointsExtension> curve = QvDpPointsList;
            if (qvDpCurveAX?.Value != null)
            {
                QvDpPointsList = ItemsOf<QvDpPoints>(qvDpCurveAX).Select(point => new QvDpPointsExtension(point)).ToList();
            }
            double k = CalculateKValue();
            QvDpPointsList = curve;
            if (k != NoValue)
            {
                foreach (QvDpLwPointsGeneral point in points)
                {
                    point.DpAsFloat = (float)Math.Round(k * Math.Pow(point.QvAsFloat * 3.6, DefineExponent()) * 100000d, 8);
                }
            }
            return points;
        }

        #endregion

        #region Helpers

        private ProductAttribute AttributeOrNull(string name)
        {
            TryGetAttribute(name, out ProductAttribute attribute);
            return attribute;
        }

        private static List<T> ItemsOf<T>(ProductAttribute attribute)
        {
            return (attribute?.Value as System.Collections.IEnumerable)?.OfType<T>().ToList() ?? new List<T>();
        }

        private List<short> ConnectionIds(short first, short last)
        {
            return GetConnectionPortSizeList()
                .Select(port => port.connectionpointID)
                .Where(id => id >= first && id <= last)
                .ToList();
        }

        #endregion
    }
}
