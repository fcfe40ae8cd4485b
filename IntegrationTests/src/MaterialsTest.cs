/*
 * Checks that editing a material colour marks the view model as modified and is written back on
 * save. It loads one product in full, shows it through the main view model, changes the first
 * material's blue value, saves, and then restores the default and checks that the product and each
 * variant match the defaults from the model.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MCDatabaseController.QbaseHandlers;
using System.Linq;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.Models;
using GarnoNex.ViewModels;
using MCDatabaseController.Helpers;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.ViewModels.GeneralViewModels;

namespace IntegrationTests
{
    [TestClass]
    public class MaterialsTest : BaseTest
    {
        [TestMethod]
        public void MaterialChangesAreNoticed()
        {
            // First throws if no loaded product has the code MaterialsLOD, failing the test.
            var materialsProduct = products.First(x => x.Attributes["ProductCodeALL"].GetValue<string>().Equals("MaterialsLOD"));
            // The light record passed in is loaded with full data, and the asserts below read its
            // attributes and variants.
            mainVM.QbController.ReadProduct(materialsProduct.ClassID, materialsProduct.ID, materialsProduct, false);

            // Before any edit, neither the product nor any variant holds stored material
            // properties.
            Assert.IsTrue(materialsProduct.Attributes["qmdMaterialProperties"].GetValue<CqmdMaterialProperties>() == null);
            foreach (var v in materialsProduct.Variants)
            {
                Assert.IsTrue(v.Attributes["qmdMaterialProperties"].GetValue<CqmdMaterialProperties>() == null);
            }

            mainVM.CurrentDiscipline = new Discipline("2", "ASD");
            mainVM.CurrentClass = new ProductClass(mainVM, materialsProduct.ClassID, "ASd");
            ProductVM prVm = mainVM.GetProductViewModel(materialsProduct, materialsProduct.ClassID);
            mainVM.CurrentProductVM = prVm;
            // Selecting the first variant gives CurrentVariantVM the value whose materials are
            // edited below.
            mainVM.CurrentProductVM.CurrentVariantLightVM = prVm.VariantLightVMs.First();

            Assert.IsTrue(!mainVM.IsModified);
            // Setting one colour channel is expected to flip IsModified from false to true.
            mainVM.CurrentProductVM.CurrentVariantVM.MaterialVMs.First().Blue = 100;
            Assert.IsTrue(mainVM.IsModified);
            mainVM.SaveChangesCmdExecute(99);

            // After saving, the attribute holds an array, and its first entry carries the blue
            // value of 100 set above.
            Assert.IsTrue(mainVM.CurrentProductVM.Product.Attributes["qmdMaterialProperties"].GetValue<CqmdMaterialProperties[]>()
                .First().blue == 100);

            // Putting back the model's default blue and saving again should leave the stored
            // materials equal to the defaults, for the product and for every variant.
            mainVM.CurrentProductVM.CurrentVariantVM.MaterialVMs.First().Blue = prVm.DefaultMaterialsFromQmodel.First().Blue;
            mainVM.SaveChangesCmdExecute(99);
            Assert.IsTrue(MaterialVM.AreMaterialListsEqual(mainVM.CurrentProductVM.Product.Attributes["qmdMaterialProperties"].GetValue<CqmdMaterialProperties[]>(),
               prVm.DefaultMaterialsFromQmodel));
            foreach (var v in mainVM.CurrentProductVM.Product.Variants)
            {
                Assert.IsTrue(MaterialVM.AreMaterialListsEqual(v.Attributes["qmdMaterialProperties"].GetValue<CqmdMaterialProperties[]>(),
                  prVm.DefaultMaterialsFromQmodel));
            }
        }
    }
}
