/*
 * Runs the database jobs against the test database behind the inherited QbaseController, and
 * checks each result by reading it back after Reopen. Several tests first build a separate .qpd
 * file in the temp folder through a controller of its own. They fill that file, close it, and only
 * then copy or merge from it, or open it for reading. The exact counts and ids asserted rest on
 * the fixture content named in the class summary, together with FC-DUCT-900 and its variant
 * FCD-900-S.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MCDatabaseController.Models;
using MCDatabaseController;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Qbase;

namespace MCDatabaseControllerTest
{
    /// <summary>
    /// The database jobs of the program's menu and dialogs: groups, 3D models copied from another
    /// file, the purges of unused models and orphan variants, a new database with its header, and
    /// products merged from another file.
    /// Generic.qpd has the used model FC-CASSETTE (of FC-CASSETTE-600), the unused FC-CASSETTE-OLD
    /// and the variant FCC-400-2P of a product it doesn't have.
    /// </summary>
    [TestClass]
    public class DatabaseJobsTests : BaseTestClass
    {
        /// <summary>
        /// Groups are stored under this class, so ReadAllIDs and ReadGroup take it to list and find
        /// them.
        /// </summary>
        private const uint groupClass = Ecid.ecidLSymbol;

        [TestMethod]
        public void Test_Groups_SaveAndReadBack()
        {
            // Each group starts from the factory's template, so it already has its localized
            // description entries and attributes.
            var factory = new GroupFactory();
            Group parent = factory.GetGroupTemplate();
            // The child's number is asked for only after the parent is created, so the check that
            // the two numbers differ shows that CreateGroup takes its number out of the free ones.
            parent.IDNumber = QbaseController.FindFirstFreeGroupNumber();
            parent.Name = "Air terminals";
            Assert.IsTrue(QbaseController.CreateGroup(parent));

            Group child = factory.GetGroupTemplate();
            child.IDNumber = QbaseController.FindFirstFreeGroupNumber();
            Assert.AreNotEqual(parent.IDNumber, child.IDNumber);
            child.ParentGroupIDNumber = parent.IDNumber;
            // Writes into the template's existing entry for language 2001; First throws if the
            // template has none.
            child.LocalizedDescriptions.First(d => d.LanguageCodeShort == 2001).Description = "Ceiling diffusers";
            Assert.IsTrue(QbaseController.CreateGroup(child));
            // Creating the same group again returns false; changes to an existing group go through
            // SaveGroup instead.
            Assert.IsFalse(QbaseController.CreateGroup(child));
            child.Name = "Ceiling";
            Assert.IsTrue(QbaseController.SaveGroup(child));

            Reopen();
            Dictionary<string, uint> ids = QbaseController.ReadAllIDs(groupClass, null);
            Assert.IsTrue(ids.ContainsKey(parent.ID) && ids.ContainsKey(child.ID));
            Group read = factory.GetGroupTemplate();
            Assert.IsTrue(QbaseController.ReadGroup(groupClass, child.ID, read));
            Assert.AreEqual("Ceiling", read.Name);
            // The parent link set through ParentGroupIDNumber reads back as the long attribute
            // qpdOwnerGroupID.
            Assert.AreEqual(parent.IDNumber, read.Attributes["qpdOwnerGroupID"].GetValue<long>());
            Assert.AreEqual("Ceiling diffusers", read.LocalizedDescriptions.First(d => d.LanguageCodeShort == 2001).Description);
        }

        [TestMethod]
        public void Test_Groups_RemoveGroupWithItsSubGroup()
        {
            // As the grouping dialog removes a group together with its sub-group: the sub-group
            // passed still names the group removed first.
            var factory = new GroupFactory();
            Group parent = factory.GetGroupTemplate();
            parent.IDNumber = QbaseController.FindFirstFreeGroupNumber();
            Assert.IsTrue(QbaseController.CreateGroup(parent));
            Group child = factory.GetGroupTemplate();
            child.IDNumber = QbaseController.FindFirstFreeGroupNumber();
            child.ParentGroupIDNumber = parent.IDNumber;
            Assert.IsTrue(QbaseController.CreateGroup(child));
            // Puts FC-DUCT-900 into the child group through the product's owner attribute, saved
            // on its own with SaveAttribute.
            Product duct = QbaseController.ReadLightProducts(4408899).Single(p => p.ID == "FC-DUCT-900");
            duct.Attributes["qpdOwnerGroupId"].SetValue(child.IDNumber);
            Assert.IsTrue(QbaseController.SaveAttribute(duct, new List<string> { "qpdOwnerGroupId" }));

            // The parent goes first and the child second, while the child still names the removed
            // parent; both removals must return true.
            Assert.IsTrue(QbaseController.RemoveGroup(parent));
            Assert.IsTrue(QbaseController.RemoveGroup(child));

            Reopen();
            Product read = QbaseController.ReadLightProducts(4408899).Single(p => p.ID == "FC-DUCT-900");
            // After the child's removal the product's owner attribute reads 0.
            Assert.AreEqual(0L, read.Attributes["qpdOwnerGroupId"].GetValue<long>());
            Assert.IsFalse(QbaseController.ReadAllIDs(groupClass, null).ContainsKey(child.ID));
        }

        [TestMethod]
        public void Test_Attachments_CopyFromAnotherFile()
        {
            // The source file is created with the flag true, as the other tests do when they make
            // a file.
            string sourcePath = Path.Combine(Path.GetTempPath(), "AttachmentSource.qpd");
            var source = new QbaseController(sourcePath, true, null, null);
            Product fan = new ProductFactory().GetProductTemplate(4277825);
            fan.ID = "SOURCE-FAN";
            // The fan names its model through QMODEL_RENDER_ID; SOURCE-OTHER-MODEL is named by no
            // product.
            fan.Attributes["QMODEL_RENDER_ID"].SetValue("SOURCE-FAN-MODEL");
            Assert.IsTrue(source.CreateProduct(fan, false));
            byte[] model = { 1, 2, 3, 4 };
            source.SetAttachment((uint)CONSTANS.PRODUCT_ATTACH_OBJ_TYPE.QMODEL, "SOURCE-FAN-MODEL", new MemoryStream(model));
            source.SetAttachment((uint)CONSTANS.PRODUCT_ATTACH_OBJ_TYPE.QMODEL, "SOURCE-OTHER-MODEL", new MemoryStream(new byte[] { 9 }));

            // The copy takes only the models named by products of class 4277825 with the axial fan
            // type. Of the two models in the source that is one, SOURCE-FAN-MODEL. It reads from
            // the source's open file, so the source is closed only after the copy.
            int copied = QbaseController.CopyAttachmentsFrom(source.CurrentQBaseFile, 4277825, FanProduct.UserDeviceType.AxialFan, false);
            source.CloseQbaseFile();

            Assert.AreEqual(1, copied);
            MemoryStream stream = null;
            // Get3DGeometry fills the ref stream with the stored bytes, compared here byte by byte
            // with 1, 2, 3, 4.
            Assert.IsTrue(QbaseController.Get3DGeometry("SOURCE-FAN-MODEL", ref stream));
            CollectionAssert.AreEqual(model, stream.ToArray());
            Assert.IsFalse(QbaseController.Get3DGeometry("SOURCE-OTHER-MODEL", ref stream));
            var axialFanModels = new List<string>();
            // ReadQmodelAttachments filters by class and device type, so the same model is listed
            // for the axial fan and not for the centrifugal fan.
            QbaseController.ReadQmodelAttachments(axialFanModels, 4277825, FanProduct.UserDeviceType.AxialFan);
            var otherFanModels = new List<string>();
            QbaseController.ReadQmodelAttachments(otherFanModels, 4277825, FanProduct.UserDeviceType.CentrifugalFan);
            CollectionAssert.AreEqual(new[] { "SOURCE-FAN-MODEL" }, axialFanModels);
            Assert.AreEqual(0, otherFanModels.Count);
        }

        [TestMethod]
        public void Test_PurgeUnusedModels()
        {
            // A fan names its back-draft damper's model apart from its own.
            Product fan = new ProductFactory().GetProductTemplate(4277825);
            fan.ID = "PURGE-FAN";
            // fanBackDraftQmodelId counts as a use of its model just as QMODEL_RENDER_ID does.
            fan.Attributes["fanBackDraftQmodelId"].SetValue("FAN-BACKDRAFT");
            Assert.IsTrue(QbaseController.CreateProduct(fan, false));
            QbaseController.SetAttachment((uint)CONSTANS.PRODUCT_ATTACH_OBJ_TYPE.QMODEL, "FAN-BACKDRAFT", new MemoryStream(new byte[] { 1 }));

            var used = new SortedSet<string>();
            var unused = new SortedSet<string>();
            var missing = new SortedSet<string>();
            // The sorted sets list ids in ordinal order, so used compares as FAN-BACKDRAFT,
            // FC-CASSETTE. Nothing names a model that is absent, so missing stays empty.
            QbaseController.CheckQmodelAttachments(used, unused, missing);
            CollectionAssert.AreEqual(new[] { "FAN-BACKDRAFT", "FC-CASSETTE" }, used.ToList());
            CollectionAssert.AreEqual(new[] { "FC-CASSETTE-OLD" }, unused.ToList());
            Assert.AreEqual(0, missing.Count);
            // Removes the one unused model, FC-CASSETTE-OLD, and returns the count removed.
            Assert.AreEqual(1, QbaseController.RemoveUnusedAttachments(unused));

            // The purge then copies all data into a new file, which replaces the database.
            string compactPath = Path.Combine(Path.GetTempPath(), "CompactDatabase.qpd");
            var compact = new QbaseController(compactPath, true, null, null);
            compact.CopyAllDataFrom(QbaseController.CurrentQBaseFile);
            compact.CloseQbaseFile();
            // The copy is reopened with the one-argument constructor before it is read.
            compact = new QbaseController(compactPath);
            used.Clear();
            unused.Clear();
            // Passing null for the missing set is accepted when only used and unused are wanted.
            compact.CheckQmodelAttachments(used, unused, null);
            int compactProducts = compact.ReadLightProducts(4408899).Count();
            compact.CloseQbaseFile();

            CollectionAssert.AreEqual(new[] { "FAN-BACKDRAFT", "FC-CASSETTE" }, used.ToList());
            Assert.AreEqual(0, unused.Count);
            // Equal counts of class 4408899 in both files show that CopyAllDataFrom kept the
            // products as well as the models.
            Assert.AreEqual(QbaseController.ReadLightProducts(4408899).Count(), compactProducts);
        }

        [TestMethod]
        public void Test_PurgeOrphanVariants()
        {
            // The result maps each orphan variant's id to its class id.
            Dictionary<string, uint> orphans = QbaseController.FindVariantsWithoutParent();
            Assert.AreEqual(1, orphans.Count);
            Assert.AreEqual(4408899u, orphans["FCC-400-2P"]);
            Assert.AreEqual(1, QbaseController.PurgeVariantsWithoutParent());

            Reopen();
            Assert.AreEqual(0, QbaseController.FindVariantsWithoutParent().Count);
            Product cassette = new ProductFactory().GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-CASSETTE-600", cassette, false);
            // The purge leaves the cassette's own two variants in place.
            Assert.AreEqual(2, cassette.Variants.Count);
        }

        [TestMethod]
        public void Test_NewDatabaseWithHeader()
        {
            // As the program makes a new database: a controller makes the file, the program opens
            // it, the first controller writes the new database and closes, the program writes the
            // header.
            string path = Path.Combine(Path.GetTempPath(), "NewDatabase.qpd");
            // The creator makes the file and reports IsInitialized; the program's controller opens
            // the same path before the creator writes the new database.
            var creator = new QbaseController(path, true, null, null);
            Assert.IsTrue(creator.IsInitialized);
            var program = new QbaseController(path, false, null, null);
            Assert.IsTrue(creator.CreateNewDatabase());
            creator.CloseQbaseFile();
            // Seeding each field with "-" lets the next check show that ReadFileHeader overwrote
            // the manufacturer with an empty string.
            string manufacturer = "-", abbreviation = "-", weblink = "-", password = "-", location = "-", version = "-";
            Assert.IsTrue(program.ReadFileHeader(ref manufacturer, ref abbreviation, ref weblink, ref password, ref location, out bool isLocal, ref version));
            Assert.AreEqual(string.Empty, manufacturer);
            var header = new MCDatabaseHeader { ProductInfo = "GarnoNex 1.0", VersionID = "2021060", Manufacturer = "Acme", ManufacturerABBR = "ACM", Weblink = "www.acme.example", DatabasePassword = "secret" };
            // The header is written through the program's controller after the creator has closed.
            Assert.IsTrue(program.UpdateFileHeader(header));
            program.CloseQbaseFile();

            // Read back as the database defaults are.
            var file = new CQbaseFile();
            // Opened straight through CQbaseFile, without creating it, and wrapped in a
            // controller, as the database defaults read it.
            file.openDatabase(null, path, false);
            var reader = new QbaseController(file, null);
            // A database made this way is not a project file.
            Assert.IsFalse(reader.IsProjectQPD());
            Assert.IsTrue(reader.ReadFileHeader(ref manufacturer, ref abbreviation, ref weblink, ref password, ref location, out isLocal, ref version));
            int products = reader.ReadLightProducts().Count();
            file.closeDatabase();

            // Manufacturer, abbreviation, weblink, password and version are checked in one string;
            // ProductInfo is not read back through ReadFileHeader.
            Assert.AreEqual("Acme|ACM|www.acme.example|secret|2021060", string.Join("|", manufacturer, abbreviation, weblink, password, version));
            Assert.AreEqual(0, products);
        }

        [TestMethod]
        public void Test_MergeProductsFromAnotherFile()
        {
            // The other database: a newer FC-CASSETTE-600 with one variant of its own, and a
            // product the test database doesn't have.
            string externalPath = Path.Combine(Path.GetTempPath(), "MergeSource.qpd");
            var source = new QbaseController(externalPath, true, null, null);
            // FC-CASSETTE-600 is also in the test database and so takes the replace path;
            // FC-WALL-500 is not and so takes the create path.
            source.CreateProduct(NewFanCoil("FC-CASSETTE-600", "Cassette fan coil 600 (2021)", "FCC-600-EXT"), false);
            source.CreateProduct(NewFanCoil("FC-WALL-500", "Wall fan coil 500", "FCW-500-1"), false);
            source.CloseQbaseFile();

            // As MergeManager does: both files opened through CQbaseFile beside the program's own
            // controller, the conflicting product replaced and the other created on a worker
            // thread, each saved through the program's controller.
            var currentFile = new CQbaseFile();
            // The test database is found three folders above the test binary's base directory.
            currentFile.openDatabase(null, AppDomain.CurrentDomain.BaseDirectory + @"\..\..\..\Databases\TestDatabase.qpd", false);
            var current = new QbaseController(currentFile, null);
            var externalFile = new CQbaseFile();
            externalFile.openDatabase(null, externalPath, false);
            var external = new QbaseController(externalFile, null);
            // The current file's products are listed before the worker starts, so the
            // replace-or-create choice rests on this snapshot.
            List<Product> currentProducts = current.ReadLightProducts(4408899).ToList();
            List<Product> selected = external.ReadLightProducts(4408899).ToList();
            Task.Run(() =>
            {
                foreach (Product product in selected)
                {
                    // A product conflicts only when its id matches one already in the current
                    // file.
                    if (currentProducts.Any(x => x.ID == product.ID))
                    {
                        // The stored product's variants are read into the object first, so each
                        // can be removed from the current file. Only then is the object
                        // overwritten with the external product. Without the removal the
                        // cassette's two old variants would remain beside FCC-600-EXT.
                        current.ReadProductWithLightVariants(product.ClassID, product.ID, product);
                        product.Variants.ForEach(variant => current.RemoveProduct(variant));
                        external.ReadProduct(product.ClassID, product.ID, product);
                    }
                    else
                    {
                        // A new product is read whole from the external file and created in the
                        // current one.
                        external.ReadProduct(product.ClassID, product.ID, product);
                        current.CreateProduct(product, false);
                    }
                    // Both paths end with a save through the inherited controller, not through
                    // current.
                    QbaseController.SaveProduct(product, false, true);
                }
            }).Wait();
            externalFile.closeDatabase();
            currentFile.closeDatabase();

            Reopen();
            // The cassette is replaced and the wall unit added; FC-DUCT-900 is untouched. The
            // fixture's orphan variant has no product, so it does not appear in this list.
            CollectionAssert.AreEquivalent(new[] { "FC-CASSETTE-600", "FC-DUCT-900", "FC-WALL-500" }, QbaseController.ReadLightProducts(4408899).Select(x => x.ID).ToList());
            Product cassette = new ProductFactory().GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-CASSETTE-600", cassette, false);
            Assert.AreEqual("Cassette fan coil 600 (2021)", cassette.Name);
            CollectionAssert.AreEqual(new[] { "FCC-600-EXT" }, cassette.Variants.Select(x => x.ID).ToList());
            Product wall = new ProductFactory().GetProductTemplate(4408899);
            Assert.IsTrue(QbaseController.ReadProduct(4408899, "FC-WALL-500", wall, false));
            CollectionAssert.AreEqual(new[] { "FCW-500-1" }, wall.Variants.Select(x => x.ID).ToList());
        }

        /// <summary>
        /// A fan coil in sizing mode 2 with one variant.
        /// </summary>
        private static Product NewFanCoil(string id, string name, string variantId)
        {
            // The template gives the class's attributes, so QMODEL_SIZING_MODE exists to be set.
            Product product = new ProductFactory().GetProductTemplate(4408899);
            product.ID = id;
            product.Name = name;
            product.TryGetAttribute("QMODEL_SIZING_MODE", out ProductAttribute sizingMode);
            // The sizing mode is stored as a short, here 2.
            sizingMode.SetValue((short)2);
            // The variant template is made for this class and product, then added to the product's
            // variants.
            Variant variant = new VariantFactory().GetVariantTemplate(4408899, product);
            variant.ID = variantId;
            variant.Name = variantId;
            product.Variants.Add(variant);
            return product;
        }

        [TestMethod]
        public void Test_CopyProduct_IntoAnotherClass()
        {
            var factory = new ProductFactory();
            // The stop valve is created whole, with one variant SV-15, in class 5461576.
            Product valve = factory.GetProductTemplate(5461576);
            valve.ID = "STOP-VALVE-15";
            valve.Name = "STOP-VALVE-15";
            Variant size = new VariantFactory().GetVariantTemplate(5461576, valve);
            size.ID = "SV-15";
            size.Name = "SV-15";
            valve.Variants.Add(size);
            Assert.IsTrue(QbaseController.CreateProduct(valve, true));

            // As the copy dialog copies a stop valve into the other valves: the product is read
            // whole, cloned into the class without its technical data, set up for the class and
            // created beside the original.
            Product original = factory.GetProductTemplate(5461576);
            QbaseController.ReadProduct(5461576, valve.ID, original, true);
            // The clone goes to class 6248008 and leaves out the Tec and VariantAttribute
            // datasets.
            Product copy = original.Clone(null, 6248008, new List<Dataset> { Dataset.Tec, Dataset.VariantAttribute });
            // The class's create-time setup gives the copy new ids. The later checks show new ids
            // for the product and its variant, while both keep their names.
            copy.ProductSpecificInitializationOnCreate(false, QbaseController);
            Assert.IsTrue(QbaseController.CreateProduct(copy, true));

            Reopen();
            Product read = QbaseController.ReadLightProducts(6248008).Single();
            Assert.IsInstanceOfType(read, typeof(OtherValveProduct));
            Assert.AreNotEqual(valve.ID, read.ID);
            Assert.AreEqual("STOP-VALVE-15", read.Name);
            QbaseController.ReadProduct(6248008, read.ID, read, true);
            Assert.AreEqual("SV-15", read.Variants.Single().Name);
            Assert.AreNotEqual("SV-15", read.Variants.Single().ID);
            QbaseController.ReadProduct(5461576, valve.ID, original, true);
            // The original's variant keeps its id SV-15 after the copy is created.
            Assert.AreEqual("SV-15", original.Variants.Single().ID);
        }

        [TestMethod]
        public void Test_Choose3DGeometry()
        {
            // The program names the product's model by the setting AttributeID_Model_Attachement.
            Product duct = new ProductFactory().GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-DUCT-900", duct, true);
            // The program's model setting is an attribute of the product read in full.
            Assert.IsTrue(duct.TryGetAttribute("AttributeID_Model_Attachement", out ProductAttribute model));
            model.SetValue("FC-CASSETTE-OLD");
            Assert.IsTrue(QbaseController.SaveProduct(duct, true, true));

            Reopen();
            Product read = QbaseController.ReadLightProducts(4408899).Single(p => p.ID == "FC-DUCT-900");
            // The name written into the setting comes back through QMODEL_RENDER_ID of the light
            // product.
            Assert.AreEqual("FC-CASSETTE-OLD", read.Attributes["QMODEL_RENDER_ID"].GetValue<string>());
        }

        [TestMethod]
        public void Test_Replace3DGeometry_AcrossProducts()
        {
            // As the update of 3D geometry: the light products naming the old model get the new one.
            string renderId = nameof(HVAC_PARAMETER.QMODEL_RENDER_ID);
            // ReadLightProducts without a class reads every class, so all users of the old model
            // are found.
            List<Product> users = QbaseController.ReadLightProducts()
                .Where(p => "FC-CASSETTE".Equals(p.Attributes[renderId].GetValue<string>())).ToList();
            Assert.AreEqual("FC-CASSETTE-600", users.Single().ID);
            users[0].Attributes[renderId].SetValue("FC-CASSETTE-OLD");
            // Only the render id is written back; the product's other values stay as stored.
            Assert.IsTrue(QbaseController.SaveAttribute(users[0], new List<string> { renderId }));

            Reopen();
            var used = new SortedSet<string>();
            var unused = new SortedSet<string>();
            QbaseController.CheckQmodelAttachments(used, unused, null);
            // After the switch FC-CASSETTE-OLD is the one used and FC-CASSETTE becomes unused; no
            // other fixture product names a model.
            CollectionAssert.AreEqual(new[] { "FC-CASSETTE-OLD" }, used.ToList());
            CollectionAssert.AreEqual(new[] { "FC-CASSETTE" }, unused.ToList());
        }

        [TestMethod]
        public void Test_ProductDescription_EditAndSave()
        {
            // A language without a stored description is there to be typed into (empty, not
            // null), and what is typed is saved with the product.
            Product duct = new ProductFactory().GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-DUCT-900", duct, true);
            // FC-DUCT-900 has no stored Finnish description, so this entry reads as an empty
            // string.
            LocalizedDescription finnish = duct.LocalizedDescriptions.Single(d => d.LanguageCodeShort == 2002);
            Assert.AreEqual(string.Empty, finnish.Description);
            finnish.Description = "Kanavapuhallinkonvektori";
            Assert.IsTrue(QbaseController.SaveProduct(duct, true, true));

            Reopen();
            Product read = new ProductFactory().GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-DUCT-900", read, true);
            Assert.AreEqual("Kanavapuhallinkonvektori", read.LocalizedDescriptions.Single(d => d.LanguageCodeShort == 2002).Description);
        }

        [TestMethod]
        public void Test_ReadProduct_IntoAnObjectHoldingOtherValues()
        {
            // As the merge's replace: the object that held one product (with an edit of its own)
            // is read from the file as another, and holds only what the file holds for that one.
            Product product = new ProductFactory().GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-CASSETTE-600", product, false);
            // This edit is made on the object only and never saved, so the next read must replace
            // it.
            product.MarketAreaWebLinks[0].WebLink = "www.cassette.example";
            Assert.IsTrue(QbaseController.ReadProduct(4408899, "FC-DUCT-900", product, false));

            // Each value that the duct does not store reads as null or an empty string, not as the
            // cassette's. Its variants are the duct's single FCD-900-S.
            Assert.AreEqual("Ducted fan coil 900", product.Name);
            Assert.IsNull(product.Attributes[nameof(HVAC_PARAMETER.QMODEL_RENDER_ID)].Value);
            Assert.IsNull(product.Attributes[nameof(ProductGeneralAttrConstants.EXCLUDE_APPLICATION)].Value);
            Assert.AreEqual(string.Empty, product.LocalizedDescriptions.Single(d => d.LanguageCodeShort == 2001).Description);
            Assert.AreEqual(string.Empty, product.MarketAreaWebLinks[0].WebLink);
            CollectionAssert.AreEqual(new[] { "FCD-900-S" }, product.Variants.Select(x => x.ID).ToList());
        }

        [TestMethod]
        public void Test_LocalProductCode_EditAndSave()
        {
            // As the codes and web links view: a local code typed for a market area makes the
            // product differ from the stored one and is saved with it.
            var factory = new ProductFactory();
            Product duct = factory.GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-DUCT-900", duct, true);
            Product stored = factory.GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-DUCT-900", stored, true);
            // Two reads of the same product: one to edit, one kept as stored for the comparison.
            MarketAreaWebLink finland = duct.MarketAreaWebLinks.Single(l => l.MarketAreaCodeString == "FIN");
            finland.Code = "FCD-900-FI";
            // IsValueEqual sees the new code as a difference from the stored link.
            Assert.IsFalse(finland.IsValueEqual(stored.MarketAreaWebLinks.Single(l => l.MarketAreaCodeString == "FIN")));
            Assert.IsTrue(QbaseController.SaveProduct(duct, true, true));

            Reopen();
            Product read = factory.GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-DUCT-900", read, true);
            Assert.AreEqual("FCD-900-FI", read.MarketAreaWebLinks.Single(l => l.MarketAreaCodeString == "FIN").Code);
        }

        [TestMethod]
        public void Test_NewProduct_CarriesTheManufacturer()
        {
            // As the database defaults set the manufacturer on the open controller before a
            // product is created.
            QbaseController.Manufacturer = "Acme";
            QbaseController.ManufacturerABBR = "ACM";
            Assert.IsTrue(QbaseController.CreateProduct(NewFanCoil("FC-WALL-500", "Wall fan coil 500", "FCW-500-1"), true));

            Reopen();
            Product read = new ProductFactory().GetProductTemplate(4408899);
            QbaseController.ReadProduct(4408899, "FC-WALL-500", read, true);
            Assert.AreEqual("Acme", read.Attributes[nameof(QbaseInternalAttributeID.ProductMainmanufacturer)].GetValue<string>());
            Assert.AreEqual("ACM", read.Attributes[nameof(ProductAttributeId.ManufacturerABBR)].GetValue<string>());
        }
    }
}
