using System.Globalization;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// The pressure range of the valve (variant attribute PressureRange).
    /// </summary>
    public partial class PressureRangeVM
    {
        /// <summary>
        /// The smallest pressure drop; empty when not entered.
        /// </summary>
        public string PressureMin
        {
            get => Format(Limits?.PressureMin);
            set
            {
                SetLimit(value, (limits, limit) => limits.PressureMin = limit);
                NotifyPropertyChanged(nameof(PressureMin));
            }
        }

        /// <summary>
        /// The largest pressure drop; empty when not entered.
        /// </summary>
        public string PressureMax
        {
            get => Format(Limits?.PressureMax);
            set
            {
                SetLimit(value, (limits, limit) => limits.PressureMax = limit);
                NotifyPropertyChanged(nameof(PressureMax));
            }
        }

        /// <summary>
        /// The variant's limits record, or null when it has none.
        /// </summary>
        private PressureRange Limits => variantVM.Variant.Attributes["PressureRange"].GetValue<object>() as PressureRange;

        /// <summary>
        /// Stores the typed number (an empty text clears the limit; any other text is ignored) in
        /// the limits record, created when the variant has none yet, and checks the change.
        /// </summary>
        private void SetLimit(string text, System.Action<PressureRange, float> store)
        {
            text = text ?? string.Empty;
            float limit;
            if (text.Trim().Length == 0)
            {
                limit = -999;
            }
            else if (!float.TryParse(text.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out limit))
            {
                return;
            }

            PressureRange limits = Limits;
            if (limits == null)
            {
                limits = new PressureRange();
                variantVM.Variant.Attributes["PressureRange"].SetValue<object>(limits);
            }
            store(limits, limit);
            if (!checkChanges.IsDisableChangeChecking)
            {
                checkChanges.CheckAttributeChanges();
            }
            // The valve's clear button follows whether a limit is entered.
            (variantVM as VariantViewModels.BalancingValveVariantVM)?.CheckIfClearPressureRangeEnabled();
            (variantVM as VariantViewModels.RadiatorValveVariantVM)?.CheckIfClearPressureRangeEnabled();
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
