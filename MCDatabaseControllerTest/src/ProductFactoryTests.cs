/*
 * Checks that ProductFactory can build both a full and a light product template for every class id
 * in a fixed list. Each test requests one template per id and requires the list to be non-empty
 * and every template to carry more attributes than a threshold: more than 9 for full templates,
 * more than 4 for light ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace MCDatabaseControllerTest
{
    [TestClass]
    public class ProductFactoryTests : BaseTestClass
    {
        [TestMethod]
        public void Test_GetProductTemplate()
        {
            ProductFactory productFactory = new ProductFactory();
            List<Product> products = new List<Product>();

            // Get product list with all of the classes in gui
            List<UInt32> listOfClasses = GetListOfClasses();
            listOfClasses.ForEach(dbClass =>
            {
                // The second argument is passed as null; each result is added even if it is null,
                // and a null entry would make TrueForAll below throw a NullReferenceException
                // rather than fail the assert.
                products.Add(productFactory.GetProductTemplate(dbClass, null));
            });

            Assert.IsTrue(listOfClasses.Count() > 0 
                && products.Count > 0 
                && products.TrueForAll(prod => prod.Attributes.Count > 9)); // Got all or none.
        }
        [TestMethod]
        public void Test_GetProductLightTemplate()
        {
            ProductFactory productFactory = new ProductFactory();
            List<Product> products = new List<Product>();

            // Get product list with all of the classes in gui
            List<UInt32> listOfClasses = GetListOfClasses();
            listOfClasses.ForEach(dbClass =>
            {
                // Same loop as the full template test, checked against the lower attribute
                // threshold below.
                products.Add(productFactory.GetProductLightTemplate(dbClass, null));
            });

            Assert.IsTrue(listOfClasses.Count() > 0 
                && products.Count > 0 
                && products.TrueForAll(prod => prod.Attributes.Count > 4)); // Got all or none.
        }
        /// <summary>
        /// Shared by both tests, so any class id added here is checked with both kinds of template.
        /// </summary>
        private static List<UInt32> GetListOfClasses()
        {
            return new List<UInt32>()
            {
                4408899
                , 4607304
                , 3159089
                , 3159601
                , 3159345
                , 4544851
                , 3158321
                , 3160369
                , 3158577
                , 3485745
                , 3158833
                , 3422003
                , 3487027
                , 3159859
                , 3290931
                , 3487283
                , 3485747
                , 3160371
                , 3356467
                , 3159347
                , 3158835
                , 3158579
                , 3225395
                , 3159091
                , 3159603
                , 3488049
            };
        }
    }
}
