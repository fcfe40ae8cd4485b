/*
 * Adapts a mixing valve variant to the pipe component view model, taking the product view model
 * from MainVM.CurrentProductVM. For third-party products it adds a ThirdPartyPipingProductVM and
 * fills empty flow and pressure limits with defaults. Each variant change also updates the
 * variant's connection port sizes and DN.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class MixingValveVariantVM : PipeComponentVariantVM
    {
        private MixingValveProductVM mixingValveProductVM;

        public MixingValveVariantVM(MixingValveVariant mixingValveVariant, MainVM mainVM) : base(mainVM.CurrentProductVM, mainVM, mixingValveVariant)
        {
            // A direct cast, so it throws InvalidCastException when the current product view model
            // is not a MixingValveProductVM.
            mixingValveProductVM = (MixingValveProductVM)mainVM.CurrentProductVM;

            if (mainVM.IsThirdPartyProduct)
            {
                ThirdPartyPipingProductVM = new ThirdPartyPipingProductVM(this, mainVM.CheckChanges);

                // Each empty flow and pressure range field gets its default: flow 0.01 to 50 and
                // pressure drop 0.01 to 10.
                if (HnDeviceDimDataVM != null && 
                    (HnDeviceDimDataVM.DpMax == "" || HnDeviceDimDataVM.DpMin == "" || HnDeviceDimDataVM.QvMax == "" || HnDeviceDimDataVM.QvMin == ""))
                {
                    // Only empty strings are replaced; null values and values the user entered are
                    // kept.
                    if (HnDeviceDimDataVM.QvMin == "") HnDeviceDimDataVM.QvMin = "0.01";
                    if (HnDeviceDimDataVM.QvMax == "") HnDeviceDimDataVM.QvMax = "50";
                    if (HnDeviceDimDataVM.DpMin == "") HnDeviceDimDataVM.DpMin = "0.01";
                    if (HnDeviceDimDataVM.DpMax == "") HnDeviceDimDataVM.DpMax = "10";
                }
            }
        }

        public MixingValveVariant MixingValveVariant
        {
            // Returns null when Variant holds another type.
            get => Variant as MixingValveVariant;
            set { Variant = value; }
        }

        public override void OnVariantChange()
        {
            base.OnVariantChange();
            // Runs after the base handling, so the port sizes and DN are updated from the new
            // variant.
            MixingValveVariant.UpdateConnectionPortSizesAndDN();
        }
    }
}
