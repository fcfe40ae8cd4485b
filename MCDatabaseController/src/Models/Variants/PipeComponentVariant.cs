using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// A size of a pipe component (stop valve and the other valves and components of the
    /// piping). Its pressure drop curve per adjustment is kept in the aDpCurves attribute and
    /// edited as <see cref="ADpCurvesPipings"/>.
    /// </summary>
    public class PipeComponentVariant : Variant
    {
        /// <summary>
        /// The pressure drop curve points.
        /// </summary>
        public List<ADpCurvesPiping> ADpCurvesPipings { get; set; } = new List<ADpCurvesPiping>();

        /// <summary>
        /// The nominal diameter; -999 when none is known.
        /// </summary>
        public double GetDiameter()
        {
            return PipeDiameter();
        }

        /// <summary>
        /// Brings the hydronic device data in line with the qmodel: its DN becomes the qmodel's DN
        /// parameter, and the curve points get that diameter.
        /// </summary>
        public void UpdateConnectionPortSizesAndDN()
        {
            Dimension dn = Dimensions.FirstOrDefault(d => d.Name == "DN");
            string name = CommonUtils.GetName(new { QbaseInternalAttributeID.HnDeviceDimData });
            if (dn != null && short.TryParse(dn.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out short diameter)
                && TryGetAttribute(name, out ProductAttribute attribute))
            {
                HnDeviceDimData data = attribute.GetValue<object>() as HnDeviceDimData ?? new HnDeviceDimData();
                data.DN = diameter;
                attribute.SetValue<object>(data);
            }
            ADpCurvesPipings.ForEach(point => point.Diameter = GetDiameter());
        }

        public override void VariantUpdateAfterRead()
        {
            base.VariantUpdateAfterRead();
            ADpCurvesPipings = GetAttributeItems<ADpCurvesPiping>(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves }));
        }

        public override void VariantUpdateBeforeSave()
        {
            SetAttributeItems(CommonUtils.GetName(new { QbaseInternalAttributeID.aDpCurves }), ADpCurvesPipings);
            base.VariantUpdateBeforeSave();
        }
    }
}
