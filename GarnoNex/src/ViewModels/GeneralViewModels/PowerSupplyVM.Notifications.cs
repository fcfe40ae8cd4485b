using System.Globalization;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public partial class PowerSupplyVM
    {
        /// <summary>
        /// Reads the shown texts again from the variant's electrical connection data (a value of 0
        /// is shown empty, as an empty text stores 0) and tells the views that they may have
        /// changed.
        /// </summary>
        public void NotifyAllQpdElectConnDimDataProperties()
        {
            QpdElectConnDimData data = variantVM.Variant.Attributes["qpdElectConnDimData"].GetValue<object>() as QpdElectConnDimData;
            voltage = Format(data?.voltage);
            power = Format(data?.power);
            current = Format(data?.current);
            cosPhi = Format(data?.cosPhi);

            NotifyPropertyChanged(nameof(Voltage));
            NotifyPropertyChanged(nameof(Power));
            NotifyPropertyChanged(nameof(Current));
            NotifyPropertyChanged(nameof(CosPhi));
            NotifyPropertyChanged(nameof(Phase));
            NotifyPropertyChanged(nameof(ElectricalStatus));
        }

        /// <summary>
        /// A stored value as text; empty for none or 0.
        /// </summary>
        private static string Format(float? value)
        {
            return value.HasValue && value.Value != 0 ? value.Value.ToString("0.###", CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}
