using System;
using GarnoNex.Utils;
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
            get => MCCommonUtils.FormatNumber(Limits?.PressureMin);
            set => SetLimit(value, (limits, limit) => limits.PressureMin = limit, nameof(PressureMin));
        }

        /// <summary>
        /// The largest pressure drop; empty when not entered.
        /// </summary>
        public string PressureMax
        {
            get => MCCommonUtils.FormatNumber(Limits?.PressureMax);
            set => SetLimit(value, (limits, limit) => limits.PressureMax = limit, nameof(PressureMax));
        }

        /// <summary>
        /// The variant's limits record, or null when it has none.
        /// </summary>
        private PressureRange Limits => variantVM.Variant.Attributes["PressureRange"].GetValue<object>() as PressureRange;

        /// <summary>
        /// Stores the typed limit (see VariantLimits.Store); the valve's clear button follows
        /// whether a limit is entered.
        /// </summary>
        private void SetLimit(string text, Action<PressureRange, float> store, string propertyName)
        {
            if (VariantLimits.Store(variantVM.Variant, "PressureRange", text, store, checkChanges))
            {
                (variantVM as VariantViewModels.BalancingValveVariantVM)?.CheckIfClearPressureRangeEnabled();
                (variantVM as VariantViewModels.RadiatorValveVariantVM)?.CheckIfClearPressureRangeEnabled();
            }
            NotifyPropertyChanged(propertyName);
        }
    }
}
