using System.Globalization;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// The limits of the device's heating (hydronic) water side (variant attribute HnDeviceDimData): smallest and
    /// largest flow and pressure drop, as typed. A text that is a number is stored at once; the
    /// text itself stays for validation.
    /// </summary>
    public partial class HnDeviceDimDataVM
    {
        private const string DimDataAttributeName = "HnDeviceDimData";

        private string qvMin;
        private string qvMax;
        private string dpMin;
        private string dpMax;

        /// <summary>
        /// The smallest flow.
        /// </summary>
        public string QvMin
        {
            get => qvMin ?? (qvMin = Format(Data?.qvmin));
            set => SetLimit(ref qvMin, value, (data, limit) => data.qvmin = limit, nameof(QvMin));
        }

        /// <summary>
        /// The largest flow.
        /// </summary>
        public string QvMax
        {
            get => qvMax ?? (qvMax = Format(Data?.qvmax));
            set => SetLimit(ref qvMax, value, (data, limit) => data.qvmax = limit, nameof(QvMax));
        }

        /// <summary>
        /// The smallest pressure drop.
        /// </summary>
        public string DpMin
        {
            get => dpMin ?? (dpMin = Format(Data?.dpmin));
            set => SetLimit(ref dpMin, value, (data, limit) => data.dpmin = limit, nameof(DpMin));
        }

        /// <summary>
        /// The largest pressure drop.
        /// </summary>
        public string DpMax
        {
            get => dpMax ?? (dpMax = Format(Data?.dpmax));
            set => SetLimit(ref dpMax, value, (data, limit) => data.dpmax = limit, nameof(DpMax));
        }

        /// <summary>
        /// The variant's limits record, or null when it has none.
        /// </summary>
        private HnDeviceDimData Data
        {
            get
            {
                ProductAttribute attribute;
                return variant.TryGetAttribute(DimDataAttributeName, out attribute) ? attribute.GetValue<object>() as HnDeviceDimData : null;
            }
        }

        /// <summary>
        /// Keeps the typed text and, when it is a number, stores it in the limits record (created
        /// when the variant has none yet); then checks the change.
        /// </summary>
        private void SetLimit(ref string text, string value, System.Action<HnDeviceDimData, float> store, string propertyName)
        {
            text = value ?? string.Empty;
            float limit;
            ProductAttribute attribute;
            if (float.TryParse(text.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out limit)
                && variant.TryGetAttribute(DimDataAttributeName, out attribute))
            {
                HnDeviceDimData data = attribute.GetValue<object>() as HnDeviceDimData;
                if (data == null)
                {
                    data = new HnDeviceDimData();
                    attribute.SetValue<object>(data);
                }
                store(data, limit);
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
            }
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// A stored limit as text; empty when there is none.
        /// </summary>
        private static string Format(float? limit)
        {
            return limit.HasValue && limit.Value != -999 ? limit.Value.ToString("0.########", CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}
