using System.Collections.Generic;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a radiator valve or radiator connection set. Its pressure drop curve per
    /// adjustment is kept in the aDpCurves attribute and edited as
    /// <see cref="ADpCurvesPipingList"/>; a pressure-independent valve has vendor parameters too.
    /// </summary>
    public class RadiatorValveVariant : Variant
    {
        /// <summary>
        /// The pressure drop curve points.
        /// </summary>
        public List<ADpCurvesPiping> ADpCurvesPipingList { get; set; } = new List<ADpCurvesPiping>();

        /// <summary>
        /// The nominal diameter; -999 when none is known.
        /// </summary>
        public double GetDiameter()
        {
            return PipeDiameter();
        }

        /// <summary>
        /// Gives a valve without vendor parameters its cartridge's interpolation flag (1 allowed,
        /// 0 not) and adjustment overflow (a fraction).
        /// </summary>
        public void InitializeCartridgeSettingsForVendorParams(float interpolation, float overflow)
        {
            if (TryGetAttribute(VendorParamsName, out ProductAttribute attribute))
            {
                VendorParams.Initialize(attribute, interpolation, overflow);
            }
        }

        /// <summary>
        /// Sets the cartridge's interpolation flag and adjustment overflow in the vendor
        /// parameters.
        /// </summary>
        public void UpdateCartridgeSettingsForVendorParams(float interpolation, float overflow)
        {
            if (TryGetAttribute(VendorParamsName, out ProductAttribute attribute))
            {
                VendorParams.Update(attribute, interpolation, overflow);
            }
        }

        /// <summary>
        /// Removes the vendor parameters (a valve that isn't pressure independent has none).
        /// </summary>
        public void RemoveVendorParams()
        {
            ClearAttributeSafe(VendorParamsName);
        }

        public override void VariantUpdateAfterRead()
        {
            base.VariantUpdateAfterRead();
            ADpCurvesPipingList = GetAttributeItems<ADpCurvesPiping>(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves }));
        }

        public override void VariantUpdateBeforeSave()
        {
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves }), ADpCurvesPipingList?.Count > 0 ? ADpCurvesPipingList : null);
            base.VariantUpdateBeforeSave();
        }

        private static string VendorParamsName
        {
            get { return CommonUtils.GetName(new { QbaseInternalAttributeID.qpdVendorParams }); }
        }
    }
}
