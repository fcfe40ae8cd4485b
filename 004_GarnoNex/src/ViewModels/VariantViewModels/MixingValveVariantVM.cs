using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class MixingValveVariantVM : PipeComponentVariantVM
    {
        private MixingValveProductVM mixingValveProductVM;

        /// <summary>
        /// Assumes the current product view model is a mixing valve one; the cast throws otherwise.
        /// </summary>
        public MixingValveVariantVM(MixingValveVariant mixingValveVariant, MainVM mainVM) : base(mainVM.CurrentProductVM, mainVM, mixingValveVariant)
        {
            mixingValveProductVM = (MixingValveProductVM)mainVM.CurrentProductVM;

            if (mainVM.IsThirdPartyProduct)
            {
                ThirdPartyPipingProductVM = new ThirdPartyPipingProductVM(this, mainVM.CheckChanges);

                // If any one of the four flow and pressure range fields is empty, all four get
                // defaults, overwriting values already filled: flow 0.01 to 50 and pressure drop
                // 0.01 to 10.
                if (HnDeviceDimDataVM != null && 
                    (HnDeviceDimDataVM.DpMax == "" || HnDeviceDimDataVM.DpMin == "" || HnDeviceDimDataVM.QvMax == "" || HnDeviceDimDataVM.QvMin == ""))
                {
                    HnDeviceDimDataVM.QvMin = "0.01";
                    HnDeviceDimDataVM.QvMax = "50";
                    HnDeviceDimDataVM.DpMin = "0.01";
                    HnDeviceDimDataVM.DpMax = "10";
                }
            }
        }

        public MixingValveVariant MixingValveVariant
        {
            get => Variant as MixingValveVariant;
            set { Variant = value; }
        }

        public override void OnVariantChange()
        {
            base.OnVariantChange();
            // Port sizes and DN are recalculated after the base handles the change, so they follow
            // the new variant data.
            MixingValveVariant.UpdateConnectionPortSizesAndDN();
        }
    }
}
