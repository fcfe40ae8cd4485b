namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// The limits of the device's heating (hydronic) water side (variant attribute
    /// HnDeviceDimData): smallest and largest flow and pressure drop, as typed (see
    /// WaterCircuitLimits).
    /// </summary>
    public partial class HnDeviceDimDataVM
    {
        private WaterCircuitLimits limits;

        /// <summary>
        /// The typed limits, made at first use.
        /// </summary>
        private WaterCircuitLimits Limits => limits ?? (limits = new WaterCircuitLimits(variant, "HnDeviceDimData", checkChanges));

        /// <summary>
        /// The smallest flow.
        /// </summary>
        public string QvMin
        {
            get => Limits.QvMin;
            set
            {
                Limits.QvMin = value;
                NotifyPropertyChanged(nameof(QvMin));
            }
        }

        /// <summary>
        /// The largest flow.
        /// </summary>
        public string QvMax
        {
            get => Limits.QvMax;
            set
            {
                Limits.QvMax = value;
                NotifyPropertyChanged(nameof(QvMax));
            }
        }

        /// <summary>
        /// The smallest pressure drop.
        /// </summary>
        public string DpMin
        {
            get => Limits.DpMin;
            set
            {
                Limits.DpMin = value;
                NotifyPropertyChanged(nameof(DpMin));
            }
        }

        /// <summary>
        /// The largest pressure drop.
        /// </summary>
        public string DpMax
        {
            get => Limits.DpMax;
            set
            {
                Limits.DpMax = value;
                NotifyPropertyChanged(nameof(DpMax));
            }
        }
    }
}
