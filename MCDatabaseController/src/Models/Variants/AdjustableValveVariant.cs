using System.Collections.Generic;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a balancing or radiator valve. Its pressure drop curve per adjustment is kept in
    /// the aDpCurves attribute and edited as <see cref="ADpCurvesPipingList"/>; a
    /// pressure-independent valve has vendor parameters too.
    /// </summary>
    public abstract class AdjustableValveVariant : Variant
    {
        /// <summary>
        /// The pressure drop curve points.
        /// </summary>
        public List<ADpCurvesPiping> ADpCurvesPipingList { get; set; } = new List<ADpCurvesPiping>();

        /// <summary>
        /// The name of the vendor parameters attribute.
        /// </summary>
        protected static string VendorParamsName
        {
            get { return CommonUtils.GetName(new { QbaseInternalAttributeID.qpdVendorParams }); }
        }

        /// <summary>
        /// The nominal diameter; -999 when none is known.
        /// </summary>
        public double GetDiameter()
        {
            return PipeDiameter();
        }

        /// <summary>
        /// Sets the cartridge's interpolation flag (1 allowed, 0 not) and adjustment overflow (a
        /// fraction) in the vendor parameters.
        /// </summary>
        public void UpdateCartridgeSettingsForVendorParams(float interpolation, float overflow)
        {
            if (TryGetAttribute(VendorParamsName, out ProductAttribute attribute))
            {
                VendorParams.Update(attribute, interpolation, overflow);
            }
        }

        public override void VariantUpdateAfterRead()
        {
            base.VariantUpdateAfterRead();
            ADpCurvesPipingList = GetAttributeItems<ADpCurvesPiping>(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves }));
        }

        public override void VariantUpdateBeforeSave()
        {
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves }), ADpCurvesPipingList);
            base.VariantUpdateBeforeSave();
        }
    }
}
