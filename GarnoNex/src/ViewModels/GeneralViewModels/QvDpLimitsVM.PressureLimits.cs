using System;
using GarnoNex.Utils;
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
            get => MCCommonUtils.FormatNumber(Limits?.dpmin);
            set => SetLimit(value, (limits, limit) => limits.dpmin = limit, nameof(PressureMin));
        }

        /// <summary>
        /// The largest pressure drop; empty when not entered.
        /// </summary>
        public string PressureMax
        {
            get => MCCommonUtils.FormatNumber(Limits?.dpmax);
            set => SetLimit(value, (limits, limit) => limits.dpmax = limit, nameof(PressureMax));
        }

        /// <summary>
        /// The variant's limits record, or null when it has none.
        /// </summary>
        private QvDpLimits Limits => variantVM.Variant.Attributes["QvDpLimits"].GetValue<object>() as QvDpLimits;

        /// <summary>
        /// Stores the typed limit (see VariantLimits.Store); the valve's clear button follows
        /// whether a limit is entered.
        /// </summary>
        private void SetLimit(string text, Action<QvDpLimits, float> store, string propertyName)
        {
            if (VariantLimits.Store(variantVM.Variant, "QvDpLimits", text, store, checkChanges))
            {
                (variantVM as VariantViewModels.BalancingValveVariantVM)?.CheckIfClearPressureDropWorkAreaEnabled();
                (variantVM as VariantViewModels.RadiatorValveVariantVM)?.CheckIfClearPressureDropWorkAreaEnabled();
            }
            NotifyPropertyChanged(propertyName);
        }
    }
}
