using System.Collections.Generic;
using System.Linq;

namespace MCDatabaseController.Models.Variants
{
    /// <summary>
    /// The vendor parameters of a pressure-independent valve's cartridge (attribute
    /// qpdVendorParams, four numbers): the two coefficients of the fitted pressure curve, the
    /// adjustment overflow (a fraction) and 1 when interpolating between adjustments is allowed.
    /// </summary>
    internal static class VendorParams
    {
        private const int Count = 4;
        private const int OverflowIndex = 2;
        private const int InterpolationIndex = 3;

        /// <summary>
        /// Sets the interpolation flag and the overflow, keeping the coefficients.
        /// </summary>
        public static void Update(ProductAttribute attribute, float interpolation, float overflow)
        {
            List<float> values = (attribute.GetValue<List<float>>() ?? new List<float>()).ToList();
            while (values.Count < Count)
            {
                values.Add(0f);
            }
            values[OverflowIndex] = overflow;
            values[InterpolationIndex] = interpolation;
            attribute.SetValue(values);
        }

        /// <summary>
        /// Sets the interpolation flag and the overflow of a valve that has no vendor parameters
        /// yet.
        /// </summary>
        public static void Initialize(ProductAttribute attribute, float interpolation, float overflow)
        {
            if ((attribute.GetValue<List<float>>()?.Count ?? 0) < Count)
            {
                Update(attribute, interpolation, overflow);
            }
        }
    }
}
