/*
 * Unit tests for product attribute equality, attribute-to-element name tables, culture names,
 * filling and validating fan and climate beam products from test XML, version ID comparison, and
 * XML schema conformance. Each test builds its objects from ProductFactory or VariantFactory
 * templates and signals failure by throwing an exception rather than through Assert. The static
 * helpers at the end find the Imports folder relative to the working directory, build file paths
 * from it, and validate XDocuments against XSD files. Test XML is loaded again on every property
 * access, so no element tree is shared between tests.
 */
using System;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Variants;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MCDatabaseControllerTest.Models.Products;
using MCDatabaseController.Models.Products;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.QbaseHandlers;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;
using System.Threading;

namespace MCDatabaseControllerTest
{
    [TestClass]
    public class FillAndValidationTests : BaseTestClass
    {
        /// <summary>
        /// Test the extended overrided operator ==/Equals for an instance of ProductAttribute (MCDatabaseController).
        /// It tests the appropriate handling of primitive types.
        /// </summary>
        [TestMethod]
        public void Test_ProductAttributeEquals_BasicValuesAndPrimitives()
        {
            // The boxed floats are checked first, so a failure can be told apart from a failure in
            // ProductAttribute.Equals: boxed Equals compares values, and 1 must differ from 2.
            object value1 = (float)1;
            object value2 = (float)2;
            if (value1.Equals(value2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }

            value2 = (float)1;
            if (!value1.Equals(value2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }

            // Both attributes have the same ID, name and null StructureType, so only the stored
            // value can make them unequal.
            ProductAttribute p1 = new ProductAttribute() { AttributeID = (short)(100), AttributeName = "Test", StructureType = null };
            p1.SetValue<float>(1);

            ProductAttribute p2 = new ProductAttribute() { AttributeID = (short)(100), AttributeName = "Test", StructureType = null };
            p2.SetValue<float>(1);

            if (!p1.Equals(p2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }

            // Only p2's value changes here; every other field stays equal, so this check isolates
            // value comparison.
            p2.SetValue<float>(2);

            if (p1.Equals(p2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }
        }

        /// <summary>
        /// Test the extended overrided operator ==/Equals for an instance of ProductAttribute (MCDatabaseController).
        /// It tests the appropriate handling of primitive array and list types.
        /// </summary>
        [TestMethod]
        public void Test_ProductAttributeEquals_ArraysAndLists()
        {
            List<int> l1 = new List<int>() { 0, 1, 2, 3 };
            List<int> l2 = new List<int>() { 0, 1, 2, 3 };
            List<int> l3 = new List<int>() { 0, 2, 4, 6 };

            // Three cases follow: the same list instance (l1 in both), a separate list with equal
            // contents (l2), and a list with different contents (l3). The second case passes only
            // if list values are compared element by element rather than by reference.
            ProductAttribute p1 = new ProductAttribute() { AttributeID = (short)(100), AttributeName = "Test", StructureType = null };
            p1.SetValue<List<int>>(l1);
            ProductAttribute p2 = new ProductAttribute() { AttributeID = (short)(100), AttributeName = "Test", StructureType = null };
            p2.SetValue<List<int>>(l1);

            if (!p1.Equals(p2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }

            p2.SetValue<List<int>>(l2);
            if (!p1.Equals(p2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }

            p2.SetValue<List<int>>(l3);
            if (p1.Equals(p2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }

            // a1, a2 and a3 are plain objects, so they can only equal themselves; l4 and l5 hold
            // the same two instances in the same order.
            object a1 = new object();
            object a2 = new object();
            object a3 = new object();
            object a4 = "test";
            List<object> l4 = new List<object>();
            l4.Add(a1);
            l4.Add(a2);
            List<object> l5 = new List<object>();
            l5.Add(a1);
            l5.Add(a2);

            ProductAttribute p3 = new ProductAttribute() { AttributeID = (short)(100), AttributeName = "Test", StructureType = null };
            p3.SetValue<List<object>>(l4);
            p2 = new ProductAttribute() { AttributeID = (short)(100), AttributeName = "Test", StructureType = null };
            p2.SetValue<List<object>>(l5);

            if (!p3.Equals(p2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }

            // l5 changes after SetValue, so these checks expect p2 to see the change. The first
            // check makes the counts differ (2 against 3).
            l5.Add(a3);
            if (p3.Equals(p2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }

            // Here the count is again 2, but the second element is a string and not a2, so the
            // attributes must differ element-wise.
            l5.Clear();
            l5.Add(a1);
            l5.Add(a4);
            if (p3.Equals(p2))
            {
                throw new Exception("ProductAttribute Equals doesn't work");
            }
        }

        /// <summary>
        /// Test the extended overrided operator ==/Equals for an instance of ProductAttribute (MCDatabaseController).
        /// It tests the appropriate handling of complex types.
        /// </summary>
        [TestMethod]
        public void Test_ProductAttributeEquals_ComplexObjects()
        {
            // Both are C# string literals with the same text, so they are interned and refer to
            // the same string instance.
            object a1 = "test";
            object a2 = "test";

            ProductAttribute p1 = new ProductAttribute() { AttributeID = (short)(100), AttributeName = "Test", StructureType = null };
            p1.SetValue<object>(a1);
            ProductAttribute p2 = new ProductAttribute() { AttributeID = (short)(100), AttributeName = "Test", StructureType = null };
            p2.SetValue<object>(a2);

            if (!p1.Equals(p2))
            {
                throw new Exception();
            }

            // d1 and d2 are separate instances with the same field values, so equality must rest
            // on the fields of AirDeviceDimData.
            object d1 = new AirDeviceDimData() { Fnc = 110, d1 = 120, d2 = 80, dpmin = 10000, dpmax = 20000, qvmin = 8, qvmax = 20 };
            p1.SetValue<object>(d1);
            object d2 = new AirDeviceDimData() { Fnc = 110, d1 = 120, d2 = 80, dpmin = 10000, dpmax = 20000, qvmin = 8, qvmax = 20 };
            p2.SetValue<object>(d2);

            if (!p1.Equals(p2))
            {
                throw new Exception();
            }

            (d2 as AirDeviceDimData).Fnc = 10;
            // Fnc on d2 is changed after SetValue, so this check expects p2 to see the change;
            // only Fnc differs from d1.
            if (p1.Equals(p2))
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Tests that the derived class can override some of the base classes AIDToElemNames and add new ones.
        /// </summary>
        [TestMethod]
        public void Test_DerivedInitAIDToElemNames()
        {
            // The derived table must be strictly larger than the base table and than the
            // additional entries alone. This shows that it merges both and does not replace one
            // with the other.
            DerivedFanProduct derivedProduct = new DerivedFanProduct();

            Dictionary<short, string> basDict = derivedProduct.GetBaseAIDToElemNames();
            Dictionary<short, string> aidDict = derivedProduct.GetAIDToElemNames();

            if (basDict.Count >= aidDict.Count)
            {
                throw new Exception("Initialization of AIDToElemNames in derived class failed");
            }

            if (aidDict.Count <= DerivedFanProduct.AdditionalAIDToElemNames.Count)
            {
                throw new Exception("Initialization of AIDToElemNames in derived class failed");
            }

            // Indexing aidDict throws KeyNotFoundException if a key is missing, so these loops
            // also fail the test when an additional or overriding entry was not added.
            foreach (KeyValuePair<short, string> pair in DerivedFanProduct.AdditionalAIDToElemNames)
            {
                if (aidDict[pair.Key] != DerivedFanProduct.AdditionalAIDToElemNames[pair.Key])
                {
                    throw new Exception("Initialization of AIDToElemNames in derived class failed");
                }
            }

            foreach (KeyValuePair<short, string> pair in DerivedFanProduct.OverrideAIDToElemNames)
            {
                if (aidDict[pair.Key] != DerivedFanProduct.OverrideAIDToElemNames[pair.Key])
                {
                    throw new Exception("Initialization of AIDToElemNames in derived class failed");
                }
            }
        }

        /// <summary>
        /// Tests that all locale names are valid culture names. Checks products and variants.
        /// </summary>
        [TestMethod]
        public void Test_LocaleNames()
        {
            // CultureInfo.GetCultures(AllCultures) lists every culture the runtime knows, and each
            // mapped locale name must match one of their Name values exactly.
            DerivedFanProduct derivedProduct = new DerivedFanProduct();
            List<CultureInfo> cultures = CultureInfo.GetCultures(CultureTypes.AllCultures).ToList();

            List<short> codeCollection = CommonUtils.LanguagesCodes();
            codeCollection.AddRange(CommonUtils.WeblinkCodes());

            // Language codes and weblink codes are checked together. Codes with no entry in the
            // table are skipped, not reported.
            foreach (short mcLocale in codeCollection)
            {
                if (derivedProduct.GetAIDToElemNames().ContainsKey(mcLocale))
                {
                    if (!cultures.Exists(ci => ci.Name == derivedProduct.GetAIDToElemNames()[mcLocale]))
                    {
                        throw new CultureNotFoundException("Culture " + derivedProduct.GetAIDToElemNames()[mcLocale] + " is not a real CultureInfo.Name");
                    }
                }
            }
        }

        /// <summary>
        /// Tests that the fill method yields result true when filled with a valid element
        /// and validates correctly.
        /// </summary>
        [TestMethod]
        public void Test_DerivedProductFill()
        {
            // The same template ID is used in all fan tests. If the template is not a FanProduct,
            // the 'as' cast yields null and the next line throws NullReferenceException.
            ProductFactory factory = new ProductFactory();
            FanProduct freshProduct = factory.GetProductTemplate(4277825,null) as FanProduct;

            if (freshProduct.Fill(TestFanElem) != true)
            {
                throw new Exception("Filling the test product failed.");
            }
        }

        /// <summary>
        /// Tests that the validate method works correctly and doesn't pass on an empty product.
        /// </summary>
        [TestMethod]
        public void Test_DerivedProductValidate()
        {
            ProductFactory factory = new ProductFactory();
            FanProduct freshProduct = factory.GetProductTemplate(4277825, null) as FanProduct;

            // An unfilled template must fail validation. This proves that the later pass comes
            // from Fill and not from defaults.
            if (freshProduct.Validate() != false)
            {
                throw new Exception("Unfilled fan passed validation. This should not happen.");
            }

            bool filledOK = freshProduct.Fill(TestFanElem) == true;
            bool isValid = freshProduct.Validate() == true;

            // Of the four outcomes, only filled and valid lets the test pass; each of the other
            // three throws with its own message.
            if (!filledOK & isValid)
            {
                throw new Exception("Filling failed but product passed validation.");
            }
            if (filledOK && !isValid)
            {
                throw new Exception("Filling was success but result is invalid.");
            }
            if (!filledOK && !isValid)
            {
                throw new Exception("Filling failed and product is invalid.");
            }
        }

        /// <summary>
        /// Tests that the filling and validation of derived product works as expected.
        /// </summary>
        [TestMethod]
        public void Test_DerivedTemplateForFactory()
        {
            // A DerivedFanProduct instance is passed to the factory, and the result is cast back.
            // This checks that the factory returns that derived type for this ID.
            DerivedFanProduct template = new DerivedFanProduct();
            template = (new ProductFactory()).GetProductTemplate(4277825, template) as DerivedFanProduct;
            // Two extra attributes with IDs outside the template's set are added before
            // validation, so Fill and Validate must cope with attributes the test XML may not
            // contain.
            template.AddAttribute(30001, typeof(long), "TEST_INT_ATTR", string.Empty);
            template.AddAttribute(30002, typeof(string), "TEST_STRING_ATTR", string.Empty);

            if (template.Validate() != false)
            {
                throw new Exception("Unfilled fan passed validation. This should not happen.");
            }

            bool filledOK = template.Fill(TestFanElem) == true;
            bool isValid = template.Validate() == true;

            if (!filledOK & isValid)
            {
                throw new Exception("Filling failed but product passed validation.");
            }
            if (filledOK && !isValid)
            {
                throw new Exception("Filling was success but result is invalid.");
            }
            if (!filledOK && !isValid)
            {
                throw new Exception("Filling failed and product is invalid.");
            }
        }

        [TestMethod]
        public void Test_FanProductVariantFillAndValidate()
        {
        }

        /// <summary>
        /// Tests that the filling and validation of product variant works as expected.
        /// </summary>
        [TestMethod]
        public void Test_ClimateBeamProductVariantFillAndValidate()
        {
            // The thread culture is fixed to "en", so culture-dependent formatting or parsing in
            // the steps below gives the same result on every machine. This setting stays on the
            // test thread after the method ends.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en");
            QbaseController qbase = this.QbaseController;

            ClimateBeamsProduct climateBeamProduct = new ProductFactory().GetProductTemplate(4342595u, null) as ClimateBeamsProduct;

            VariantFactory vFactory = new VariantFactory();

            XElement cbelem = TestCoolingBeamElem;
            // The product's own Fill result starts the flag, and each variant's result is ANDed
            // into it. One failed fill anywhere makes 'filled' false.
            bool filled = climateBeamProduct.Fill(cbelem);

            XElement variantsXml = cbelem.Element(XName.Get("variants", "MCDatabaseConnection"));
            if (variantsXml == null)
            {
                // If the cooling beam file has no namespaced variants element, the plain one is
                // used in its place; if neither exists, the next line throws.
                variantsXml = cbelem.Element("variants");
            }
            // Variant elements are looked up in the namespace first, then without one, in the same
            // way as the variants element above. ToList never returns null, so only the empty
            // check matters.
            List<XElement> variantsXmlList = variantsXml.Elements(XName.Get("variant", "MCDatabaseConnection")).ToList();
            if (variantsXmlList == null || variantsXmlList.Count == 0)
            {
                variantsXmlList = variantsXml.Elements(XName.Get("variant")).ToList();
            }
            foreach (XElement variantsXmlItem in variantsXmlList)
            {
                // Each variant XML element gets a fresh variant template. Parent is set before
                // Fill, and the variant is added to the product only afterwards, so Validate(true)
                // sees all of them.
                ClimateBeamsVariant climateBeamVariant = vFactory.GetVariantTemplate(4342595u, climateBeamProduct, null) as ClimateBeamsVariant;
                climateBeamVariant.Parent = climateBeamProduct;
                filled &= climateBeamVariant.Fill(variantsXmlItem);
                climateBeamProduct.Variants.Add(climateBeamVariant);
            }
            bool validated = climateBeamProduct.Validate(true);

            // As in the fan tests, only the combination filled and validated passes.
            if (!filled && validated)
            {
                throw new Exception("Filling the variants failed but product passed validation.");
            }
            if (filled && !validated)
            {
                throw new Exception("Filling was success but result is invalid.");
            }
            if (!filled && !validated)
            {
                throw new Exception("Filling failed and product is invalid.");
            }
        }

        /// <summary>
        /// Tests wether validation of fan is incomplete. This method depends on the schema of fans at path given.
        /// The test should fail when the schema is updated.
        /// </summary>
        [TestMethod]
        public void Test_XML_Against_Schema()
        {
            // The test fan file is checked against FanSchema.xsd alone. Any schema error throws
            // from ValidateXml; warnings are only written to the console.
            ValidateFanXml(XDocument.Load(GetTestFanXMLUri()), GetFanSchemaUri());
        }

        /// <summary>
        /// Tests whether validation of fan is incomplete. This method depends on the schema files at folder given.
        /// The test should fail when the schema is updated.
        /// </summary>
        [TestMethod]
        public void Test_XML_Against_SchemaSet()
        {
            // The same file is checked against every .xsd directly in the Schemas folder, so
            // imports between schema files can be resolved within one set.
            ValidateXml(XDocument.Load(GetTestFanXMLUri()), GetSchemaFolderUri());
        }

        /// <summary>
        /// Tests that the version ID comparison works
        /// </summary>
        [TestMethod]
        public void Test_VersionID()
        {
            // Two separate fans from the same template are used, so comparing them depends only on
            // the version ID set on each one.
            ProductFactory factory = new ProductFactory();
            FanProduct fan_1 = factory.GetProductTemplate(4277825u, null) as FanProduct;
            FanProduct fan_2 = factory.GetProductTemplate(4277825u, null) as FanProduct;

            // In each pair the first value is the later one. The pairs vary the separator (dot,
            // dash, slash, space or none) and leave out leading zeros, and IsNewerThan must read
            // all of these forms.
            string[][] CorrectversionIDs = new string[][] {
                new string[]{"2015.08.01", "2015.05.01"},
                new string[]{"2015.8.1", "2015.5.1"},
                new string[]{"2015.08.01", "2015.5.1"}, 
                new string[]{"2015-08-01", "2015.05.01"}, 
                new string[]{"2015-08-01", "2015 05 01"}, 
                new string[]{"2015-08-01", "2015.05.01"}, 
                new string[]{"2015/08/01", "2015-05-01"}, 
                new string[]{"20150801", "20150501"},
                new string[]{"2015801", "2015501"},
                new string[]{"201581", "201551"},
                new string[]{"20150801", "201551"},
                new string[]{"2801", "2501"}
              };

            // Both fans are reused: each pass overwrites the version ID on both before comparing.
            foreach (string[] versions in CorrectversionIDs)
            {
                fan_1.SetAttributeValueAccordingToAttributeType((int)QbaseInternalAttributeID.VersionID, versions[0]);
                fan_2.SetAttributeValueAccordingToAttributeType((int)QbaseInternalAttributeID.VersionID, versions[1]);

                if (!fan_1.IsNewerThan(fan_2))
                {
                    throw new Exception("IsNewerThan comparison at BaseElement doesn't work!");
                }
            }

            // Each pair has a malformed value on at least one side: mixed separators, letters, a
            // stray space, blank, empty or null. IsNewerThan is expected to throw for every one of
            // them.
            string[][] wrongversionIDs = new string[][] {
                new string[]{"2015.08-01", "2015.05.01"},
                new string[]{"2015.8 1", "2015.5.1"},
                new string[]{"2015.08a.01", "2015.5.1"}, 
                new string[]{"2015-08-01", "2015.05 .01"}, 
                new string[]{"20150801b", "20150501"}, 
                new string[]{"2015801", "2015/5.01"}, 
                new string[]{"201581", "201551a"}, 
                new string[]{"20150801", "2015.5 1"},
                new string[]{" ", "2015.05.01"},
                new string[]{"2015.08.01", " "},
                new string[]{string.Empty, "2015.05.01"},
                new string[]{null, "2015.05.01"}
            };

            // counter counts the comparisons that returned without throwing. Any such comparison,
            // even one returning false, fails the test afterwards.
            int counter = 0;
            foreach (string[] versions in wrongversionIDs)
            {
                fan_1.SetAttributeValueAccordingToAttributeType((int)QbaseInternalAttributeID.VersionID, versions[0]);
                fan_2.SetAttributeValueAccordingToAttributeType((int)QbaseInternalAttributeID.VersionID, versions[1]);

                // The catch is empty on purpose, because an exception here is the expected result.
                try
                {
                    fan_1.IsNewerThan(fan_2);
                    counter++;
                }
                catch (Exception) { }
            }

            if (counter > 0)
            {
                throw new Exception("IsNewerThan comparison at BaseElement doesn't work!");
            }
        }

        /// <summary>
        /// Tests that the fill method works with the market area weblink data content.
        /// </summary>
        [TestMethod]
        public void Test_FillFunction_FillMarketAreaWebLinks()
        {
            ProductFactory factory = new ProductFactory();
            DerivedFanProduct derivedFanProduct = new DerivedFanProduct();

            // The factory fills the derived instance from the template. The element name for
            // MarketAreaWebLinks is then taken from the derived table, so the XML below matches
            // whatever name the derived class maps.
            derivedFanProduct = (DerivedFanProduct)factory.GetProductTemplate(4277825, derivedFanProduct);
            Dictionary<short, string> derivedNames = derivedFanProduct.GetAIDToElemNames();


            // The root element is 'derived_fan_product'. It holds one web-link container with two
            // child elements named BEL and CZE, each carrying plain text content.
            XElement x1 = new XElement(
                "derived_fan_product",
                new XElement(
                    derivedNames[(short)QbaseInternalAttributeID.MarketAreaWebLinks],
                    new XElement("BEL", "BEL test"),
                    new XElement("CZE", "CZE test")
                )
            );

            // Entries whose MarketAreaWeblinkShort is 8510 are removed before filling, so the fill
            // runs on a list without them.
            derivedFanProduct.MarketAreaWebLinks.RemoveAll(p => p.MarketAreaWeblinkShort == 8510);

            // FillMarketAreaWebLinks_public is called directly, so only the web-link part of Fill
            // is tested and the rest of the product is not needed.
            if (!derivedFanProduct.FillMarketAreaWebLinks_public(x1))
            {
                throw new Exception("Fill not working!");
            }
        }

        /// <summary>
        /// Test that the XML file conforms to the schema
        /// </summary>
        [TestMethod]
        public void Test_CorrectSPMCDBCMXML()
        {
            string filename = "CorrectSPMCDBCMXML.xml";
            // The root-level .xsd files in Schemas are combined with the specific schema in the
            // mc_data subfolder. Directory.GetFiles only lists the top folder, so mc_data schemas
            // have to be passed separately.
            ValidateXml(XDocument.Load(GetImportsFolderUri() + "\\" + filename), GetSchemaFolderUri(), GetSPMCDataSchemaUri());
        }

        /// <summary>
        /// Test that the Fanware XML file conforms to the schema
        /// </summary>
        [TestMethod]
        public void Test_CorrectFWMCDBCXML()
        {
            string filename = "CorrectFWMCDBCXML.xml";
            ValidateXml(XDocument.Load(GetImportsFolderUri() + "\\" + filename), GetSchemaFolderUri(), GetFWMCDataSchemaUri());
        }

        #region XML Schema validation

        /// <summary>
        /// Each get reloads the file from disk, so a test that changes the returned element can't
        /// affect another test.
        /// </summary>
        protected static XElement TestFanElem
        {
            get
            {
                return XElement.Load(GetTestFanXMLUri());
            }
        }

        protected static XElement TestCoolingBeamElem
        {
            get
            {
                return XElement.Load(GetTestCoolingBeamXMLUri());
            }
        }

        /// <summary>
        /// Returns the sound schema folder path
        /// </summary>
        /// <returns>sound schema folder path</returns>
        private static string GetSchemaFolderUri()
        {
            // The path is built from the Imports folder, so this method throws when either that
            // folder or its Schemas subfolder is missing.
            string schemaFolderName = GetImportsFolderUri() + "\\Schemas";
            if (Directory.Exists(schemaFolderName))
            {
                return schemaFolderName;
            }
            else
            {
                throw new Exception("Directory (" + schemaFolderName + ") doesn't exist.");
            }
        }

        /// <summary>
        /// Returns the sound schema file path.
        /// </summary>
        /// <returns>sound schema file path</returns>
        private static string GetSPMCDataSchemaUri()
        {
            // This path is not checked for existence here. A missing file surfaces when
            // XmlSchemaSet.Add tries to load it.
            return GetSchemaFolderUri() + "\\mc_data\\SPMCDBCMSchema.xsd";
        }

        /// <summary>
        /// Returns the Fanware schema file path.
        /// </summary>
        /// <returns>Fanware schema file path</returns>
        private static string GetFWMCDataSchemaUri()
        {
            return GetSchemaFolderUri() + "\\mc_data\\FWMCDBCSchema.xsd";
        }

        /// <summary>
        /// Returns the CoolingBeamSchema.xsd file path
        /// </summary>
        /// <returns>CoolingBeamSchema.xsd file path</returns>
        private static string GetCoolingBeamSchemaUri()
        {
            // Unlike the path methods above, this one checks that the file exists, so a missing
            // schema is reported by name.
            string coolingBeamSchemaFileName = "CoolingBeamSchema.xsd";
            string coolingBeamSchemaPath = GetImportsFolderUri() + "\\Schemas\\" + coolingBeamSchemaFileName;
            if (File.Exists(coolingBeamSchemaPath))
            {
                return coolingBeamSchemaPath;
            }
            else
            {
                throw new Exception("File " + coolingBeamSchemaFileName + " doesn't exist in Imports folder.");
            }
        }

        /// <summary>
        /// Returns the FanSchema.xsd file path
        /// </summary>
        /// <returns>FanSchema.xsd file path</returns>
        private static string GetFanSchemaUri()
        {
            string fanSchemaFileName = "FanSchema.xsd";
            string fanSchemaPath = GetImportsFolderUri() + "\\Schemas\\" + fanSchemaFileName;
            if (File.Exists(fanSchemaPath))
            {
                return fanSchemaPath;
            }
            else
            {
                throw new Exception("File " + fanSchemaFileName + " doesn't exist in Imports folder.");
            }
        }

        /// <summary>
        /// Gets the test fan XML uri
        /// </summary>
        /// <returns>Test Fan xml uri</returns>
        private static string GetTestFanXMLUri()
        {
            // The test files sit directly in the Imports folder, not in Schemas.
            string testFanXMLFileName = "TestFanProduct.xml";
            string testFanXMLPath = GetImportsFolderUri() + "\\" + testFanXMLFileName;
            if (File.Exists(testFanXMLPath))
            {
                return testFanXMLPath;
            }
            else
            {
                throw new Exception("File " + testFanXMLFileName + " doesn't exist in Imports folder.");
            }
        }

        /// <summary>
        /// Gets the test FCB XML file path
        /// </summary>
        /// <returns>Test cooling beam xml uri</returns>
        private static string GetTestCoolingBeamXMLUri()
        {
            string coolingBeamXMLFileName = "CoolingBeamXML.xml";
            string coolingBeamXMLPath = GetImportsFolderUri() + "\\" + coolingBeamXMLFileName;
            if (File.Exists(coolingBeamXMLPath))
            {
                return coolingBeamXMLPath;
            }
            else
            {
                throw new Exception("File " + coolingBeamXMLFileName + " doesn't exist in Imports folder.");
            }
        }

        /// <summary>
        /// Gets the test FanWare's XML file path
        /// </summary>
        /// <returns>Correct Fan Ware Xml Uri</returns>
        private static string GetCorrectFWMCDBCUri()
        {
            string coolingBeamXMLFileName = "CoolingBeamXML.xml";
            string coolingBeamXMLPath = GetImportsFolderUri() + "\\" + coolingBeamXMLFileName;
            if (File.Exists(coolingBeamXMLPath))
            {
                return coolingBeamXMLPath;
            }
            else
            {
                throw new Exception("File " + coolingBeamXMLFileName + " doesn't exist in Imports folder.");
            }
        }

        /// <summary>
        /// Gets the imports folder path
        /// </summary>
        /// <returns>Imports folder path</returns>
        private static string GetImportsFolderUri()
        {
            // The folder is found by cutting the working directory at a known folder name and
            // appending the Imports path. For example, "...\MCDatabaseControllerTest\bin\Debug"
            // takes the first branch and becomes "...\MCDatabaseControllerTest\Databases\Imports".
            string currentDirectory = Directory.GetCurrentDirectory();
            string mainProject = "MCDatabaseController";
            string testproject = "MCDatabaseControllerTest";
            string importsFolder = "\\Databases\\Imports";
            // The test project name contains the main project name, so it must be searched first;
            // otherwise a test run directory would match the main name and be cut in the wrong
            // place.
            int index = currentDirectory.IndexOf(testproject);

            // branch and origDir are kept only for the error message, so a failure shows which
            // rule was used and which directory it started from.
            string branch = "none";
            string origDir = currentDirectory;

            if (index >= 0)
            {
                branch = "first";
                index += testproject.Length;
                currentDirectory = currentDirectory.Substring(0, index) + importsFolder;
            }
            else
            {
                branch = "second";
                if (currentDirectory.Contains(mainProject))
                {
                    index = currentDirectory.IndexOf(mainProject);
                    // The path is cut before the main project name and the test project folder is
                    // put in its place. importsFolder already starts with a backslash, so the
                    // result contains a doubled separator.
                    currentDirectory = currentDirectory.Substring(0, index) + testproject + "\\" + importsFolder;
                }
                else
                {
                    // If "Exe" also does not occur, IndexOf returns -1 and Substring throws
                    // ArgumentOutOfRangeException before the existence check below.
                    index = currentDirectory.IndexOf("Exe");

                    currentDirectory = currentDirectory.Substring(0, index) + testproject + "\\" + importsFolder;
                }
            }

            if (Directory.Exists(currentDirectory))
            {
                return currentDirectory;
            }
            else
            {
                throw new Exception("Imports directory doesn't exist where it is suppose to be!" +
                    " Directory: " + currentDirectory +
                    " Branch: " + branch +
                    " Original dir: " + origDir);
            }
        }

        /// <summary>
        /// Validates the fan schema and throws exceptions if the file is XML invalid.
        /// </summary>
        /// <param name="xml">The loaded XML</param>
        /// <param name="fanSchemaPath">The path to FanSchema.xsd</param>
        public static void ValidateFanXml(XDocument xml, string fanSchemaPath)
        {
            // XmlSchemaSet.Add with a null namespace takes the target namespace from the schema
            // file itself.
            XmlSchemaSet set = new XmlSchemaSet();
            set.Add(null, fanSchemaPath);

            // This guard ensures the XML is never validated against an empty set.
            if (set.Schemas().Count == 0)
            {
                throw new Exception("There are no schemas on the set!");
            }

            ValidateXml(xml, set);
        }

        /// <summary>
        /// Validates the fan schema and throws exceptions if the file is XML invalid.
        /// </summary>
        /// <param name="xml">The loaded XML</param>
        /// <param name="xsdFolder">The path to the folder with files ending in ".xsd"</param>
        /// <param name="mcdata">Schema definition for a custom schema of the XML.</param>
        public static void ValidateXml(XDocument xml, string xsdFolder, string mcdata = null)
        {
            XmlSchemaSet set = new XmlSchemaSet();
            // The optional custom schema is added before the folder's schemas.
            if (mcdata != null)
            {
                set.Add(null, mcdata);
            }

            string ending = ".xsd";
            int endingLen = ending.Length;
            // The filter compares the last four characters with ".xsd" case-sensitively, so for
            // example "Fan.XSD" is skipped. Only files directly in the folder are listed.
            string[] fileNames = Directory.GetFiles(xsdFolder)
                                          .Where((s) => s.Substring(s.Length - endingLen) == ending)
                                          .ToArray();
            foreach (string fileName in fileNames)
            {
                set.Add(null, fileName);
            }

            ValidateXml(xml, set);
        }

        /// <summary>
        /// Validates the fan schema for a single XML file and throws exceptions if the file is XML invalid.
        /// </summary>
        /// <param name="xml">The loaded XML</param>
        /// <param name="schemaSet">The set of schemas</param>
        public static void ValidateXml(XDocument xml, XmlSchemaSet schemaSet)
        {
            // ProcessSchemaLocation lets schemaLocation hints in the XML bring in further schemas.
            // ReportValidationWarnings sends warnings to the handler as well as errors.
            XmlReaderSettings xrs = new XmlReaderSettings();
            xrs.ValidationType = ValidationType.Schema;
            xrs.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema
                                   | XmlSchemaValidationFlags.ProcessSchemaLocation
                                   | XmlSchemaValidationFlags.ReportValidationWarnings;
            xrs.Schemas = schemaSet;

            List<string> warningStrs = new List<string>();
            List<string> errorStrs = new List<string>();
            // Because a handler is attached, validation errors are passed to it instead of being
            // thrown from Read, so the whole document is checked before any result is reported.
            xrs.ValidationEventHandler += (o, w) =>
            {
                if (w.Severity == XmlSeverityType.Warning)
                {
                    warningStrs.Add(w.Message);
                }
                else if (w.Severity == XmlSeverityType.Error)
                {
                    errorStrs.Add(w.Message);
                }
            };

            // The empty loop only drives the validating reader through every node. Validation
            // happens as a side effect of reading.
            using (XmlReader r = XmlReader.Create(xml.CreateReader(), xrs))
            {
                while (r.Read());
            }

            // Only the first warning is written, without a trailing newline, and warnings never
            // make the validation fail.
            if (warningStrs.Count > 0)
            {
                Console.Write("WARNING: " + warningStrs[0]);
            }

            // All errors are collected, but only the first one is included in the exception
            // message.
            if (errorStrs.Count > 0)
            {
                throw new Exception("XML is invalid. " + errorStrs[0]);
            }
        }

        #endregion

    }
}
