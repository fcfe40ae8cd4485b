using System.Globalization;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// The pressure drop limits of the valve's working area (variant attribute QvDpLimits).
    /// </summary>
    public partial class QvDpLimitsVM
    {
        /// <summary>
        /// The smallest pressure drop; empty when not entered.
        /// </summary>
        public string PressureMin
        {
            get => Format(Limits?.dpmin);
            set
            {
                SetLimit(value, (limits, limit) => limits.dpmin = limit);
                NotifyPropertyChanged(nameof(PressureMin));
            }
        }

        /// <summary>
        /// The largest pressure drop; empty when not entered.
        /// </summary>
        public string PressureMax
        {
            get => Format(Limits?.dpmax);
            set
            {
                SetLimit(value, (limits, limit) => limits.dpmax = limit);
                NotifyPropertyChanged(nameof(PressureMax));
            }
        }

        /// <summary>
        /// The variant's limits record, or null when it has none.
        /// </summary>
        private QvDpLimits Limits => variantVM.Variant.Attributes["QvDpLimits"].GetValue<object>() as QvDpLimits;

        /// <summary>
        /// Stores the typed number (an empty text clears the limit; any other text is ignored) in
        /// the limits record, created when the variant has none yet, and checks the change.
        /// </summary>
        private void SetLimit(string text, System.Action<QvDpLimits, float> store)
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

            QvDpLimits limits = Limits;
            if (limits == null)
            {
                limits = new QvDpLimits();
                variantVM.Variant.Attributes["QvDpLimits"].SetValue<object>(limits);
            }
            store(limits, limit);
            if (!checkChanges.IsDisableChangeChecking)
            {
                checkChanges.CheckAttributeChanges();
            }
            // The valve's clear button follows whether a limit is entered.
            (variantVM as VariantViewModels.BalancingValveVariantVM)?.CheckIfClearPressureDropWorkAreaEnabled();
            (variantVM as VariantViewModels.RadiatorValveVariantVM)?.CheckIfClearPressureDropWorkAreaEnabled();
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
