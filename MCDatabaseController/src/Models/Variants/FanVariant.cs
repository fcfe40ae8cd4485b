/*
 * Holds one fan or air handling unit size, whose per-stream curves are edited as lists rather than
 * in their attribute arrays. VariantUpdateAfterRead runs the base read, then reassigns each of the
 * ten lists from its attribute. VariantUpdateBeforeSave writes the same ten lists back and only
 * then runs the base save. The lists are state shared between those two hooks: an edit reaches the
 * attributes only through VariantUpdateBeforeSave, and a read that comes between an edit and a
 * save replaces the edited lists.
 */
using System.Collections.Generic;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a fan or air handling unit. Its data per air stream (supply, extract, outdoor,
    /// exhaust) are kept as arrays in attributes and edited as lists: the lists are read after a
    /// read and written back before a save.
    /// </summary>
    public class FanVariant : Variant
    {
        #region Properties

        /// <summary>
        /// The fan's function (the variant's deviceType attribute, by name).
        /// </summary>
        public FanProduct.DeviceType DeviceType
        {
            // When Parent is null or not a FanProduct, the null-conditional and ?? pass
            // SUPPLYOUTDOOR to GetDeviceType, so no missing parent is dereferenced.
            get { return GetDeviceType((Parent as FanProduct)?.FanDeviceType ?? FanProduct.DeviceType.SUPPLYOUTDOOR); }
            // Writing goes through SetDeviceType alone; the parent's type plays no part here.
            set { SetDeviceType(value); }
        }

        /// <summary>
        /// Koct data, one list for each of the four air streams, loaded from and saved to the
        /// McrKoct attribute of the same stream.
        /// </summary>
        public List<KoctGeneral> KoctSupplyList { get; set; } = new List<KoctGeneral>();

        public List<KoctGeneral> KoctExtractList { get; set; } = new List<KoctGeneral>();

        public List<KoctGeneral> KoctOutdoorList { get; set; } = new List<KoctGeneral>();

        public List<KoctGeneral> KoctExhaustList { get; set; } = new List<KoctGeneral>();

        /// <summary>
        /// Sound points, again one list per stream, each paired with the QvDpLwPoints attribute of
        /// that stream.
        /// </summary>
        public List<QvDpLwPointsGeneral> QvDpLwPointsSupplyList { get; set; } = new List<QvDpLwPointsGeneral>();

        public List<QvDpLwPointsGeneral> QvDpLwPointsExtractList { get; set; } = new List<QvDpLwPointsGeneral>();

        public List<QvDpLwPointsGeneral> QvDpLwPointsOutdoorList { get; set; } = new List<QvDpLwPointsGeneral>();

        public List<QvDpLwPointsGeneral> QvDpLwPointsExhaustList { get; set; } = new List<QvDpLwPointsGeneral>();

        /// <summary>
        /// Flow and pressure points exist only for supply and extract; neither hook handles an
        /// outdoor or exhaust list or attribute.
        /// </summary>
        public List<QvDpPointsGeneral> QvDpPointsSupplyList { get; set; } = new List<QvDpPointsGeneral>();

        public List<QvDpPointsGeneral> QvDpPointsExtractList { get; set; } = new List<QvDpPointsGeneral>();

        #endregion

        #region Update hooks

        /// <summary>
        /// Base runs first; then every list property is reassigned from its attribute, dropping any
        /// unsaved list edits.
        /// </summary>
        public override void VariantUpdateAfterRead()
        {
            base.VariantUpdateAfterRead();
            KoctSupplyList = GetAttributeItems<KoctGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctSupply }));
            KoctExtractList = GetAttributeItems<KoctGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctExtract }));
            KoctOutdoorList = GetAttributeItems<KoctGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctOutdoor }));
            KoctExhaustList = GetAttributeItems<KoctGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctExhaust }));
            QvDpLwPointsSupplyList = GetAttributeItems<QvDpLwPointsGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPointsSupply }));
            QvDpLwPointsExtractList = GetAttributeItems<QvDpLwPointsGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPointsExtract }));
            QvDpLwPointsOutdoorList = GetAttributeItems<QvDpLwPointsGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPointsOutdoor }));
            QvDpLwPointsExhaustList = GetAttributeItems<QvDpLwPointsGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPointsExhaust }));
            QvDpPointsSupplyList = GetAttributeItems<QvDpPointsGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPointsSupply }));
            QvDpPointsExtractList = GetAttributeItems<QvDpPointsGeneral>(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPointsExtract }));
        }

        /// <summary>
        /// Lists are written first and base last, the reverse of the read hook, so the base save
        /// sees the updated attributes.
        /// </summary>
        public override void VariantUpdateBeforeSave()
        {
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctSupply }), KoctSupplyList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctExtract }), KoctExtractList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctOutdoor }), KoctOutdoorList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.McrKoctExhaust }), KoctExhaustList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPointsSupply }), QvDpLwPointsSupplyList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPointsExtract }), QvDpLwPointsExtractList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPointsOutdoor }), QvDpLwPointsOutdoorList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpLwPointsExhaust }), QvDpLwPointsExhaustList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPointsSupply }), QvDpPointsSupplyList);
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.QvDpPointsExtract }), QvDpPointsExtractList);
            base.VariantUpdateBeforeSave();
        }

        #endregion
    }
}
