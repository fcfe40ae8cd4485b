/*
 * Smoke tests for Variant: each test constructs a new instance and calls
 * ClassSpecificInitializationOfVariant or VariantUpdateAfterRead on it. The non-null assertions
 * always hold, so a test fails only if a call throws.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MCDatabaseController.Models;
using MCDatabaseController.Utils;

namespace MCDatabaseControllerTest
{
    [TestClass()]
    public class VariantTests : BaseTestClass
    {
        [TestMethod()]
        public void Test_Variant_Variant()
        {
            Assert.IsTrue(new Variant() != null);
        }

        [TestMethod()]
        public void Test_Variant_ClassSpecificInitialization()
        {
            Variant v = new Variant();

            v.ClassSpecificInitializationOfVariant();

            Assert.IsTrue(v != null);
        }

        [TestMethod()]
        public void Test_Variant_UpdateAfterRead()
        {
            Variant v = new Variant();

            v.VariantUpdateAfterRead();

            Assert.IsTrue(v != null);
        }
    }
}
