using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Utils;
using Qbase;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// Whole-database work: the file header (one member of the header class), a new database,
    /// the manufacturer of every product, copying all data, variants without a product, and the
    /// reading and saving of single variants and attributes.
    /// </summary>
    public partial class QbaseController
    {
        #region Fields

        private const string headerId = "HEADER";

        #endregion

        #region File header

        /// <summary>
        /// Makes the file a new, empty product database: it gets a header with no manufacturer,
        /// web link or password.
        /// </summary>
        public bool CreateNewDatabase()
        {
            FetchOrCreateMember(EstabConst.HeaderQCls, QbaseObjectType.Header, headerId);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.HeaderQpdType, 0);
            foreach (QbaseStoreAttributeID text in new[] { QbaseStoreAttributeID.HeaderManufacturer, QbaseStoreAttributeID.HeaderManufacturerABBR,
                QbaseStoreAttributeID.HeaderWeblink, QbaseStoreAttributeID.HeaderDatabasePassword })
            {
                CurrentQBaseFile.setValue((short)text, string.Empty);
            }
            return Commit();
        }

        /// <summary>
        /// True for a project file, which the program must not edit.
        /// </summary>
        public bool IsProjectQPD()
        {
            return FetchHeader() && Convert.ToInt32(CurrentQBaseFile.getValue((short)QbaseStoreAttributeID.HeaderQpdType) ?? 0) == 1;
        }

        /// <summary>
        /// Reads the file header. Values the file doesn't have are left as passed (false for
        /// isLocalDatabase); false when the file has no header.
        /// </summary>
        public bool ReadFileHeader(ref string manufacturer, ref string manufacturerABBR, ref string weblink, ref string databasePassword,
            ref string databaseLocation, out bool isLocalDatabase, ref string versionId)
        {
            isLocalDatabase = false;
            if (!FetchHeader())
            {
                return false;
            }
            manufacturer = HeaderText(QbaseStoreAttributeID.HeaderManufacturer) ?? manufacturer;
            manufacturerABBR = HeaderText(QbaseStoreAttributeID.HeaderManufacturerABBR) ?? manufacturerABBR;
            weblink = HeaderText(QbaseStoreAttributeID.HeaderWeblink) ?? weblink;
            databasePassword = HeaderText(QbaseStoreAttributeID.HeaderDatabasePassword) ?? databasePassword;
            databaseLocation = HeaderText(QbaseStoreAttributeID.HeaderDatabaseLocation) ?? databaseLocation;
            isLocalDatabase = CurrentQBaseFile.getValue((short)QbaseStoreAttributeID.HeaderLocalDatabase) is bool isLocal && isLocal;
            versionId = HeaderText(QbaseStoreAttributeID.HeaderVersionID) ?? versionId;
            return true;
        }

        /// <summary>
        /// Writes the header: manufacturer, its abbreviation, web link and password, the program
        /// and the database version it writes with (VersionID, which later reads give as the
        /// file's version). The controller takes the manufacturer and abbreviation.
        /// </summary>
        public bool UpdateFileHeader(MCDatabaseHeader header)
        {
            FetchOrCreateMember(EstabConst.HeaderQCls, QbaseObjectType.Header, headerId);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.HeaderManufacturer, header.Manufacturer);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.HeaderManufacturerABBR, header.ManufacturerABBR);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.HeaderWeblink, header.Weblink);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.HeaderDatabasePassword, header.DatabasePassword);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.HeaderVersionID, header.VersionID);
            CurrentQBaseFile.setValue((short)QbaseStoreAttributeID.HeaderProductInfo, header.ProductInfo);
            Manufacturer = header.Manufacturer ?? string.Empty;
            ManufacturerABBR = header.ManufacturerABBR ?? string.Empty;
            return Commit();
        }

        /// <summary>
        /// Moves the cursor to the header; false when the file has none.
        /// </summary>
        private bool FetchHeader()
        {
            return CurrentQBaseFile.fetchMember(EstabConst.HeaderQCls, QbaseObjectType.Header, headerId);
        }

        private string HeaderText(QbaseStoreAttributeID attributeId)
        {
            return CurrentQBaseFile.getValue((short)attributeId) as string;
        }

        #endregion

        #region Manufacturer

        /// <summary>
        /// Makes the manufacturer the database's and every product's. Returns the number of
        /// products.
        /// </summary>
        public int UpdateManufacturer(string manufacturer)
        {
            Manufacturer = manufacturer ?? string.Empty;
            return SetOnEveryProduct((short)QbaseInternalAttributeID.ProductMainmanufacturer, manufacturer);
        }

        /// <summary>
        /// Makes the manufacturer's abbreviation the database's and every product's. Returns the
        /// number of products.
        /// </summary>
        public int UpdateManufacturerABBR(string manufacturerABBR)
        {
            ManufacturerABBR = manufacturerABBR ?? string.Empty;
            return SetOnEveryProduct((short)ProductAttributeId.ManufacturerABBR, manufacturerABBR);
        }

        private int SetOnEveryProduct(short attributeId, string value)
        {
            int count = 0;
            foreach (uint classId in ProductClassIds())
            {
                for (bool found = CurrentQBaseFile.fetchFirstMember(classId); found; found = CurrentQBaseFile.fetchNextMember())
                {
                    if (CurrentQBaseFile.getObjectType() == QbaseObjectType.Product)
                    {
                        CurrentQBaseFile.setValue(attributeId, string.IsNullOrEmpty(value) ? null : value);
                        count++;
                    }
                }
            }
            Commit();
            return count;
        }

        #endregion

        #region Whole database

        /// <summary>
        /// Copies every member of the other database (products, variants, groups, 3D models and
        /// header) with all its values into this one, a new database. Returns the number of
        /// members copied.
        /// </summary>
        public int CopyAllDataFrom(CQbaseFile source)
        {
            int count = 0;
            foreach (uint classId in source.getClassIds())
            {
                for (bool found = source.fetchFirstMember(classId); found; found = source.fetchNextMember())
                {
                    CurrentQBaseFile.createMember(classId, source.getObjectType(), source.getId());
                    foreach (short attributeId in source.getAttributeIds())
                    {
                        CurrentQBaseFile.setValue(attributeId, source.getValue(attributeId));
                    }
                    count++;
                }
            }
            Commit();
            return count;
        }

        /// <summary>
        /// The variants whose product isn't in the database: variant id and class id.
        /// </summary>
        public Dictionary<string, uint> FindVariantsWithoutParent()
        {
            var orphans = new Dictionary<string, uint>();
            FindOrphans().ForEach(orphan => orphans[orphan.Id] = orphan.ClassId);
            return orphans;
        }

        /// <summary>
        /// Removes the variants whose product isn't in the database. Returns their number.
        /// </summary>
        public int PurgeVariantsWithoutParent()
        {
            var orphans = FindOrphans();
            foreach (var orphan in orphans)
            {
                if (FetchVariant(orphan.ClassId, orphan.Id, orphan.ParentId))
                {
                    CurrentQBaseFile.deleteMember();
                }
            }
            Commit();
            return orphans.Count;
        }

        private List<(uint ClassId, string Id, string ParentId)> FindOrphans()
        {
            var orphans = new List<(uint ClassId, string Id, string ParentId)>();
            foreach (uint classId in ProductClassIds())
            {
                var productIds = new HashSet<string>();
                var variants = new List<(uint ClassId, string Id, string ParentId)>();
                for (bool found = CurrentQBaseFile.fetchFirstMember(classId); found; found = CurrentQBaseFile.fetchNextMember())
                {
                    if (CurrentQBaseFile.getObjectType() == QbaseObjectType.Product)
                    {
                        productIds.Add(CurrentQBaseFile.getId());
                    }
                    else if (CurrentQBaseFile.getObjectType() == QbaseObjectType.Variant)
                    {
                        variants.Add((classId, CurrentQBaseFile.getId(), CurrentQBaseFile.getValue((short)QbaseInternalAttributeID.ParentID) as string));
                    }
                }
                orphans.AddRange(variants.Where(variant => variant.ParentId == null || !productIds.Contains(variant.ParentId)));
            }
            return orphans;
        }

        #endregion

        #region Variants and attributes

        /// <summary>
        /// Reads the variant with this id (of the variant's product when it has one) into the
        /// variant passed, whose earlier values, descriptions and web links are dropped first.
        /// With isUpdateAfterRead true VariantUpdateAfterRead then runs. False when the database
        /// has no such variant.
        /// </summary>
        public bool ReadVariant(uint classId, string id, Variant variant, bool isUpdateAfterRead = false)
        {
            if (!(variant.Parent != null ? FetchVariant(classId, id, variant.Parent.ID) : CurrentQBaseFile.fetchMember(classId, QbaseObjectType.Variant, id)))
            {
                ReportError("Variant " + id + " of class " + classId + " isn't in the database.");
                return false;
            }
            variant.ClassID = classId;
            variant.ID = id;
            ClearValues(variant);
            ReadMember(variant);
            if (isUpdateAfterRead)
            {
                variant.VariantUpdateAfterRead();
            }
            return true;
        }

        /// <summary>
        /// Saves the variant under its product (made in the database when missing; a variant
        /// without an id gets a new one). With isUpdateBeforeSave true VariantUpdateBeforeSave runs
        /// first. False for a variant without a product.
        /// </summary>
        public bool SaveVariant(Variant variant, bool isUpdateBeforeSave = true)
        {
            if (variant.Parent == null)
            {
                ReportError("Variant " + variant.ID + " has no product.");
                return false;
            }
            WriteVariant(variant, variant.Parent, isUpdateBeforeSave);
            return Commit();
        }

        /// <summary>
        /// Saves the product as it is, without ProductUpdateBeforeSave; with isSaveVariants true
        /// its variants too.
        /// </summary>
        public bool SaveProductWithoutUpdate(Product product, bool isSaveVariants)
        {
            return SaveProduct(product, false, isSaveVariants);
        }

        /// <summary>
        /// Saves only the named attributes of a stored product or variant; a variant that shares its
        /// product's attributes (an editor's template) saves them on the product. False when the
        /// element isn't in the database.
        /// </summary>
        public bool SaveAttribute(BaseElement element, List<string> attributeNames)
        {
            if (element is Variant template && template.Parent != null && template.Attributes == template.Parent.Attributes)
            {
                element = template.Parent;
            }
            bool isFound = element is Variant variant
                ? FetchVariant(element.ClassID, element.ID, variant.Parent?.ID)
                : CurrentQBaseFile.fetchMember(element.ClassID, QbaseObjectType.Product, element.ID);
            if (!isFound)
            {
                ReportError(element.ID + " of class " + element.ClassID + " isn't in the database.");
                return false;
            }
            foreach (string name in attributeNames)
            {
                if (element.TryGetAttribute(name, out ProductAttribute attribute) && attribute.AttributeID > 0)
                {
                    CurrentQBaseFile.setValue(attribute.AttributeID, attribute.Value);
                    attribute.SetOriginalValue<object>();
                }
            }
            return Commit();
        }

        /// <summary>
        /// Gives the stored product today's version id, as a save does.
        /// </summary>
        public bool UpdateVersionId(Product product)
        {
            string name = CommonUtils.GetName(new { QbaseInternalAttributeID.VersionID });
            if (!product.TryGetAttribute(name, out ProductAttribute version))
            {
                return false;
            }
            version.SetValue(DateTime.Today.ToString("yyyy.MM.dd"));
            return SaveAttribute(product, new List<string> { name });
        }

        #endregion
    }
}
