/*
 * Exercises QbaseController reads, saves, creation, deletion and XML import and export against the
 * TestDatabase.qpd copy that BaseTestClass recreates from Generic.qpd before each test. Most tests
 * first read the light products of a class id, act on what comes back, and then check the outcome
 * with a second read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TorviLix;
using System.Security;
using System.IO;
using MCDatabaseController.Utils;

namespace MCDatabaseControllerTest
{
    [TestClass]
    public class QbaseControllerTest : BaseTestClass
    {
        [TestMethod]
        public void Test_QBaseController_ReadLightProducts()
        {
            Assert.IsTrue(QbaseController.ReadLightProducts(3160369) != null);
        }

        [TestMethod]
        public void Test_QBaseController_SaveProduct()
        {
            string oldName = "This is description.";
            string changedName = "This is test.";
            string changedNameGetBack = string.Empty;
            string productId = string.Empty;

            // Step 1 : Change value of description for first product of given class
            List<Product> prods = QbaseController.ReadLightProducts(4408899).ToList();
            // If the class has no products, nothing is saved, changedNameGetBack stays empty and
            // the final assert fails.
            if (prods.Count > 0)
            {
                Product product = prods.ElementAt(0);
                if (product != null)
                {
                    productId = product.ID;
                    if (product.Name == changedName)
                    {
                        // Failing is here is not valid as a result in the testing! 
                        Assert.Fail("Initial value is same as tested value in the SaveProduct_test method on " + productId);
                    }
                    oldName = product.Name;
                    product.Name = changedName;

                    // The saved name must show up on the next ReadLightProducts call for step 2 to
                    // find it.
                    QbaseController.SaveProduct(product, true, true);
                }
            }

            // Step 2 : Get changed value and save old value
            prods = null;
            prods = QbaseController.ReadLightProducts(4408899).ToList();
            // Matched by the ID kept in step 1; the old name is written back before the assert, so
            // the value checked is the one read before restoring.
            foreach (Product prod in prods)
            {
                if ((prod != null) && (productId == prod.ID))
                {
                    changedNameGetBack = prod.Name;
                    prod.Name = oldName;

                    QbaseController.SaveProduct(prod, true, true);
                }
            }

            // Assert 
            Assert.IsTrue(changedNameGetBack == changedName);
        }

        [TestMethod]
        public void Test_QBaseController_ReadDatabaseGroupProducts()
        {
            Assert.IsTrue(QbaseController.ReadClassDatabaseGroupProducts(4474177, 5051000L) != null);
        }

        [TestMethod]
        public void Test_QBaseController_ReadProduct()
        {
            ProductFactory prodFactory = new ProductFactory();
            // The template object is handed to ReadProduct and then used as the result; if the
            // cast to ElectricalProduct fails, product stays null.
            Product newProduct = prodFactory.GetProductTemplate(3158321, null);

            ElectricalProduct product = null;
            ProductAttribute productAttribute = null;

            List<Product> lightProducts = QbaseController.ReadLightProducts(3158321).ToList<Product>();
            foreach (Product lightProduct in lightProducts)
            {
                // If several light products share this name, the attribute from the last match is
                // kept.
                if (lightProduct.Name.Equals("SURFACE-CIRCLE-WALL"))
                {
                    QbaseController.ReadProduct(3158321, (lightProduct as Product).ID, newProduct, true);
                    product = newProduct as ElectricalProduct;
                    if (product != null)
                        product.TryGetAttribute(CommonUtils.GetName(new { QbaseInternalAttributeID.ElectricalLampsockeltype }), out productAttribute);
                }
            }
            // The null checks come first, so GetValue runs only when both the product and the
            // attribute were found.
            Assert.IsTrue(product != null && productAttribute != null && productAttribute.GetValue<string>().Equals("IP20"));
        }

        [TestMethod]
        public void Test_QBaseController_CreateProduct()
        {
            string productName = "TEST PRODUCT EOTHERTYPE";
            string productCode = "Productcode for test product";
            string manufacturer = "Manu for test product";

            // Step 1: Prepare test environment
            // Step 2: Create temporary product container for creating product and set its elements to wanted values
            ProductFactory productFactory = new ProductFactory();
            Product product = productFactory.GetProductTemplate(3160369, null);
            // The ID is set to the product name, and the final check looks the product up by this
            // ID.
            product.ID = productName;

            ProductAttribute productAttribute;
            // The anonymous object's only property takes the enum member's name, and that object
            // is passed to CommonUtils.GetName; if the attribute is absent, the value is skipped
            // silently.
            if (product.TryGetAttribute(CommonUtils.GetName(new { QbaseInternalAttributeID.ElectricalProductEOT_ELTypeCode }), out productAttribute))
            {
                productAttribute.SetValue(productCode);
            }

            if (product.TryGetAttribute(CommonUtils.GetName(new { QbaseInternalAttributeID.ProductMainmanufacturer }), out productAttribute))
            {
                productAttribute.SetValue(manufacturer);
            }

            product.SetSizingMode();
            // Step 3 : Creates product
            QbaseController.CreateProduct(product, true);

            // Step 4 : Get created product and test it
            productAttribute = null;
            // Single throws unless exactly one product in the class has this ID, so both a
            // duplicate and a missing product make the test error.
            Assert.IsTrue(QbaseController.ReadLightProducts(3160369).Where(prod => product.ID.Equals(prod.ID)).Single() != null);
        }

        [TestMethod]
        public void Test_QBaseController_DeleteProduct()
        {
            // First throws InvalidOperationException if the class has no products.
            Product productForDelete = QbaseController.ReadLightProducts(3159345).First<Product>();
            // The ID is kept so the product can still be searched for after it is removed.
            string productIDForDelete = (productForDelete.ID.Clone() as string);
            QbaseController.RemoveProduct(productForDelete);
            productForDelete = null;
            Assert.IsTrue(QbaseController.ReadLightProducts(3159345).Where(prod => productIDForDelete.Equals(prod.ID)).Count() == 0);
        }
        [TestMethod]
        public void Test_QBaseController_ImportXml()
        {
            string xmlPath = AppDomain.CurrentDomain.BaseDirectory + @"\..\..\..\Databases\Imports\Products.xml";
            List<Product> products = null;
            //Test null path case
            Assert.IsTrue(QbaseController.ImportXml(ref products, string.Empty) == -1, "Wrong result obtained.");
            Assert.IsTrue((products != null) && (products.Count == 0), "Unexpected values obtained");

            // Test a path that only contains a folder.
            products = null;
            // A path naming only a folder must be rejected the same way.
            Assert.IsTrue(QbaseController.ImportXml(ref products, AppDomain.CurrentDomain.BaseDirectory) == -1, "Wrong result obtained.");
            Assert.IsTrue((products != null) && (products.Count == 0), "Unexpected values obtained");
        }

        [TestMethod]
        public void Test_QBaseController_ExportXml()
        {
            List<Product> products = QbaseController.ReadLightProducts(4607304).ToList();

            // Prepare XML extraction
            // To know when "changes" occurred, we save the exported xml with the ticks appended to elapsed time.
            string baseFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\..\..\..\Databases\Exports\ExportedProducts";
            string xmlExtension = ".xml";
            // Ticks count 100-nanosecond intervals, so the path names a file specific to this
            // moment; the assert requires the empty-path export to return -1 and no file to exist
            // at this path.
            string exportedPath = baseFilePath + System.DateTime.Now.Ticks.ToString() + xmlExtension;

            Assert.IsTrue((QbaseController.ExportXml(products, string.Empty) == -1) && !System.IO.File.Exists(exportedPath));
        }

        /// <summary>
        /// Builds a CProductSearch with English as the description language and the default
        /// partClassId value.
        /// </summary>
        private static CProductSearch CreateSearch()
        {
            CProductSearch search = new CProductSearch();
            search.setDescriptionLng("English");
            search.setPc(default(partClassId));

            return search;
        }
    }
}
