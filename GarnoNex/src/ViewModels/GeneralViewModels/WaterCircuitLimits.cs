using System;
using GarnoNex.Utils;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// The limits of a device's water circuit as its limits view types them: smallest and largest
    /// flow and pressure drop, kept in an HnDeviceDimData record in the variant attribute of the
    /// circuit (HnDeviceDimData for heating, CnDeviceDimData for cooling). The typed texts stay for
    /// validation; what is stored follows VariantLimits.Store. HnDeviceDimDataVM and
    /// CnDeviceDimDataVM show them.
    /// </summary>
    internal class WaterCircuitLimits
    {
        private readonly Variant variant;
        private readonly string attributeName;
        private readonly CheckChanges checkChanges;

        private string qvMin;
        private string qvMax;
        private string dpMin;
        private string dpMax;

        public WaterCircuitLimits(Variant variant, string attributeName, CheckChanges checkChanges)
        {
            this.variant = variant;
            this.attributeName = attributeName;
            this.checkChanges = checkChanges;
        }

        /// <summary>
        /// The smallest flow.
        /// </summary>
        public string QvMin
        {
            get => qvMin ?? (qvMin = MCCommonUtils.FormatNumber(Data?.qvmin));
            set => qvMin = Store(value, (data, limit) => data.qvmin = limit);
        }

        /// <summary>
        /// The largest flow.
        /// </summary>
        public string QvMax
        {
            get => qvMax ?? (qvMax = MCCommonUtils.FormatNumber(Data?.qvmax));
            set => qvMax = Store(value, (data, limit) => data.qvmax = limit);
        }

        /// <summary>
        /// The smallest pressure drop.
        /// </summary>
        public string DpMin
        {
            get => dpMin ?? (dpMin = MCCommonUtils.FormatNumber(Data?.dpmin));
            set => dpMin = Store(value, (data, limit) => data.dpmin = limit);
        }

        /// <summary>
        /// The largest pressure drop.
        /// </summary>
        public string DpMax
        {
            get => dpMax ?? (dpMax = MCCommonUtils.FormatNumber(Data?.dpmax));
            set => dpMax = Store(value, (data, limit) => data.dpmax = limit);
        }

        /// <summary>
        /// The variant's limits record, or null when it has none.
        /// </summary>
        private HnDeviceDimData Data => variant.TryGetAttribute(attributeName, out ProductAttribute attribute) ? attribute.GetValue<object>() as HnDeviceDimData : null;

        /// <summary>
        /// Stores the typed limit; the text is kept as typed.
        /// </summary>
        private string Store(string text, Action<HnDeviceDimData, float> store)
        {
            text = text ?? string.Empty;
            VariantLimits.Store(variant, attributeName, text, store, checkChanges);
            return text;
        }
    }
}
