/*
 * Specializes the generic electrical fittings variant view model for cable tray fittings by fixing
 * its product, variant and angle-set types, and supplies the factory that builds angle-set view
 * models for it.
 */
namespace GarnoNex.ViewModels.VariantViewModels
{
  using MCDatabaseController.Models.Products;
  using MCDatabaseController.Models.Variants;
  using MCDatabaseController.QbaseHandlers;
  using GarnoNex.Utils;
  using GarnoNex.ViewModels.GeneralViewModels;
  using GarnoNex.ViewModels.ProductViewModels;
  using System.Runtime.CompilerServices;
  using System.Windows;

  public class CableTrayFittingsVariantVM : ElectricalFittingsVariantVMBase<CableTrayFittingsProduct, CableTrayAndConduitFittingsVariant, CableTrayAngleSetVM>
  {
    public CableTrayFittingsVariantVM(
          ProductVM productVM,
          MainVM mainVM) : base(productVM, mainVM)
    {

    }

    /// <summary>
    /// Builds an angle-set view model tied to this variant; the angle is 0 when the caller passes
    /// none.
    /// </summary>
    public override CableTrayAngleSetVM CreateNew(short angle = 0)
    {
      return new CableTrayAngleSetVM(this, angle);
    }

  }
}
