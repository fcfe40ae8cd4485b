using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// A variant of an electrical device (luminaires, sockets, switches...): besides the IP class
    /// of every electrical variant it edits the device's electrical connection data (voltage,
    /// power, current, cos phi and phase), which the details view's Clear button empties.
    /// </summary>
    public class ElectricalVariantVM : GeneralElectricalVariantVM
    {
        public ElectricalVariantVM(GeneralElectricalVariant electricalVariant, MainVM mainVM)
            : base(electricalVariant, mainVM)
        {
            PowerSupplyVM = new PowerSupplyVM(this);
        }

        /// <summary>
        /// The electrical connection data of the variant.
        /// </summary>
        public PowerSupplyVM PowerSupplyVM
        {
            get => PropertyValue(() => PowerSupplyVM);
            set => SetPropertyValue(() => PowerSupplyVM, value);
        }

        /// <summary>
        /// Empties the variant's electrical connection data (and its phase); the fields show the
        /// empty values and the change is checked against the stored values.
        /// </summary>
        public void ClearChanges()
        {
            Variant.ClearElectConnDimData();
            PowerSupplyVM?.NotifyAllQpdElectConnDimDataProperties();

            if (!MainVM.CheckChanges.IsDisableChangeChecking)
            {
                MainVM.CheckChanges.CheckAttributeChanges();
            }
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// The original values are back: the connection data show them too.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            base.InitializeWithOriginalValues();
            PowerSupplyVM?.NotifyAllQpdElectConnDimDataProperties();
        }

        /// <summary>
        /// Another variant is shown: its connection data are read.
        /// </summary>
        public override void OnVariantChange()
        {
            base.OnVariantChange();
            PowerSupplyVM = new PowerSupplyVM(this);
        }
    }
}
