using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Utils;
using Qbase;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// Reads and writes the products and variants of a .qpd database through the Qbase engine.
    /// Products and variants are members of their class, told apart by
    /// <see cref="QbaseObjectType"/>; a variant keeps its product's id in the attribute ParentID
    /// and an element's name in ElementName. Every other attribute is stored under its id, and
    /// descriptions and web links under their language and market-area ids. The other jobs (groups,
    /// 3D model attachments, the file header and whole-database work) are in the other parts of
    /// this class.
    /// </summary>
    public partial class QbaseController
    {
        #region Fields

        private readonly IErrorHandler errorHandler;

        #endregion

        #region Construction

        /// <summary>
        /// Opens the database at the path.
        /// </summary>
        public QbaseController(string qpdPath) : this(qpdPath, false, null, null)
        {
        }

        /// <summary>
        /// Opens the database at the path, or with isCreateNew true makes a new empty one there.
        /// ddqPath is the engine's dictionary file; null takes the one next to the program.
        /// Failures go to the error handler (which may be null). The controller becomes
        /// <see cref="Current"/>.
        /// </summary>
        public QbaseController(string qpdPath, bool isCreateNew, string ddqPath, IErrorHandler errorHandler)
        {
            this.errorHandler = errorHandler;
            CurrentQBaseFile = new CQbaseFile();
            IsInitialized = CurrentQBaseFile.openDatabase(ddqPath ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MagiQpd.ddq"), qpdPath, isCreateNew);
            if (!IsInitialized)
            {
                ReportError("Can't open the database " + qpdPath + ".");
            }
            Current = this;
        }

        /// <summary>
        /// Works on a database or stream the caller has opened; it doesn't become
        /// <see cref="Current"/>.
        /// </summary>
        public QbaseController(CQbaseFile qbaseFile, IErrorHandler errorHandler)
        {
            this.errorHandler = errorHandler;
            CurrentQBaseFile = qbaseFile;
            IsInitialized = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The controller that opened a database file most recently.
        /// </summary>
        public static QbaseController Current { get; private set; }

        /// <summary>
        /// The engine's database.
        /// </summary>
        public CQbaseFile CurrentQBaseFile { get; }

        /// <summary>
        /// True when the database is open.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// The database's manufacturer.
        /// </summary>
        public string Manufacturer { get; set; } = string.Empty;

        /// <summary>
        /// The abbreviation of the database's manufacturer.
        /// </summary>
        public string ManufacturerABBR { get; set; } = string.Empty;

        #endregion

        #region Reading

        /// <summary>
        /// The products of every class, as light templates with their stored values.
        /// </summary>
        public IEnumerable<Product> ReadLightProducts()
        {
            return CurrentQBaseFile.getClassIds().SelectMany(ReadLightProducts).ToList();
        }

        /// <summary>
        /// The products of the class, as light templates with their stored values.
        /// </summary>
        public IEnumerable<Product> ReadLightProducts(uint classId)
        {
            var products = new List<Product>();
            var variantIds = new Dictionary<string, List<string>>();
            var factory = new ProductFactory();
            for (bool found = CurrentQBaseFile.fetchFirstMember(classId); found; found = CurrentQBaseFile.fetchNextMember())
            {
                if (CurrentQBaseFile.getObjectType() == QbaseObjectType.Product)
                {
                    Product product = factory.GetProductLightTemplate(classId);
                    product.ID = CurrentQBaseFile.getId();
                    ReadMember(product);
                    products.Add(product);
                }
                else if (CurrentQBaseFile.getObjectType() == QbaseObjectType.Variant
                    && CurrentQBaseFile.getValue((short)QbaseInternalAttributeID.ParentID) is string parentId)
                {
                    if (!variantIds.ContainsKey(parentId))
                    {
                        variantIds.Add(parentId, new List<string>());
                    }
                    variantIds[parentId].Add(CurrentQBaseFile.getId());
                }
            }
            products.ForEach(product => SetVariantList(product, variantIds.ContainsKey(product.ID) ? variantIds[product.ID] : new List<string>()));
            return products;
        }

        /// <summary>
        /// The light products of the class that belong to the database group.
        /// </summary>
        public IEnumerable<Product> ReadClassDatabaseGroupProducts(uint classId, long groupId)
        {
            string groupName = CommonUtils.GetName(new { QpdAttributesNames.qpdOwnerGroupId });
            return ReadLightProducts(classId)
                .Where(product => product.TryGetAttribute(groupName, out ProductAttribute group) && group.GetValue<long>() == groupId)
                .ToList();
        }

        /// <summary>
        /// Reads the whole product into the product passed (a template or a light product, which
        /// gets the attributes of the class it lacks), with its variants; its earlier values,
        /// descriptions and web links are dropped first. With isUpdateAfterRead true
        /// ProductUpdateAfterRead then runs. False when the product isn't in the database.
        /// </summary>
        public bool ReadProduct(uint classId, string id, Product product, bool isUpdateAfterRead = true)
        {
            return ReadWholeProduct(classId, id, product, isUpdateAfterRead, false);
        }

        /// <summary>
        /// Reads the whole product as <see cref="ReadProduct"/> does, without ProductUpdateAfterRead,
        /// and its variants with their ids and names only.
        /// </summary>
        public bool ReadProductWithLightVariants(uint classId, string id, Product product)
        {
            return ReadWholeProduct(classId, id, product, false, true);
        }

        private bool ReadWholeProduct(uint classId, string id, Product product, bool isUpdateAfterRead, bool isLightVariants)
        {
            if (!CurrentQBaseFile.fetchMember(classId, QbaseObjectType.Product, id))
            {
                ReportError("Product " + id + " of class " + classId + " isn't in the database.");
                return false;
            }
            ProductClass productClass = ProductClasses.Get(classId);
            product.ClassID = classId;
            product.ID = id;
            ProductClass.AddAttributes(product, productClass.ProductAttributes);
            ClearValues(product);
            ReadMember(product);

            product.Variants.Clear();
            var factory = new VariantFactory();
            for (bool found = CurrentQBaseFile.fetchFirstMember(classId); found; found = CurrentQBaseFile.fetchNextMember())
            {
                if (CurrentQBaseFile.getObjectType() == QbaseObjectType.Variant
                    && id.Equals(CurrentQBaseFile.getValue((short)QbaseInternalAttributeID.ParentID)))
                {
                    Variant variant = factory.GetVariantTemplate(classId, product);
                    variant.ID = CurrentQBaseFile.getId();
                    if (isLightVariants)
                    {
                        variant.Name = CurrentQBaseFile.getValue((short)QbaseInternalAttributeID.ElementName) as string;
                    }
                    else
                    {
                        ReadMember(variant);
                    }
                    product.Variants.Add(variant);
                }
            }
            SetVariantList(product, product.Variants.Select(variant => variant.ID).ToList());

            if (isUpdateAfterRead)
            {
                product.ProductUpdateAfterRead(classId, this);
            }
            return true;
        }

        /// <summary>
        /// Reads the member under the cursor into the element: its name, the attributes it has,
        /// descriptions, web links and local codes. Stored attributes the element lacks are left
        /// out.
        /// </summary>
        private void ReadMember(BaseElement element)
        {
            foreach (short attributeId in CurrentQBaseFile.getAttributeIds())
            {
                object value = CurrentQBaseFile.getValue(attributeId);
                ProductAttribute attribute = element.GetAttribute(attributeId);
                var area = CommonUtils.MarketAreas.FirstOrDefault(a => a.AreaId == attributeId || a.WeblinkId == attributeId || a.CodeId == attributeId);
                if (attributeId == (short)QbaseInternalAttributeID.ElementName)
                {
                    element.Name = (string)value;
                }
                else if (attribute != null)
                {
                    attribute.SetValue(value);
                    attribute.SetOriginalValue<object>();
                }
                else if (CommonUtils.Languages.ContainsKey(attributeId))
                {
                    element.GetLocalizedDescription(attributeId).Description = (string)value;
                }
                else if (area.WeblinkId == attributeId)
                {
                    element.GetMarketAreaWebLink(area.WeblinkId).WebLink = (string)value;
                }
                else if (area.AreaId == attributeId)
                {
                    element.GetMarketAreaWebLink(area.WeblinkId).MarketAreaInUse = (bool)value;
                }
                else if (area.CodeId == attributeId)
                {
                    element.GetMarketAreaWebLink(area.WeblinkId).Code = (string)value;
                }
            }
        }

        /// <summary>
        /// Drops the element's values (the original values with them), descriptions, web links
        /// and local codes, so that a read leaves it holding what the file holds.
        /// </summary>
        private static void ClearValues(BaseElement element)
        {
            foreach (ProductAttribute attribute in element.Attributes.Values)
            {
                attribute.Clear();
                attribute.SetOriginalValue<object>();
            }
            element.LocalizedDescriptions.ForEach(description => description.Description = string.Empty);
            foreach (MarketAreaWebLink link in element.MarketAreaWebLinks)
            {
                link.WebLink = string.Empty;
                link.Code = string.Empty;
                link.MarketAreaInUse = false;
            }
        }

        /// <summary>
        /// Reads the member of the class, object type and id into the element, which takes its
        /// class and id. False, reported with the kind named, when the database has no such
        /// member.
        /// </summary>
        private bool ReadMember(uint classId, short objectType, string id, BaseElement element, string kind)
        {
            if (!CurrentQBaseFile.fetchMember(classId, objectType, id))
            {
                ReportError(kind + " " + id + " isn't in the database.");
                return false;
            }
            element.ClassID = classId;
            element.ID = id;
            ReadMember(element);
            return true;
        }

        /// <summary>
        /// Gives a product that has the attribute Variants the ids of its variants.
        /// </summary>
        private static void SetVariantList(Product product, List<string> variantIds)
        {
            if (product.TryGetAttribute(nameof(ProductAttributeId.Variants), out ProductAttribute variants))
            {
                variants.SetValue(variantIds);
                variants.SetOriginalValue<object>();
            }
        }

        #endregion

        #region Writing

        /// <summary>
        /// Saves the product, made in the database when missing, with the database's manufacturer
        /// (see <see cref="SetManufacturer"/>). With isUpdateBeforeSave true
        /// ProductUpdateBeforeSave (and VariantUpdateBeforeSave) run first; with isSaveVariants
        /// true the product's variants are saved too.
        /// </summary>
        public bool SaveProduct(Product product, bool isUpdateBeforeSave = true, bool isSaveVariants = false)
        {
            if (isUpdateBeforeSave)
            {
                product.ProductUpdateBeforeSave();
            }
            FetchOrCreateMember(product.ClassID, QbaseObjectType.Product, product.ID);
            SetManufacturer(product);
            WriteMember(product);
            if (isSaveVariants)
            {
                product.Variants.ForEach(variant => WriteVariant(variant, product, isUpdateBeforeSave));
            }
            return Commit();
        }

        /// <summary>
        /// Adds the product, with its variants and the database's manufacturer (see
        /// <see cref="SetManufacturer"/>), to the database; false when its id is taken. With
        /// isUpdateBeforeSave true ProductUpdateBeforeSave runs first.
        /// </summary>
        public bool CreateProduct(Product product, bool isUpdateBeforeSave)
        {
            if (CurrentQBaseFile.fetchMember(product.ClassID, QbaseObjectType.Product, product.ID))
            {
                ReportError("Product " + product.ID + " of class " + product.ClassID + " is already in the database.");
                return false;
            }
            if (isUpdateBeforeSave)
            {
                product.ProductUpdateBeforeSave();
            }
            CurrentQBaseFile.createMember(product.ClassID, QbaseObjectType.Product, product.ID);
            SetManufacturer(product);
            WriteMember(product);
            product.Variants.ForEach(variant => WriteVariant(variant, product, isUpdateBeforeSave));
            return Commit();
        }

        /// <summary>
        /// Removes a product with its variants, or a single variant.
        /// </summary>
        public bool RemoveProduct(BaseElement element)
        {
            if (element is Variant variant)
            {
                if (FetchVariant(variant.ClassID, variant.ID, variant.Parent?.ID))
                {
                    CurrentQBaseFile.deleteMember();
                }
            }
            else
            {
                while (FetchVariant(element.ClassID, null, element.ID, true))
                {
                    CurrentQBaseFile.deleteMember();
                }
                if (CurrentQBaseFile.fetchMember(element.ClassID, QbaseObjectType.Product, element.ID))
                {
                    CurrentQBaseFile.deleteMember();
                }
            }
            return Commit();
        }

        private void WriteVariant(Variant variant, Product product, bool isUpdateBeforeSave)
        {
            if (isUpdateBeforeSave)
            {
                variant.VariantUpdateBeforeSave();
            }
            if (variant.ID == null)
            {
                variant.ID = Guid.NewGuid().ToString("N").Substring(0, 30);
            }
            if (!FetchVariant(product.ClassID, variant.ID, product.ID))
            {
                CurrentQBaseFile.createMember(product.ClassID, QbaseObjectType.Variant, variant.ID);
                CurrentQBaseFile.setValue((short)QbaseInternalAttributeID.ParentID, product.ID);
            }
            WriteMember(variant);
        }

        /// <summary>
        /// Gives the product the database's manufacturer and its abbreviation (the attributes
        /// that UpdateManufacturer and UpdateManufacturerABBR write), each when the controller
        /// has it.
        /// </summary>
        private void SetManufacturer(Product product)
        {
            if (!string.IsNullOrEmpty(Manufacturer))
            {
                product.GetAttribute((short)QbaseInternalAttributeID.ProductMainmanufacturer)?.SetValue(Manufacturer);
            }
            if (!string.IsNullOrEmpty(ManufacturerABBR))
            {
                product.GetAttribute((short)ProductAttributeId.ManufacturerABBR)?.SetValue(ManufacturerABBR);
            }
        }

        /// <summary>
        /// Moves the cursor to the member, made in the database when missing.
        /// </summary>
        private void FetchOrCreateMember(uint classId, short objectType, string id)
        {
            if (!CurrentQBaseFile.fetchMember(classId, objectType, id))
            {
                CurrentQBaseFile.createMember(classId, objectType, id);
            }
        }

        /// <summary>
        /// Moves the cursor to the variant with this id of the product (to any of its variants
        /// with isAnyVariant true); a null id matches no stored variant.
        /// </summary>
        private bool FetchVariant(uint classId, string id, string parentId, bool isAnyVariant = false)
        {
            for (bool found = CurrentQBaseFile.fetchFirstMember(classId); found; found = CurrentQBaseFile.fetchNextMember())
            {
                if (CurrentQBaseFile.getObjectType() == QbaseObjectType.Variant
                    && (isAnyVariant || (id != null && id == CurrentQBaseFile.getId()))
                    && Equals(parentId, CurrentQBaseFile.getValue((short)QbaseInternalAttributeID.ParentID)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the element to the member under the cursor: its name, attributes (an attribute
        /// without a value is removed), descriptions, web links and local codes. Attributes
        /// without an id and a product's variant list (which the variants give) are not stored.
        /// </summary>
        private void WriteMember(BaseElement element)
        {
            CurrentQBaseFile.setValue((short)QbaseInternalAttributeID.ElementName, element.Name);
            foreach (ProductAttribute attribute in element.Attributes.Values.Where(attribute => attribute.AttributeID > 0 && attribute.AttributeID != (short)ProductAttributeId.Variants))
            {
                CurrentQBaseFile.setValue(attribute.AttributeID, attribute.Value);
                attribute.SetOriginalValue<object>();
            }
            foreach (LocalizedDescription description in element.LocalizedDescriptions)
            {
                CurrentQBaseFile.setValue(description.LanguageCodeShort, string.IsNullOrEmpty(description.Description) ? null : description.Description);
            }
            foreach (MarketAreaWebLink link in element.MarketAreaWebLinks)
            {
                CurrentQBaseFile.setValue(link.MarketAreaWeblinkShort, string.IsNullOrEmpty(link.WebLink) ? null : link.WebLink);
                CurrentQBaseFile.setValue(link.MarketAreaCodeShort, link.MarketAreaInUse ? (object)true : null);
                CurrentQBaseFile.setValue(CommonUtils.MarketAreas.First(a => a.WeblinkId == link.MarketAreaWeblinkShort).CodeId, string.IsNullOrEmpty(link.Code) ? null : link.Code);
            }
        }

        private bool Commit()
        {
            if (!CurrentQBaseFile.saveDatabase())
            {
                ReportError("Can't write the database.");
                return false;
            }
            return true;
        }

        #endregion

        #region XML

        /// <summary>
        /// Reads every product, with its variants, of an XML file in the database's own format
        /// (as <see cref="ExportXml"/> writes it). Returns the number of products, or -1 (and an
        /// empty list) when the path is no such file.
        /// </summary>
        public int ImportXml(ref List<Product> products, string xmlPath)
        {
            products = new List<Product>();
            if (!File.Exists(xmlPath))
            {
                ReportError("No XML file at " + xmlPath + ".");
                return -1;
            }
            using (var file = new CQbaseFile())
            {
                if (!file.readStreamFile(xmlPath))
                {
                    ReportError("Can't read the XML file " + xmlPath + ".");
                    return -1;
                }
                var source = new QbaseController(file, errorHandler);
                var factory = new ProductFactory();
                foreach (Product lightProduct in source.ReadLightProducts())
                {
                    Product product = factory.GetProductTemplate(lightProduct.ClassID);
                    source.ReadProduct(lightProduct.ClassID, lightProduct.ID, product);
                    products.Add(product);
                }
            }
            return products.Count;
        }

        /// <summary>
        /// Writes the products, whole and with their variants as this database holds them, to a
        /// new XML file in the database's own format. Returns the number of products, or -1 when
        /// the path is empty or a folder.
        /// </summary>
        public int ExportXml(List<Product> products, string xmlPath)
        {
            if (string.IsNullOrEmpty(xmlPath) || Directory.Exists(xmlPath))
            {
                ReportError("No file to export to: " + xmlPath + ".");
                return -1;
            }
            using (var file = new CQbaseFile())
            {
                if (!file.openDatabase(null, xmlPath, true))
                {
                    ReportError("Can't write the XML file " + xmlPath + ".");
                    return -1;
                }
                var target = new QbaseController(file, errorHandler);
                var factory = new ProductFactory();
                foreach (Product product in products)
                {
                    Product whole = factory.GetProductTemplate(product.ClassID);
                    bool isStored = CurrentQBaseFile.fetchMember(product.ClassID, QbaseObjectType.Product, product.ID)
                        && ReadProduct(product.ClassID, product.ID, whole, false);
                    target.CreateProduct(isStored ? whole : product, false);
                }
            }
            return products.Count;
        }

        #endregion

        #region Closing and errors

        /// <summary>
        /// Closes the database.
        /// </summary>
        public void CloseQbaseFile()
        {
            CurrentQBaseFile.closeDatabase();
            IsInitialized = false;
        }

        private void ReportError(string message)
        {
            errorHandler?.AddError(new PException(message));
        }

        #endregion
    }
}
