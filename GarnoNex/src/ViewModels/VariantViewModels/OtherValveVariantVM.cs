/*
 * Gives OtherValveVariant models a variant view model built on PipeComponentVariantVM. The
 * constructor casts the current product view model to OtherValveProductVM, keeps it for later and
 * has it re-read its selection. For third-party products it also creates a
 * ThirdPartyPipingProductVM and fills blank Qv and Dp range limits. Each variant change runs the
 * base handling and warns when a non-third-party variant has no dimension named "L". It then
 * updates the variant's connection port sizes and DN.
 */
using System.Linq;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels {
    public class OtherValveVariantVM : PipeComponentVariantVM
    {
        private GarnoNex.ViewModels.ProductViewModels.OtherValveProductVM otherValveProductVM;
        public OtherValveVariantVM(MCDatabaseController.Models.Variants.OtherValveVariant otherValveVariant, GarnoNex.ViewModels.GeneralViewModels.MainVM mainVM)
            : base(mainVM.CurrentProductVM, mainVM, otherValveVariant)
        {
            this.otherValveProductVM = (GarnoNex.ViewModels.ProductViewModels.OtherValveProductVM)mainVM.CurrentProductVM;
            this.otherValveProductVM.ReadSelection();
            // This runs after the base constructor, which for third-party products has already
            // created a ThirdPartyPipingProductVM and filled blank limits with its own defaults.
            // The instance created here replaces that one, and only limits that are still blank
            // get these values.
            if (mainVM.IsThirdPartyProduct)
            {
                this.ThirdPartyPipingProductVM = new GarnoNex.ViewModels.GeneralViewModels.ThirdPartyPipingProductVM(this, mainVM.CheckChanges);
                if (HnDeviceDimDataVM != null && (HnDeviceDimDataVM.DpMax == "" || HnDeviceDimDataVM.DpMin == "" || HnDeviceDimDataVM.QvMax == "" || HnDeviceDimDataVM.QvMin == ""))
                {
                    if (HnDeviceDimDataVM.QvMin == "") HnDeviceDimDataVM.QvMin = "0.01";
                    if (HnDeviceDimDataVM.QvMax == "") HnDeviceDimDataVM.QvMax = "50";
                    if (HnDeviceDimDataVM.DpMin == "") HnDeviceDimDataVM.DpMin = "0.01";
                    if (HnDeviceDimDataVM.DpMax == "") HnDeviceDimDataVM.DpMax = "10";
                }
            }
            
        }
        public MCDatabaseController.Models.Variants.OtherValveVariant OtherValveVariant { get { return this.Variant as MCDatabaseController.Models.Variants.OtherValveVariant; } set { this.Variant = value; } }

        public override void OnVariantChange()
        {
            base.OnVariantChange();
            // The third-party flag is read from the product view model kept in the field, not from
            // MainVM; with no dimensions at all, All is true and the warning appears.
            if (!otherValveProductVM.IsThirdPartyProduct && DimensionVMs.All(x => x.Name != "L"))
            {
                System.Windows.Forms.MessageBox.Show("Some qmodel parameters are missing", "Qmodel params missing",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            this.OtherValveVariant.UpdateConnectionPortSizesAndDN();
        }

    }
}
