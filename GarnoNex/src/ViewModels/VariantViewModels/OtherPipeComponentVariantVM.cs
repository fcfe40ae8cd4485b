/*
 * Adds variant editing for OtherPipeComponentVariant models on top of PipeComponentVariantVM. The
 * constructor hands the shared MainVM's current product view model to the base. It keeps a typed
 * reference to that product, deselects the second tab when technical data is hidden, and has the
 * product view model re-read its selection. On each variant change it runs the base handling and
 * repeats the tab check. It then warns when a non-third-party variant lacks an "L" dimension, and
 * refreshes the variant's connection port sizes and DN.
 */
using System.Linq;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels {
    public class OtherPipeComponentVariantVM : PipeComponentVariantVM
    {
        private GarnoNex.ViewModels.GeneralViewModels.MainVM mainVM;

        public OtherPipeComponentVariantVM(MCDatabaseController.Models.Variants.OtherPipeComponentVariant otherPipeComponentVariant, GarnoNex.ViewModels.GeneralViewModels.MainVM mainVM)
            : base(mainVM.CurrentProductVM, mainVM, otherPipeComponentVariant)
        {
            this.mainVM = mainVM;
            this.OtherPipeComponentVariant = otherPipeComponentVariant;
            // IsTechnicalDataTabVisible reads PipeComponentProduct, which the base constructor has
            // already set, so it works here before OtherPipeComponentProduct is assigned.
            if (IsTechnicalDataTabVisible == false)
            {
                this.IsSecondTabSelected = false;
            }
            this.OtherPipeComponentProduct = this.mainVM.CurrentProductVM.Product as MCDatabaseController.Models.Products.OtherPipeComponentProduct;
            // The as cast on the line above yields null for another product type, while this
            // direct cast throws InvalidCastException instead.
            var otherPipeComponentProductVM = (GarnoNex.ViewModels.ProductViewModels.OtherPipeComponentProductVM)this.mainVM.CurrentProductVM;
            otherPipeComponentProductVM.ReadSelection();
        }

        public MCDatabaseController.Models.Variants.OtherPipeComponentVariant OtherPipeComponentVariant { get { return this.Variant as MCDatabaseController.Models.Variants.OtherPipeComponentVariant; } set { this.Variant = value; } }
        public MCDatabaseController.Models.Products.OtherPipeComponentProduct OtherPipeComponentProduct { get; set; }

        public override void OnVariantChange()
        {
            base.OnVariantChange();
            if (IsTechnicalDataTabVisible == false)
            {
                this.IsSecondTabSelected = false;
            }
            // All returns true on an empty list, so a variant with no dimensions at all also
            // triggers the warning.
            if (!mainVM.IsThirdPartyProduct && DimensionVMs.All(x => x.Name != "L"))
            {
                System.Windows.Forms.MessageBox.Show("Some qmodel parameters are missing", "Qmodel params missing",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            this.OtherPipeComponentVariant.UpdateConnectionPortSizesAndDN();
        }
    }
}
