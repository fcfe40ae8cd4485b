using System.Collections.Generic;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a pump or pressurization unit. Its curves are kept in attributes and edited as
    /// lists: flow and head points (QvDpPoints), points with the speed too (QvDpPointsPump) and
    /// curve points per adjustment (aDpCurves).
    /// </summary>
    public class PumpVariant : Variant
    {
        /// <summary>
        /// Flow and head points of a freely dimensioned pump.
        /// </summary>
        public List<QvDpPointsExtension> QvDpPointsList { get; set; } = new List<QvDpPointsExtension>();

        /// <summary>
        /// Flow, head and speed points.
        /// </summary>
        public List<QvDpPointsPumpExtension> QvDpPointsPumpList { get; set; } = new List<QvDpPointsPumpExtension>();

        /// <summary>
        /// Curve points per adjustment.
        /// </summary>
        public List<ADpCurvesPiping> ADpCurvesPipingList { get; set; } = new List<ADpCurvesPiping>();

        /// <summary>
        /// The push (pressurization) data of a pressurization unit (attribute HnDevicePush).
        /// </summary>
        public HnDeviceDimData HnDevicePush
        {
            get { return GetAttributeValue<object>(CommonUtils.GetName(new { QbaseInternalAttributeID.HnDevicePush })) as HnDeviceDimData; }
        }

        public override void VariantUpdateAfterRead()
        {
            base.VariantUpdateAfterRead();
            QvDpPointsList = GetAttributeItems<QvDpPoints>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPoints }))
                .ConvertAll(point => point as QvDpPointsExtension ?? new QvDpPointsExtension(point));
            QvDpPointsPumpList = GetAttributeItems<QvDpPointsPump>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPointsPump }))
                .ConvertAll(point => point as QvDpPointsPumpExtension ?? new QvDpPointsPumpExtension(point));
            ADpCurvesPipingList = GetAttributeItems<ADpCurvesPiping>(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves }));
        }

        public override void VariantUpdateBeforeSave()
        {
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPoints }), QvDpPointsList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPointsPump }), QvDpPointsPumpList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves }), ADpCurvesPipingList);
            base.VariantUpdateBeforeSave();
        }
    }
}
