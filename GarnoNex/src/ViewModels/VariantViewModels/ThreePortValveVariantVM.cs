/*
 * Serves as the view model for a three-port valve variant. The constructor takes the main view
 * model's current product, and for third-party products it attaches a third-party piping view
 * model and fills empty flow and pressure limits with defaults. Each variant change runs the base
 * handling, may warn, then updates port sizes and DN.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models.Variants;
using System.Linq;
using System.Windows.Forms;

namespace GarnoNex.ViewModels.VariantViewModels
{
	public class ThreePortValveVariantVM : PipeComponentVariantVM
	{
		private ThreePortValveProductVM threePortValveProductVM;

		public ThreePortValveVariant ThreePortValveVariant
		{
			get
			{
				// Yields null when Variant holds another variant type.
				return Variant as ThreePortValveVariant;
			}
			set
			{
				Variant = value;
			}
		}

		public ThreePortValveVariantVM(ThreePortValveVariant threePortValveVariant, MainVM mainVM) : base(mainVM.CurrentProductVM, mainVM, threePortValveVariant)
		{
			// The cast throws if the current product is not a ThreePortValveProductVM.
			threePortValveProductVM = (ThreePortValveProductVM)mainVM.CurrentProductVM;
			if (mainVM.IsThirdPartyProduct)
			{
				base.ThirdPartyPipingProductVM = new ThirdPartyPipingProductVM(this, mainVM.CheckChanges);
				// Defaults are written only when at least one of the four limits is an empty
				// string; if all four already hold text, none is touched, so partly filled data
				// has only its empty limits filled.
				if (base.HnDeviceDimDataVM != null && (base.HnDeviceDimDataVM.DpMax == "" || base.HnDeviceDimDataVM.DpMin == "" || base.HnDeviceDimDataVM.QvMax == "" || base.HnDeviceDimDataVM.QvMin == ""))
				{
					if (base.HnDeviceDimDataVM.QvMin == "") base.HnDeviceDimDataVM.QvMin = "0.01";
					if (base.HnDeviceDimDataVM.QvMax == "") base.HnDeviceDimDataVM.QvMax = "50";
					if (base.HnDeviceDimDataVM.DpMin == "") base.HnDeviceDimDataVM.DpMin = "0.01";
					if (base.HnDeviceDimDataVM.DpMax == "") base.HnDeviceDimDataVM.DpMax = "10";
				}
			}
		}

		public override void OnVariantChange()
		{
			base.OnVariantChange();
			// With no dimensions at all, All returns true, so the warning shows; the method
			// continues either way.
			if (!threePortValveProductVM.IsThirdPartyProduct && DimensionVMs.All((DimensionVM x) => x.Name != "L"))
			{
				MessageBox.Show("Some qmodel parameters are missing", "Qmodel params missing", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			// Runs after the base update, even when the warning was shown.
			ThreePortValveVariant.UpdateConnectionPortSizesAndDN();
		}
	}
}
