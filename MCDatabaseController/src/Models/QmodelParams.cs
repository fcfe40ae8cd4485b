using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models
{
    /// <summary>
    /// The qmodel calculation parameters: the values of the 3D model's parameters, kept as text
    /// "NAME=VALUE;NAME=VALUE;" in the attribute QMODEL_CALCULATION_PARAMETERS.
    /// </summary>
    public static class QmodelParams
    {
        /// <summary>
        /// The element's qmodel calculation parameters attribute itself, or null.
        /// </summary>
        public static ProductAttribute GetQmodelParams(BaseElement element)
        {
            element.TryGetAttribute(CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS }), out ProductAttribute attribute);
            return attribute;
        }

        /// <summary>
        /// Copies the product's qmodel calculation parameters to the variant: the variant keeps
        /// its parameters and takes the product's values for those the product holds.
        /// </summary>
        public static void CopyQmodelParams(Product product, Variant variant)
        {
            ProductAttribute source = GetQmodelParams(product);
            if (source == null || variant == null)
            {
                return;
            }
            string name = CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS });
            ProductAttribute target = variant.AddAttribute((short)VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS, typeof(string), name, null);
            target.SetValue(Format(Merge(target.GetValue<string>(), source.GetValue<string>())));
        }

        /// <summary>
        /// The parameters in their order; parts without "=" are skipped.
        /// </summary>
        public static List<KeyValuePair<string, string>> Parse(string parameters)
        {
            return (parameters ?? string.Empty).Split(';')
                .Select(part => part.Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2 && pair[0].Trim().Length > 0)
                .Select(pair => new KeyValuePair<string, string>(pair[0].Trim(), pair[1].Trim()))
                .ToList();
        }

        /// <summary>
        /// The parameters as text.
        /// </summary>
        public static string Format(IEnumerable<KeyValuePair<string, string>> parameters)
        {
            return string.Concat(parameters.Select(pair => pair.Key + "=" + pair.Value + ";"));
        }

        /// <summary>
        /// The default parameters with the values given for them, followed by the given
        /// parameters that the defaults lack.
        /// </summary>
        public static List<KeyValuePair<string, string>> Merge(string defaults, string values)
        {
            List<KeyValuePair<string, string>> given = Parse(values);
            List<KeyValuePair<string, string>> merged = Parse(defaults)
                .Select(pair => given.Any(value => value.Key == pair.Key) ? given.First(value => value.Key == pair.Key) : pair)
                .ToList();
            merged.AddRange(given.Where(value => !merged.Any(pair => pair.Key == value.Key)));
            return merged;
        }
    }
}
