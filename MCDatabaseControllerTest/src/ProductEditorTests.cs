using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace MCDatabaseControllerTest
{
    /// <summary>
    /// The library's side of the product editors: the fan's type while the editor changes it,
    /// variants the editors save without an id, and the shunt station's pipe connections and
    /// electrical connection.
    /// </summary>
    [TestClass]
    public class ProductEditorTests : BaseTestClass
    {
        private const uint fanClass = BaseClassBelvilix.Fan;
        private const uint shuntClass = 5591880;

        [TestMethod]
        public void Test_FanDeviceType_KeepsReadTypeAfterAttributeChange()
        {
            // As a new fan is made with the type the user asked for.
            var factory = new ProductFactory();
            var fan = (FanProduct)factory.GetProductTemplate(fanClass);
            fan.ID = "FAN-EXTRACT-1";
            fan.Name = "FAN-EXTRACT-1";
            fan.FanDeviceType = FanProduct.DeviceType.EXTRACT;
            Assert.IsTrue(QbaseController.CreateProduct(fan, true));

            // As the fan editor's type buttons change it: the attribute takes the new type first,
            // FanDeviceType still gives the type read until the editor sets it.
            Reopen();
            var read = (FanProduct)factory.GetProductTemplate(fanClass);
            QbaseController.ReadProduct(fanClass, fan.ID, read, true);
            read.Attributes["deviceType"].SetValue(FanProduct.DeviceType.DUCTFAN.ToString());
            Assert.AreEqual(FanProduct.DeviceType.EXTRACT, read.FanDeviceType);
            read.FanDeviceType = FanProduct.DeviceType.DUCTFAN;
            Assert.IsTrue(QbaseController.SaveProduct(read, true, true));

            Reopen();
            QbaseController.ReadProduct(fanClass, fan.ID, read, true);
            Assert.AreEqual(FanProduct.DeviceType.DUCTFAN, read.FanDeviceType);
        }

        [TestMethod]
        public void Test_SaveVariant_WithoutId()
        {
            // As the conversion to sizing mode 2 saves the variants it makes from the template,
            // without ids, beside the product's stored ones.
            Product product = new ProductFactory().GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-CASSETTE-600", product, true);
            List<string> storedIds = product.Variants.Select(variant => variant.ID).ToList();
            var newVariants = new List<Variant>();
            foreach (string name in new[] { "FCC-600-6P", "FCC-600-8P" })
            {
                Variant variant = new VariantFactory().GetVariantTemplate(4408899, product);
                variant.Name = name;
                Assert.IsTrue(QbaseController.SaveVariant(variant, true));
                newVariants.Add(variant);
            }
            Assert.IsTrue(newVariants.All(variant => variant.ID != null && !storedIds.Contains(variant.ID)));
            Assert.AreNotEqual(newVariants[0].ID, newVariants[1].ID);

            Reopen();
            QbaseController.ReadProduct(4408899, "FC-CASSETTE-600", product, true);
            CollectionAssert.AreEquivalent(storedIds.Concat(newVariants.Select(variant => variant.ID)).ToList(), product.Variants.Select(variant => variant.ID).ToList());
            Assert.AreEqual("FCC-600-2P", product.Variants.Single(variant => variant.ID == "FCC-600-2P").Name);
            Assert.AreEqual("FCC-600-8P", product.Variants.Single(variant => variant.ID == newVariants[1].ID).Name);
        }

        [TestMethod]
        public void Test_ShuntPipeConnectionInfo_ReadBack()
        {
            // As the shunt editor writes the functions of the pipe connections into the product.
            var factory = new ProductFactory();
            Product shunt = factory.GetProductTemplate(shuntClass);
            shunt.ID = "SHUNT-1";
            shunt.Name = "SHUNT-1";
            var connections = new object[]
            {
                new QpdPipeConnectionInfo { connId = 301, subItemId = 1, functionId = 10, dn = 25 },
                new QpdPipeConnectionInfo { connId = 302, subItemId = 1, functionId = 11, dn = 25 }
            };
            Assert.IsTrue(shunt.TryGetAttribute("qpdPipeConnectionInfo", out ProductAttribute attribute));
            attribute.SetValue(connections);
            Assert.IsTrue(QbaseController.CreateProduct(shunt, true));

            Reopen();
            Product read = factory.GetProductTemplate(shuntClass);
            QbaseController.ReadProduct(shuntClass, shunt.ID, read, true);
            Assert.IsTrue(read.TryGetAttribute("qpdPipeConnectionInfo", out ProductAttribute readAttribute));
            CollectionAssert.AreEqual(connections, ((object[])readAttribute.GetValue<object>()).OfType<QpdPipeConnectionInfo>().ToArray());
        }

        [TestMethod]
        public void Test_ShuntElectConnDimData_SavedOnProduct()
        {
            // As the shunt editor's power supply stores new connection data through its template
            // variant, which shares the product's attributes and is never stored.
            var factory = new ProductFactory();
            Product shunt = factory.GetProductTemplate(shuntClass);
            shunt.ID = "SHUNT-2";
            shunt.Name = "SHUNT-2";
            Assert.IsTrue(QbaseController.CreateProduct(shunt, true));
            Variant template = new VariantFactory().GetVariantTemplate(shuntClass, shunt);
            template.Attributes = shunt.Attributes;
            template.Attributes["qpdElectConnDimData"].SetValue(new QpdElectConnDimData { connId = 7, voltage = 230 });

            Assert.IsTrue(QbaseController.SaveAttribute(template, new List<string> { "qpdElectConnDimData" }));
            Reopen();
            Product read = factory.GetProductTemplate(shuntClass);
            QbaseController.ReadProduct(shuntClass, shunt.ID, read, true);
            var stored = (QpdElectConnDimData)read.Attributes["qpdElectConnDimData"].GetValue<object>();
            Assert.AreEqual(7, stored.connId);
            Assert.AreEqual(230f, stored.voltage);
        }
    }
}
