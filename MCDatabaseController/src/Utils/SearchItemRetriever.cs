using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using TorviLix;

namespace MCDatabaseController.Utils
{
    /// <summary>
    /// Turns a variant's or product's technical data into a product search item, from which the
    /// calculation library makes its calculators and diagrams. The values of the element's
    /// attributes (each item of a list value) are read by their kind: pressure and
    /// sound rows are ventilation curves (by fan speed or adjustment position), piping and water
    /// curves heating or cooling curves, throw lengths throw-length curves, and a radiator's
    /// thermal outputs and water volume factors its radiator data.
    /// </summary>
    public class SearchItemRetriever
    {
        #region Fields

        private const float notEntered = -999f;

        #endregion

        #region Methods

        /// <summary>
        /// Makes the search item of the variant from its rows and its product's. With isKeepSearch true a search
        /// passed in is kept (otherwise a new one is made, describing products in English); with
        /// isWithSound true the sound rows go in as sound points. False when the rows give no
        /// curves.
        /// </summary>
        public bool GetSearchItem(Variant variant, ref CProductSearch productSearch, ref CProductSearchItem searchItem, bool isKeepSearch, bool isWithSound)
        {
            productSearch = isKeepSearch && productSearch != null ? productSearch : NewSearch();
            searchItem = new CProductSearchItem();
            int curvePoints = 0;
            IEnumerable<ProductAttribute> attributes = variant.Attributes.Values;
            if (variant.Parent != null)
            {
                attributes = attributes.Concat(variant.Parent.Attributes.Values);
            }
            foreach (object row in Rows(attributes))
            {
                curvePoints += AddCurvePoint(searchItem, row, isWithSound) ? 1 : 0;
            }
            CConnectionSize connectionSize = GetConnectionSize(variant);
            if (connectionSize != null)
            {
                searchItem.setConnectionSize(connectionSize);
            }
            return curvePoints > 0;
        }

        /// <summary>
        /// Makes the search item of a radiator product: its thermal output per height and, with
        /// isWithVolume true, the factors of its water volume (volumeParams[1..4]). False when the
        /// product gives no thermal output. A search passed in is kept.
        /// </summary>
        public bool GetSearchItem(Product product, ref CProductSearch productSearch, ref CProductSearchItem searchItem, bool isWithVolume)
        {
            productSearch = productSearch ?? NewSearch();
            searchItem = new CProductSearchItem();
            int outputs = 0;
            foreach (Rectangles height in Rows(product.Attributes.Values).OfType<Rectangles>().Where(r => r.FiiNAsFloat > 0))
            {
                searchItem.addThermalOutput(height.HeightAsLong, height.FiiNAsFloat, height.NValueAsFloat);
                outputs++;
            }
            if (isWithVolume && product.TryGetAttribute("volumeParams", out ProductAttribute volume)
                && volume.GetValue<List<float>>() is List<float> factors && factors.Count > 4)
            {
                searchItem.setVolumeFactors(factors[1], factors[2], factors[3], factors[4]);
            }
            return outputs > 0;
        }

        private static CProductSearch NewSearch()
        {
            var productSearch = new CProductSearch();
            productSearch.setDescriptionLng("English");
            productSearch.setPc(default(partClassId));
            return productSearch;
        }

        /// <summary>
        /// The rows of the attributes' values: each item of a list value, and each single value.
        /// </summary>
        private static IEnumerable<object> Rows(IEnumerable<ProductAttribute> attributes)
        {
            return attributes.Select(attribute => attribute.Value)
                .SelectMany(value => value is IEnumerable list && !(value is string) ? list.Cast<object>() : new[] { value })
                .Where(row => row != null);
        }

        /// <summary>
        /// Adds the row as a curve point of its process (and a sound point when it has all eight
        /// octave bands); false for rows that aren't curve points or lack values.
        /// </summary>
        private static bool AddCurvePoint(CProductSearchItem searchItem, object row, bool isWithSound)
        {
            switch (row)
            {
                case QvDpLwPointsGeneral point when point.QvAsFloat != notEntered && point.DpAsFloat != notEntered:
                    searchItem.addCurvePoint(processId.PI_VENTILATION, point.FanSpeedAsFloat == notEntered ? 0 : point.FanSpeedAsFloat, point.QvAsFloat, point.DpAsFloat);
                    float[] bands = { point.Lw63AsLong, point.Lw125AsLong, point.Lw250AsLong, point.Lw500AsLong, point.Lw1000AsLong, point.Lw2000AsLong, point.Lw4000AsLong, point.Lw8000AsLong };
                    if (isWithSound && bands.All(band => band != notEntered))
                    {
                        searchItem.addSoundPoint(processId.PI_VENTILATION, point.QvAsFloat, point.DpAsFloat, bands);
                    }
                    return true;
                case CQvDpPoints point:
                    searchItem.addCurvePoint(processId.PI_VENTILATION, 0, point.Qv, point.Dp);
                    return true;
                case ADpCurves point:
                    searchItem.addCurvePoint(processId.PI_VENTILATION, point.a, point.Qv, point.Dp);
                    return true;
                case CQvDpPointsPump point:
                    searchItem.addCurvePoint(processId.PI_VENTILATION, point.Rpm, point.Qv, point.dP);
                    return true;
                case ADpCurvesPiping point:
                    searchItem.addCurvePoint(processId.PI_HEATING, point.AAsFloat, point.QvAsFloat, point.DpAsFloat);
                    return true;
                case CnDpCurve point:
                    searchItem.addCurvePoint(processId.PI_COOLING, 0, point.Qv, point.Dp);
                    return true;
                case DpCurvePoint point:
                    searchItem.addCurvePoint(processId.PI_HEATING, 0, point.Qv, point.Dp);
                    return true;
                case QvL02Points point:
                    searchItem.addCurvePoint(processId.PI_THROWLENGTH, 0, point.Qv, point.L02);
                    return true;
                case KQvL02Points point:
                    searchItem.addCurvePoint(processId.PI_THROWLENGTH, 0, point.Qv, point.L02);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The air connection from the variant's dimensions: a diameter D, or a width W and height
        /// H (mm); null when it has neither.
        /// </summary>
        private static CConnectionSize GetConnectionSize(Variant variant)
        {
            short Dimension(string name)
            {
                string value = variant.Dimensions.FirstOrDefault(dimension => dimension.Name == name)?.Value;
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double size) && size > 0 && size < short.MaxValue ? (short)size : (short)0;
            }

            var connectionSize = new CConnectionSize();
            if (Dimension("D") > 0)
            {
                connectionSize.setCircular(Dimension("D"));
                return connectionSize;
            }
            if (Dimension("W") > 0 && Dimension("H") > 0)
            {
                connectionSize.setRectangular(Dimension("W"), Dimension("H"));
                return connectionSize;
            }
            return null;
        }

        #endregion
    }
}
