/*
 * Exercises ManifoldProduct against product class 4607304. Two tests build a template through
 * ProductFactory, rewrite its QModel calculation-parameter string and then ask IsOneWayManifold or
 * IsTwoWayManifold. The other tests read every light product of the class with ReadLightProducts,
 * fill each one in place with ReadProduct, call one update method and inspect the attributes it
 * leaves behind. Attributes are looked up by passing an anonymous object to CommonUtils.GetName,
 * whose single property carries the constant's name. The loops require every product in the class
 * to be a ManifoldProduct, and any other type fails the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Utils;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Models.Variants;

namespace MCDatabaseControllerTest
{
    [TestClass()]
    public class ManifoldProductTests : BaseTestClass
    {
        [TestMethod()]
        public void Test_ManifoldProduct()
        {
            // Only proves the parameterless constructor runs without throwing, since a newly
            // created object never compares equal to null.
            Assert.IsTrue(new ManifoldProduct() != null);
        }

        /// <summary>
        /// Tests the IsOneWayManifold
        /// </summary>
        [TestMethod()]
        public void Test_ManifoldProduct_IsOneWayManifold()
        {
            ProductFactory pf = new ProductFactory();

            // Read manifold product
            ManifoldProduct p = pf.GetProductTemplate(4607304, null) 
                as ManifoldProduct;

            ProductAttribute calculationParamsAttribute;
            // The bool returned by TryGetAttribute is not checked, so the template must carry the
            // calculation-parameters attribute for the SetValue calls below to reach it.
            p.TryGetAttribute(CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS }), out calculationParamsAttribute);

            // The three strings all keep MP=999 and add PRE before it and POST after it, so a
            // one-way result is expected whether or not those neighbouring parameters are present.
            calculationParamsAttribute.SetValue<string>("MP=999;");
            Assert.IsTrue(p.IsOneWayManifold());

            calculationParamsAttribute.SetValue<string>("PRE=1;MP=999;");
            Assert.IsTrue(p.IsOneWayManifold());

            calculationParamsAttribute.SetValue<string>("PRE=1;MP=999;POST=33;");
            Assert.IsTrue(p.IsOneWayManifold());
        }


        /// <summary>
        /// Tests the IsTwoWayManifold
        /// </summary>
        [TestMethod()]
        public void Test_ManifoldProduct_IsTwoWayManifold()
        {
            ProductFactory pf = new ProductFactory();

            // Read manifold product
            ManifoldProduct p = pf.GetProductTemplate(4607304, null) 
                as ManifoldProduct;

            ProductAttribute calculationParamsAttribute;
            p.TryGetAttribute(CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS }), out calculationParamsAttribute);

            // This mirrors the one-way test: the same three strings must each give false here.
            calculationParamsAttribute.SetValue<string>("MP=999;");
            Assert.IsTrue(!p.IsTwoWayManifold());

            calculationParamsAttribute.SetValue<string>("PRE=1;MP=999;");
            Assert.IsTrue(!p.IsTwoWayManifold());

            calculationParamsAttribute.SetValue<string>("PRE=1;MP=999;POST=33;");
            Assert.IsTrue(!p.IsTwoWayManifold());
        }

        [TestMethod()]
        public void Test_UpdateQpdSubTypeCode()
        {
            // Reload all products with the given product class
            List<Product> products = QbaseController.ReadLightProducts(4607304).ToList();
            // ReadProduct fills each light entry in place through the same object p, so
            // UpdateQpdSubTypeCode works on the full product and its changes stay visible in the
            // products list that is checked after the loop.
            for (int i = 0; i < products.Count; i++)
            {
                ManifoldProduct p = products.ElementAt(i) as ManifoldProduct;
                
                // A product that is not a ManifoldProduct fails the test outright instead of being
                // skipped.
                if (p != null)
                {
                    // read existing product
                    QbaseController.ReadProduct(4607304, p.ID, p, true);
                    
                    // TEST METHOD
                    p.UpdateQpdSubTypeCode();
                }
                else
                    Assert.Fail();
            }

            ProductAttribute subTypeCodeAttribute;
            // Every lambda call writes to the same out variable, and only the bool result matters
            // here: subProductsOfManifold keeps the products that own a QPD_SUBTYPE_CODE
            // attribute.
            List<Product> subProductsOfManifold =
                products.FindAll(manip => manip.TryGetAttribute(CommonUtils.GetName(new { QpdAttrConstants.QPD_SUBTYPE_CODE }), out subTypeCodeAttribute));

            // Checks to make sure all products have product numbers
            Assert.IsTrue(subProductsOfManifold.Count == products.Count);

            // products is reassigned to the subset whose sub-type list is (1,1) or (2,1), so the
            // next assertion requires every product holding the attribute to pass that filter.
            products = subProductsOfManifold.FindAll(FindQpdSubTypeCodeValues);

            // Checks to make sure all sub-types are properly associated
            Assert.IsTrue(subProductsOfManifold.Count == products.Count);
        }

        [TestMethod()]
        public void Test_ManifoldProduct_UpdateBeforeSave()
        {
            // Reload all products with the given product class
            var products = QbaseController.ReadLightProducts(4607304);

            for (int i = 0; i < products.Count(); i++)
            {
                ManifoldProduct p = products.ElementAt(i) as ManifoldProduct;
                Assert.IsNotNull(p);

                // read existing product
                QbaseController.ReadProduct(4607304, p.ID, p, true);
                
                // ADDITIONAL object[] attribute
                ProductAttribute qmodelParamsAttribute = new ProductAttribute();
                // An empty ProductAttribute is stored under ADDITIONAL_LENGTH_LIST before the
                // first update. The balancing-valve branch below reads this key back and expects
                // an array at least as long as ADpCurvesPipingList, so 3 curves need 3 or more
                // entries.
                p.SetAttribute<object[]>(CommonUtils.GetName(new { ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST }), qmodelParamsAttribute);

                // TEST METHOD
                p.ProductUpdateBeforeSave(true);

                if (p.ADpCurvesPipingList != null && p.IsBalancingValve)
                {
                    ProductAttribute pressureLossArrayAttribute = null;
                    p.TryGetAttribute(CommonUtils.GetName(new { ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST }), out pressureLossArrayAttribute);
                    object[] pressureLossArray = pressureLossArrayAttribute.GetValue<object[]>();

                    Assert.IsTrue(pressureLossArrayAttribute != null && pressureLossArray != null && pressureLossArray.Count() >= p.ADpCurvesPipingList.Count);
                }

                // PipingLengthArray object[] attribute
                ProductAttribute pipingLengthArrayAttribute = null;
                p.TryGetAttribute(CommonUtils.GetName(new { ProductCustomAttrConstants.PIPING_LENGTH_ARRAY }), out pipingLengthArrayAttribute);
                
                Assert.IsNotNull(pipingLengthArrayAttribute);
                Assert.IsTrue(pipingLengthArrayAttribute != null && pipingLengthArrayAttribute.GetValue<object[]>() != null);  

                // Force calculation to trigger the change - changing the QModel params field
                ProductAttribute qmodelParamsProductAttr = QmodelParams.GetQmodelParams(p);
                // Appending ADDITIONAL=943 alters the QModel parameter string, for example MP=10;
                // becomes MP=10;ADDITIONAL=943, so the second ProductUpdateBeforeSave sees changed
                // parameters.
                qmodelParamsProductAttr.SetValue<string>(qmodelParamsProductAttr.GetValue<string>() + "ADDITIONAL=943");                

                // TEST METHOD - check that recalculation is happening
                p.ProductUpdateBeforeSave(true);

                // retrieve attributes and compare again - should be the same after a recalc triggered
                ProductAttribute newPipingLengthArrayAttribute = null;
                p.TryGetAttribute(CommonUtils.GetName(new { ProductCustomAttrConstants.PIPING_LENGTH_ARRAY }), out newPipingLengthArrayAttribute);
                // Equals on object[] compares references, not elements, so this holds only when
                // the attribute hands back the same array instance after the recalculation.
                Assert.IsTrue(pipingLengthArrayAttribute.GetValue<object[]>().Equals(newPipingLengthArrayAttribute.GetValue<object[]>()));

                // variable replaced data (strings)
                string[] paramNames = {"MP", "SMP", "RMP", "MP1", "SMP1", "RMP1", "MP2", "SMP2", "RMP2" };
                // Each listed dimension that the product has gets the value 952. List.Find returns
                // null for a name that is not there, and the check below skips that case.
                for (int inames = 0; inames < paramNames.Count(); inames++)
                {
                    Dimension dim = p.Dimensions.Find(dim1 => (dim1.Name == paramNames.ElementAt(inames)));
                    if (dim != null)
                        dim.Value = "952";
                }

                // TEST METHOD - check that recalculation is happening
                ProductAttribute pipingLengthArrayAttribute2 = new ProductAttribute();
                // Array.Clone makes a shallow copy, so pipingLengthArrayAttribute2 keeps a
                // snapshot of the array from before the third update, to compare against after it.
                pipingLengthArrayAttribute2.SetValue<object[]>(pipingLengthArrayAttribute.GetValue<object[]>().Clone() as object[]);
                p.ProductUpdateBeforeSave(true);
                Assert.IsTrue(!pipingLengthArrayAttribute.GetValue<object[]>().Equals(pipingLengthArrayAttribute2.GetValue<object[]>()));
            }
        }

        [TestMethod()]
        public void Test_ManifoldProduct_ProductUpdateAfterRead()
        {
            // Reload all products with the given product class
            var products = QbaseController.ReadLightProducts(4607304);

            for (int i = 0; i < products.Count(); i++)
            {
                ManifoldProduct p = products.ElementAt(i) as ManifoldProduct;
                Assert.IsNotNull(p);

                // read existing product
                QbaseController.ReadProduct(4607304, p.ID, p, true);
                
                // Only checks that ProductUpdateAfterRead completes for each fully read product;
                // no result is asserted.
                p.ProductUpdateAfterRead(4607304, QbaseController, true);
            }
        }

        [TestMethod()]
        public void Test_ManifoldProduct_CurveArrayToList()
        {
            // Reload all products with the given product class
            var products = QbaseController.ReadLightProducts(4607304);
            for (int i = 0; i < products.Count(); i++)
            {
                ManifoldProduct p = products.ElementAt(i) as ManifoldProduct;
                Assert.IsNotNull(p);

                // Read existing product
                QbaseController.ReadProduct(4607304, p.ID, p, true);
                
                // empty all lists
                p.ADpCurvesPipingList.Clear();

                // Original typed array without content
                ProductAttribute typedArrayAttribute = new ProductAttribute();

                // ACT - run method
                p.ADpCurvesManifoldArrayToList(typedArrayAttribute);

                // ASSERT
                Assert.IsTrue(p.ADpCurvesPipingList.Count == 0);

                // Read the pressure loss array
                p.TryGetAttribute(CommonUtils.GetName(new { ProductCustomAttrConstants.PRESSURE_LOSS_ARRAY }), out typedArrayAttribute);
                Assert.IsNotNull(typedArrayAttribute);

                // typedArrayAttribute is reused, first as an empty attribute, then as
                // PRESSURE_LOSS_ARRAY, then as ADDITIONAL_LENGTH_LIST. For balancing valves the
                // pressure-loss conversion must still leave the list empty, while an
                // additional-length array must yield one list entry per element, so 4 elements
                // give a Count of 4.
                if (p.IsBalancingValve)
                {
                    p.ADpCurvesManifoldArrayToList(typedArrayAttribute);

                    // ASSERT
                    Assert.IsTrue(p.ADpCurvesPipingList.Count == 0);

                    p.TryGetAttribute(CommonUtils.GetName(new { ProductCustomAttrConstants.ADDITIONAL_LENGTH_LIST }), out typedArrayAttribute);
                    if (typedArrayAttribute.GetValue<object[]>() != null)
                    {
                        p.ADpCurvesManifoldArrayToList(typedArrayAttribute);

                        // ASSERT
                        Assert.IsTrue(p.ADpCurvesPipingList.Count == typedArrayAttribute.GetValue<object[]>().Count());
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the product has the qpd subtype values of (1, 1) or (2, 1)
        /// </summary>
        static private bool FindQpdSubTypeCodeValues(Product product)
        {
            // Returns true only for a ManifoldProduct whose QPD_SUBTYPE_CODE holds exactly two
            // shorts, the first 1 or 2 and the second 1. For example [2,1] passes, while [3,1] and
            // [1,1,1] fail, and any other product type gives false.
            ManifoldProduct manifoldProduct = product as ManifoldProduct;
            ProductAttribute subTypeCodeAttribute;
            if ( manifoldProduct != null &&
                 manifoldProduct.TryGetAttribute(CommonUtils.GetName(new { QpdAttrConstants.QPD_SUBTYPE_CODE }), out subTypeCodeAttribute) &&
                 subTypeCodeAttribute.GetValue<List<short>>().Count == 2)
            {
                if (subTypeCodeAttribute.GetValue<List<short>>()[0] == 1 || subTypeCodeAttribute.GetValue<List<short>>()[0] == 2)
                {
                    if (subTypeCodeAttribute.GetValue<List<short>>()[1] == 1)
                        return true;
                }
            }

            return false;
        }
    }
}
