/*
 * Tests members of Product against stored product classes. Most tests read every light product of
 * a class with ReadLightProducts, fill each one in place with ReadProduct, change one attribute or
 * variant, call the method under test and then check the attribute. Test_ExcludeFittingProducts
 * runs HandleExcludeApplication on factory templates under different admin and manufacturer
 * settings and compares the three results joined into one string. One test creates, reads, edits,
 * saves and rereads a product through QbaseController, so its steps depend on running in that
 * order.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MCDatabaseController.Models;
using MCDatabaseController.Utils;
using MCDatabaseController.QbaseHandlers;

namespace MCDatabaseControllerTest
{
    [TestClass()]
    public class ProductTests : BaseTestClass
    {
        [TestMethod()]
        public void Test_Product()
        {
            Assert.IsNotNull(new Product());
        }

        [TestMethod()]
        public void Test_SetSizingMode()
        {
            // Each product's sizing mode is forced to -1 first, so the assertion shows that
            // SetSizingMode replaced that value with 2 rather than finding 2 already stored.
            var products = QbaseController.ReadLightProducts(4342595);
            for (int i = 0; i < products.Count(); i++)
            {
                Product p = products.ElementAt(i);
                Assert.IsNotNull(p);

                // read existing product
                QbaseController.ReadProduct(p.ClassID, p.ID, p, true);

                ProductAttribute attribute;
                p.TryGetAttribute(CommonUtils.GetName(new { ProductQmodelAttrConstants.QMODEL_SIZING_MODE }), out attribute);
                attribute.SetValue<short>(-1);

                // TEST METHOD - USED TO RUN THE SIZING-MODE HARMONIZATION CODE
                p.SetSizingMode();

                p.TryGetAttribute(CommonUtils.GetName(new { ProductQmodelAttrConstants.QMODEL_SIZING_MODE }), out attribute);
                Assert.IsTrue(attribute.GetValue<short>() == 2);
            }
        }

        [TestMethod()]
        public void Test_ProductSpecificInitialization()
        {
        }

        [TestMethod()]
        public void Test_HandleExcludeApplication()
        {
            var products = QbaseController.ReadLightProducts(4408899);
            for (int i = 0; i < products.Count(); i++)
            {
                Product p = products.ElementAt(i);
                Assert.IsNotNull(p);

                // read existing product
                QbaseController.ReadProduct(p.ClassID, p.ID, p, true);

                ProductAttribute excludeAttr;
                // The attribute is fetched before HandleExcludeApplication and read again after
                // it, so the assertion depends on the method updating this same attribute object.
                p.TryGetAttribute(CommonUtils.GetName(new { ProductGeneralAttrConstants.EXCLUDE_APPLICATION }), out excludeAttr);

                // TEST METHOD
                p.HandleExcludeApplication("");

                // Contains matches substrings, so a value such as MRV162 also satisfies the MRV1
                // check.
                Assert.IsTrue(excludeAttr.GetValue<string>().Contains("MC1") && excludeAttr.GetValue<string>().Contains("MRV1"));
            }
        }

        [TestMethod()]
        public void Test_SetQmodelParametersFromQModel()
        {
            var products = QbaseController.ReadLightProducts(4408899);
            for (int i = 0; i < products.Count(); i++)
            {
                Product p = products.ElementAt(i);
                Assert.IsNotNull(p);

                // read existing product
                QbaseController.ReadProduct(p.ClassID, p.ID, p, true);

                // This attribute is typed as string but given no value. Its GetValue result is the
                // empty reference that a filled parameter string must differ from.
                ProductAttribute emptyAttribute = new ProductAttribute() {
                    Type = typeof(string)
                };

                // ensure a clean slate
                p.Variants.ForEach(variant => variant.SetAttribute<string>(CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS }), emptyAttribute));

                // test just the first variant
                Variant firstVariant = p.Variants.ElementAt(0);

                // TEST METHOD
                p.SetQModelParams(firstVariant);

                // check that the first variant only has it's params set - and that the rest of the variants don't
                ProductAttribute qModelCalcParamsAttribute;

                firstVariant.TryGetAttribute(CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS }), out qModelCalcParamsAttribute);
                // SetQModelParams given one variant must fill only that variant, and the loop
                // below requires every other variant to still return null.
                Assert.IsTrue(!qModelCalcParamsAttribute.GetValue<string>().Equals(emptyAttribute.GetValue<string>()));

                Assert.IsTrue(!qModelCalcParamsAttribute.GetValue<string>().Equals(emptyAttribute.GetValue<string>()));

                // check all other variants to ensure they are clean
                p.Variants.FindAll(v => !v.ID.Equals(firstVariant.ID)).ForEach(otherVariant => {
                    // The out argument writes to the outer qModelCalcParamsAttribute variable that
                    // the lambda captures.
                    otherVariant.TryGetAttribute(CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS }), out qModelCalcParamsAttribute);
                    Assert.IsTrue(qModelCalcParamsAttribute.GetValue<string>() == null);
                });

                // ensure passing null sets all the variants
                p.SetQModelParams(null);
                // Passing null instead of a variant must give every variant a parameter string.
                p.Variants.ForEach(everyVariant => {
                    everyVariant.TryGetAttribute(CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS }), out qModelCalcParamsAttribute);
                    Assert.IsTrue(!qModelCalcParamsAttribute.GetValue<string>().Equals(emptyAttribute.GetValue<string>()));
                });                               
            }
        }

        /// <summary>
        /// Checks logic of HandleExcludeApplication and the testing
        /// of isAdmin in that function
        /// </summary>
        [TestMethod()]
        public void Test_ExcludeFittingProducts()
        {
            var pf = new ProductFactory();
            // Each expected value has the form admin:admin with Generic manufacturer:non-admin.
            // For 6246224, the admin and non-admin runs give MC,MRV181 and the Generic run adds
            // CLOUD,CRV. Class 6246480 is checked twice.
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6246480));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6243408));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6242896));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 5260880));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6244944));
            Assert.AreEqual("MC,MRV181:MC,MRV181,CLOUD,CRV:MC,MRV181", PrintExcludeValues(pf, 6246224));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6246480));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6246992));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6247504));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6248528));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6243411));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6242899));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6244947));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6246483));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6246995));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6247507));
            Assert.AreEqual("MC,MRV162:MC,MRV162,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 6248531));
            Assert.AreEqual("MC,MRV:MC,MRV,CLOUD,CRV:MC,MRV", PrintExcludeValues(pf, 6246227));
            Assert.AreEqual("MC,MRV190:MC,MRV190,CLOUD,CRV:MC,MRV190", PrintExcludeValues(pf, 6245971));
            Assert.AreEqual("MC,MRV:MC,MRV,CLOUD,CRV:MC,MRV", PrintExcludeValues(pf, 6248787));
            Assert.AreEqual("MC,MRV:MC,MRV,CLOUD,CRV:MC,MRV", PrintExcludeValues(pf, 6245968));
            Assert.AreEqual("MC,MRV:MC,MRV,CLOUD,CRV:MC,MRV", PrintExcludeValues(pf, 6248784));
            Assert.AreEqual("MC,MRV172:MC,MRV172,CLOUD,CRV:MC,MRV172", PrintExcludeValues(pf, 5461059));
            Assert.AreEqual("MC,MRV173:MC,MRV173,CLOUD,CRV:MC,MRV173", PrintExcludeValues(pf, 5521987));
        }

        /// <summary>
        /// An accessory in sizing mode 0 is edited as one variant: the editor shows the product's
        /// dimensions, writes a changed one into the qmodel parameters and saves the product.
        /// </summary>
        [TestMethod()]
        public void Test_ProductDimensionsEditedAndSaved()
        {
            // The template for class 5522241 gets an ID, a name, sizing mode 0 and the parameter
            // string L=100;D=50; before CreateProduct must report success.
            Product accessory = new ProductFactory().GetProductTemplate(5522241);
            accessory.ID = "ACC-HANGER";
            accessory.Name = "Hanger";
            accessory.TryGetAttribute(CommonUtils.GetName(new { ProductQmodelAttrConstants.QMODEL_SIZING_MODE }), out ProductAttribute sizingMode);
            sizingMode.SetValue((short)0);
            accessory.TryGetAttribute(CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS }), out ProductAttribute parameters);
            parameters.SetValue("L=100;D=50;");
            Assert.IsTrue(QbaseController.CreateProduct(accessory, false));

            Product read = new ProductFactory().GetProductTemplate(5522241);
            QbaseController.ReadProduct(5522241, "ACC-HANGER", read, true);
            // The read product's dimensions must match the stored parameters in order: joining
            // Name=Value with | turns L=100;D=50; into L=100|D=50.
            Assert.AreEqual("L=100|D=50", string.Join("|", read.Dimensions.Select(d => d.Name + "=" + d.Value)));
            read.Dimensions.First(d => d.Name == "L").Value = "120";
            // UpdateQmodelParamsFromDimensions runs between editing L to 120 and SaveProduct, so
            // the edit reaches the qmodel parameters before the save. A fresh template read
            // afterwards must show 120.
            read.UpdateQmodelParamsFromDimensions();
            QbaseController.SaveProduct(read, true, true);

            Product saved = new ProductFactory().GetProductTemplate(5522241);
            QbaseController.ReadProduct(5522241, "ACC-HANGER", saved, true);
            Assert.AreEqual("120", saved.Dimensions.First(d => d.Name == "L").Value);
        }

        /// <summary>
        /// Runs HandleExcludeApplication three times on one template and returns the results as
        /// admin:admin with Generic manufacturer:non-admin. IsAdminRights stays true for the
        /// Generic run.
        /// </summary>
        string PrintExcludeValues(ProductFactory pf, uint productClass)
        {
            var p = pf.GetProductTemplate(productClass, null);

            p.IsAdminRights = false;
            p.HandleExcludeApplication("");
            var s1 = p.ExcludeApplication;

            p.IsAdminRights = true;
            p.HandleExcludeApplication("");
            var s2 = p.ExcludeApplication;

            QbaseController.Manufacturer = "Generic"; // Simulate change in manufacturer
            p.HandleExcludeApplication("");
            var s3 = p.ExcludeApplication;

            // Manufacturer is set back before returning, so the next call starts from that value
            // rather than from Generic.
            QbaseController.Manufacturer = ""; // Reset to original
            return string.Format("{0}:{1}:{2}", s2, s3, s1);
        }

    }
}
