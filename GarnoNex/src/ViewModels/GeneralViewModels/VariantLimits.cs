using System;
using GarnoNex.Utils;
using MCDatabaseController.Models;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// Writes the limits that variants keep in a record attribute (the flow and pressure drop
    /// limits of a device's water circuits or a valve's working area, a valve's pressure range) as
    /// the limits views type them.
    /// </summary>
    internal static class VariantLimits
    {
        /// <summary>
        /// Stores a typed limit in the variant's record of the attribute (created when the variant
        /// has none yet) and checks the change: a number as it is, an empty text as -999 (no
        /// limit). Any other text, or a variant without the attribute, stores nothing: false.
        /// </summary>
        public static bool Store<T>(Variant variant, string attributeName, string text, Action<T, float> store, CheckChanges checkChanges)
            where T : class, new()
        {
            float? limit = string.IsNullOrWhiteSpace(text) ? -999 : MCCommonUtils.ParseNumber(text);
            if (!limit.HasValue || !variant.TryGetAttribute(attributeName, out ProductAttribute attribute))
            {
                return false;
            }

            T record = attribute.GetValue<object>() as T;
            if (record == null)
            {
                record = new T();
                attribute.SetValue<object>(record);
            }
            store(record, limit.Value);
            if (!checkChanges.IsDisableChangeChecking)
            {
                checkChanges.CheckAttributeChanges();
            }
            return true;
        }
    }
}
