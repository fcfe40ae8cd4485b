using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models
{
    /// <summary>
    /// What products and variants share: class, id and name, the attributes keyed by name, the
    /// descriptions and market-area web links, the qmodel dimensions, and filling from and
    /// checking against product XML.
    /// </summary>
    public class BaseElement
    {
        #region Fields

        /// <summary>
        /// The XML element names that products and variants share; classes add their own to a
        /// copy.
        /// </summary>
        protected static readonly Dictionary<short, string> CommonElemNames = CreateCommonElemNames();

        private string name;

        private string className;

        #endregion

        #region Properties

        /// <summary>
        /// The id of the element's class in the database.
        /// </summary>
        public uint ClassID { get; set; }

        /// <summary>
        /// The element's id within its class.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// The element's name; classes that edit the name as an attribute (named "Name") keep it
        /// there too.
        /// </summary>
        public string Name
        {
            get { return Attributes.TryGetValue(nameof(Name), out ProductAttribute attribute) ? attribute.GetValue<string>() : name; }
            set
            {
                name = value;
                if (Attributes.TryGetValue(nameof(Name), out ProductAttribute attribute))
                {
                    attribute.SetValue(value);
                }
            }
        }

        /// <summary>
        /// The name of the element's class: the one given, else the class's name in the
        /// database.
        /// </summary>
        public string ClassName
        {
            get { return className ?? ecid.GetClassName(ClassID); }
            set { className = value; }
        }

        /// <summary>
        /// The attributes, keyed by attribute name.
        /// </summary>
        public Dictionary<string, ProductAttribute> Attributes { get; set; } = new Dictionary<string, ProductAttribute>();

        /// <summary>
        /// The descriptions, one per language.
        /// </summary>
        public List<LocalizedDescription> LocalizedDescriptions { get; set; } = new List<LocalizedDescription>();

        /// <summary>
        /// The web links, one per market area.
        /// </summary>
        public List<MarketAreaWebLink> MarketAreaWebLinks { get; set; } = new List<MarketAreaWebLink>();

        /// <summary>
        /// The qmodel parameters as dimensions, read from the qmodel calculation parameters.
        /// </summary>
        public List<Dimension> Dimensions { get; set; } = new List<Dimension>();

        /// <summary>
        /// The names of the XML elements that hold each attribute, by attribute id. Besides
        /// attributes the ids of ID, Name, the description languages and the market-area web link
        /// block are mapped.
        /// </summary>
        protected virtual Dictionary<short, string> AIDToElemNames
        {
            get { return CommonElemNames; }
        }

        /// <summary>
        /// The ids of the attributes that must have a value.
        /// </summary>
        protected virtual List<short> MandatoryAttributes
        {
            get { return new List<short>(); }
        }

        /// <summary>
        /// The ids of the attributes whose value must also pass <see cref="IsValidValue"/>.
        /// </summary>
        protected virtual List<short> MandatoryAttributesWithSpecialValidation
        {
            get { return new List<short>(); }
        }

        /// <summary>
        /// The names of the element's family attributes (dataset Attribute), whose values reports
        /// show.
        /// </summary>
        public List<string> BasicAttributes
        {
            get { return AttributeNamesOf(Dataset.Attribute); }
        }

        /// <summary>
        /// The names of the element's other non-technical attributes (datasets ProductAttribute and
        /// VariantAttribute), whose values reports show as well.
        /// </summary>
        public List<string> ForcedAttributes
        {
            get { return AttributeNamesOf(Dataset.ProductAttribute).Concat(AttributeNamesOf(Dataset.VariantAttribute)).ToList(); }
        }

        /// <summary>
        /// The qmodel parameters that the element's own parameters complete; none by default.
        /// </summary>
        protected virtual string QmodelParamsDefaults
        {
            get { return null; }
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Finds an attribute by name, or by another name the program uses for it (see
        /// ProductClasses.AttributeAliases).
        /// </summary>
        public bool TryGetAttribute(string name, out ProductAttribute attribute)
        {
            if (name == null)
            {
                attribute = null;
                return false;
            }
            if (Attributes.TryGetValue(name, out attribute))
            {
                return true;
            }
            if (QbaseHandlers.ProductClasses.AttributeAliases.TryGetValue(name, out string[] otherNames))
            {
                foreach (string otherName in otherNames)
                {
                    if (Attributes.TryGetValue(otherName, out attribute))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds an attribute by its database id.
        /// </summary>
        public bool TryGetAttribute(int attributeId, out ProductAttribute attribute)
        {
            attribute = GetAttribute((short)attributeId);
            return attribute != null;
        }

        /// <summary>
        /// Finds an attribute by its database id; null when the element has none.
        /// </summary>
        public ProductAttribute GetAttribute(short attributeId)
        {
            return Attributes.Values.FirstOrDefault(attribute => attribute.AttributeID == attributeId);
        }

        /// <summary>
        /// Adds an attribute without a value, or returns the one of that name.
        /// </summary>
        public ProductAttribute AddAttribute(int attributeId, Type type, string name, string structureType)
        {
            if (!TryGetAttribute(name, out ProductAttribute attribute))
            {
                attribute = new ProductAttribute { AttributeID = (short)attributeId, Type = type, AttributeName = name, StructureType = structureType };
                Attributes.Add(name, attribute);
            }
            return attribute;
        }

        /// <summary>
        /// Gives the named attribute the value of the one passed; the element keeps its own
        /// attribute object, or a copy of the one passed when it had none.
        /// </summary>
        public void SetAttribute<T>(string name, ProductAttribute attribute)
        {
            if (TryGetAttribute(name, out ProductAttribute own))
            {
                own.SetValue<T>(attribute.GetValue<T>());
            }
            else
            {
                ProductAttribute copy = attribute.Clone();
                copy.AttributeName = name;
                Attributes.Add(name, copy);
            }
        }

        /// <summary>
        /// Removes the named attribute's value; an element without the attribute is left as it is.
        /// </summary>
        public void ClearAttributeSafe(string name)
        {
            if (TryGetAttribute(name, out ProductAttribute attribute))
            {
                attribute.Clear();
            }
        }

        /// <summary>
        /// Sets the named attribute from text, converted to the attribute's type.
        /// </summary>
        public void SetAttributeValueAccordingToAttributeType(string name, string value)
        {
            TryGetAttribute(name, out ProductAttribute attribute);
            attribute.SetValue(ConvertText(value, attribute.Type));
        }

        /// <summary>
        /// Sets the named attribute to the value, converted to the attribute's type.
        /// </summary>
        public void SetAttributeValueAccordingToAttributeType(string name, object value)
        {
            TryGetAttribute(name, out ProductAttribute attribute);
            attribute.SetValueAccordingToType(value);
        }

        /// <summary>
        /// Sets the attribute with this id from text, converted to the attribute's type.
        /// </summary>
        public void SetAttributeValueAccordingToAttributeType(int attributeId, string value)
        {
            ProductAttribute attribute = GetAttribute((short)attributeId);
            attribute.SetValue(ConvertText(value, attribute.Type));
        }

        /// <summary>
        /// The value of the named attribute as T; default(T) when the element has no such
        /// attribute or no value.
        /// </summary>
        protected T GetAttributeValue<T>(string name)
        {
            return TryGetAttribute(name, out ProductAttribute attribute) ? attribute.GetValue<T>() : default(T);
        }

        /// <summary>
        /// Sets the value of the named attribute; an element without the attribute is left as it
        /// is.
        /// </summary>
        protected void SetAttributeValue<T>(string name, T value)
        {
            if (TryGetAttribute(name, out ProductAttribute attribute))
            {
                attribute.SetValue(value);
            }
        }

        /// <summary>
        /// The items of the array held in the named attribute, of type T; an empty list when the
        /// attribute is missing or empty.
        /// </summary>
        protected List<T> GetAttributeItems<T>(string name)
        {
            return (GetAttributeValue<object>(name) as System.Collections.IEnumerable)?.OfType<T>().ToList() ?? new List<T>();
        }

        /// <summary>
        /// Writes the items into the named attribute as an array of T; no items remove the value.
        /// </summary>
        protected void SetAttributeItems<T>(string name, IEnumerable<T> items)
        {
            T[] array = items?.ToArray();
            SetAttributeValue(name, array?.Length > 0 ? array : null);
        }

        /// <summary>
        /// The element's kind, kept by name in the deviceType attribute; fallback when the
        /// attribute names no kind of T.
        /// </summary>
        protected T GetDeviceType<T>(T fallback) where T : struct
        {
            return Enum.TryParse(GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.deviceType })), out T deviceType) ? deviceType : fallback;
        }

        /// <summary>
        /// Keeps the element's kind by name in the deviceType attribute.
        /// </summary>
        protected void SetDeviceType<T>(T deviceType) where T : struct
        {
            SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.deviceType }), deviceType.ToString());
        }

        /// <summary>
        /// The qmodel parameter mapped to the key in the qmodel parameter mapping
        /// (McrQMDParamsMapping, "KEY=PARAMETER;..."); null when not mapped.
        /// </summary>
        protected string GetQmodelParameterMapping(string key)
        {
            return QmodelParams.Parse(GetAttributeValue<string>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrQMDParamsMapping })))
                .FirstOrDefault(pair => pair.Key == key).Value;
        }

        /// <summary>
        /// Maps the key to the qmodel parameter in the qmodel parameter mapping; an empty
        /// parameter removes the key.
        /// </summary>
        protected void SetQmodelParameterMapping(string key, string parameter)
        {
            string name = CommonUtils.GetName(new { QbaseInternalAttributeID.McrQMDParamsMapping });
            List<KeyValuePair<string, string>> mapping = QmodelParams.Parse(GetAttributeValue<string>(name)).Where(pair => pair.Key != key).ToList();
            if (!string.IsNullOrEmpty(parameter))
            {
                mapping.Add(new KeyValuePair<string, string>(key, parameter));
            }
            SetAttributeValue(name, QmodelParams.Format(mapping));
        }

        private List<string> AttributeNamesOf(Dataset dataset)
        {
            return Attributes.Values.Where(attribute => attribute.Dataset == dataset).Select(attribute => attribute.AttributeName).ToList();
        }

        private static object ConvertText(string text, Type type)
        {
            if (type == null || type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Copies the attribute values (only those of selectedAttributes when given, none of the
        /// datasets skipped), descriptions, web links and dimensions to the target.
        /// </summary>
        internal void CopyContentTo(BaseElement target, Dictionary<string, ProductAttribute> selectedAttributes, List<Dataset> skippedDatasets)
        {
            foreach (ProductAttribute attribute in (selectedAttributes ?? Attributes).Values)
            {
                if (skippedDatasets?.Contains(attribute.Dataset) == true)
                {
                    continue;
                }
                if (target.Attributes.TryGetValue(attribute.AttributeName, out ProductAttribute own))
                {
                    own.SetValue(ProductAttribute.CopyValue(attribute.Value));
                }
                else
                {
                    target.Attributes.Add(attribute.AttributeName, attribute.Clone());
                }
            }
            target.LocalizedDescriptions = LocalizedDescriptions.Select(d => new LocalizedDescription { Description = d.Description, Language = d.Language, LanguageCodeShort = d.LanguageCodeShort }).ToList();
            target.MarketAreaWebLinks = MarketAreaWebLinks.Select(l => new MarketAreaWebLink
            {
                Code = l.Code,
                Country = l.Country,
                MarketAreaCodeShort = l.MarketAreaCodeShort,
                MarketAreaCodeString = l.MarketAreaCodeString,
                MarketAreaInUse = l.MarketAreaInUse,
                MarketAreaWeblinkShort = l.MarketAreaWeblinkShort,
                MarketAreaWeblinkString = l.MarketAreaWeblinkString,
                WebLink = l.WebLink
            }).ToList();
            target.Dimensions = Dimensions.Select(d => new Dimension { Name = d.Name, Value = d.Value, OriginalValue = d.OriginalValue, Description = d.Description }).ToList();
        }

        #endregion

        #region Descriptions and web links

        /// <summary>
        /// The description of the language with this attribute id, made (with an empty text) when
        /// missing.
        /// </summary>
        internal LocalizedDescription GetLocalizedDescription(short languageCode)
        {
            LocalizedDescription description = LocalizedDescriptions.FirstOrDefault(d => d.LanguageCodeShort == languageCode);
            if (description == null)
            {
                description = new LocalizedDescription { LanguageCodeShort = languageCode, Language = CommonUtils.Languages[languageCode], Description = string.Empty };
                LocalizedDescriptions.Add(description);
            }
            return description;
        }

        /// <summary>
        /// The web link of the market area with this web link id, made when missing.
        /// </summary>
        internal MarketAreaWebLink GetMarketAreaWebLink(short weblinkId)
        {
            MarketAreaWebLink link = MarketAreaWebLinks.FirstOrDefault(l => l.MarketAreaWeblinkShort == weblinkId);
            if (link == null)
            {
                var area = CommonUtils.MarketAreas.First(a => a.WeblinkId == weblinkId);
                link = new MarketAreaWebLink
                {
                    Code = string.Empty,
                    Country = area.Country,
                    MarketAreaCodeShort = area.AreaId,
                    MarketAreaCodeString = area.Code,
                    MarketAreaWeblinkShort = area.WeblinkId,
                    WebLink = string.Empty
                };
                MarketAreaWebLinks.Add(link);
            }
            return link;
        }

        #endregion

        #region XML

        /// <summary>
        /// Fills the element from product XML: each element named in AIDToElemNames sets its
        /// attribute (or ID, Name, a description or the web links). False when a value can't be
        /// taken; elements that are missing are left to <see cref="Validate"/>.
        /// </summary>
        public virtual bool Fill(XElement productInfo)
        {
            bool isFilled = true;
            foreach (KeyValuePair<short, string> pair in AIDToElemNames)
            {
                XElement element = GetXElement(productInfo, pair.Value, false);
                if (element == null)
                {
                    continue;
                }
                try
                {
                    if (pair.Key == (short)QbaseInternalAttributeID.ElementID)
                    {
                        ID = element.Value;
                    }
                    else if (pair.Key == (short)QbaseInternalAttributeID.ElementName)
                    {
                        Name = element.Value;
                    }
                    else if (pair.Key == (short)QbaseInternalAttributeID.MarketAreaWebLinks)
                    {
                        isFilled &= FillMarketAreaWebLinks(productInfo);
                    }
                    else if (CommonUtils.Languages.ContainsKey(pair.Key))
                    {
                        GetLocalizedDescription(pair.Key).Description = element.Value;
                    }
                    else
                    {
                        SetAttributeValueAccordingToAttributeType(pair.Key, element.Value);
                    }
                }
                catch (Exception)
                {
                    isFilled = false;
                }
            }
            return isFilled;
        }

        /// <summary>
        /// True when every mandatory attribute has a value and those with special validation pass
        /// it.
        /// </summary>
        public virtual bool Validate()
        {
            foreach (short attributeId in MandatoryAttributes)
            {
                ProductAttribute attribute = GetAttribute(attributeId);
                if (attribute == null || !attribute.IsValueSet)
                {
                    return false;
                }
            }
            foreach (short attributeId in MandatoryAttributesWithSpecialValidation)
            {
                ProductAttribute attribute = GetAttribute(attributeId);
                if (attribute == null || !IsValidValue(attribute))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The special validation: the version id must be a version, numbers must be above zero
        /// and text must not be blank.
        /// </summary>
        protected virtual bool IsValidValue(ProductAttribute attribute)
        {
            object value = attribute.Value;
            if (attribute.AttributeID == (short)QbaseInternalAttributeID.VersionID)
            {
                try
                {
                    ParseVersion(value as string);
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            if (value is string text)
            {
                return text.Trim().Length > 0;
            }
            if (value is IConvertible && !(value is bool))
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture) > 0;
            }
            return value != null;
        }

        /// <summary>
        /// The child element of this name (whatever its XML namespace); with isCreate true a
        /// missing one is added.
        /// </summary>
        protected XElement GetXElement(XElement parent, string name, bool isCreate)
        {
            XElement element = parent.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            if (element == null && isCreate)
            {
                element = new XElement(parent.Name.Namespace + name);
                parent.Add(element);
            }
            return element;
        }

        /// <summary>
        /// Fills the web links from the web link block under the parent, whose children are
        /// named by market area code (such as "BEL"); false when the block is missing or names
        /// an unknown area.
        /// </summary>
        protected bool FillMarketAreaWebLinks(XElement parent)
        {
            XElement block = GetXElement(parent, AIDToElemNames[(short)QbaseInternalAttributeID.MarketAreaWebLinks], false);
            if (block == null)
            {
                return false;
            }
            foreach (XElement areaElement in block.Elements())
            {
                var area = CommonUtils.MarketAreas.FirstOrDefault(a => a.Code == areaElement.Name.LocalName);
                if (area.Code == null)
                {
                    return false;
                }
                MarketAreaWebLink link = GetMarketAreaWebLink(area.WeblinkId);
                link.WebLink = areaElement.Value;
                link.MarketAreaInUse = true;
            }
            return true;
        }

        private static Dictionary<short, string> CreateCommonElemNames()
        {
            var names = new Dictionary<short, string>
            {
                { (short)QbaseInternalAttributeID.ElementID, "id" },
                { (short)QbaseInternalAttributeID.ElementName, "name" },
                { (short)QbaseInternalAttributeID.ProductMainmanufacturer, "manufacturer" },
                { (short)QbaseInternalAttributeID.ProductCodeALL, "productCode" },
                { (short)QbaseInternalAttributeID.VersionID, "versionId" },
                { (short)QbaseInternalAttributeID.MarketAreaWebLinks, "marketAreaWebLinks" }
            };
            foreach (KeyValuePair<short, string> language in CommonUtils.Languages)
            {
                names.Add(language.Key, language.Value);
            }
            return names;
        }

        #endregion

        #region Versions

        /// <summary>
        /// True when this element's version id is later than the other's. Versions are dates
        /// such as "2015.08.01", "2015-8-1", "2015 08 01", "2015/08/01" or plain digits such as
        /// "20150801"; anything else throws a FormatException.
        /// </summary>
        public bool IsNewerThan(BaseElement other)
        {
            return ParseVersion(VersionOf(this)) > ParseVersion(VersionOf(other));
        }

        private static string VersionOf(BaseElement element)
        {
            return element.GetAttribute((short)QbaseInternalAttributeID.VersionID)?.GetValue<string>();
        }

        /// <summary>
        /// A version as a number: separated parts are joined two digits each (year, month, day),
        /// plain digits are taken as they are. One kind of separator only, no empty parts.
        /// </summary>
        private static long ParseVersion(string version)
        {
            if (string.IsNullOrWhiteSpace(version))
            {
                throw new FormatException("The version id is empty.");
            }
            char[] separators = version.Where(c => !char.IsDigit(c)).Distinct().ToArray();
            if (separators.Length > 1 || (separators.Length == 1 && ".-/ ".IndexOf(separators[0]) < 0))
            {
                throw new FormatException("The version id '" + version + "' is not a date.");
            }
            string[] parts = separators.Length == 0 ? new[] { version } : version.Split(separators[0]);
            if (parts.Any(part => part.Length == 0) || parts.Skip(1).Any(part => part.Length > 2))
            {
                throw new FormatException("The version id '" + version + "' is not a date.");
            }
            long value = long.Parse(parts[0], CultureInfo.InvariantCulture);
            foreach (string part in parts.Skip(1))
            {
                value = value * 100 + long.Parse(part, CultureInfo.InvariantCulture);
            }
            return value;
        }

        #endregion

        #region Qmodel parameters

        /// <summary>
        /// Reads the dimensions from the qmodel calculation parameters. With
        /// isCreateMissingQmodelParams true a missing parameters attribute is added and the
        /// parameters of <see cref="QmodelParamsDefaults"/> that are missing become dimensions too.
        /// </summary>
        public void UpdateDimensionsFromQmodelParams(bool isCreateMissingQmodelParams = true)
        {
            ProductAttribute attribute = QmodelParams.GetQmodelParams(this);
            if (attribute == null && isCreateMissingQmodelParams)
            {
                attribute = AddAttribute((short)VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS, typeof(string),
                    CommonUtils.GetName(new { VariantQModelAttrConstants.QMODEL_CALCULATION_PARAMETERS }), null);
            }
            string values = attribute?.GetValue<string>();
            List<KeyValuePair<string, string>> parameters = isCreateMissingQmodelParams
                ? QmodelParams.Merge(QmodelParamsDefaults, values)
                : QmodelParams.Parse(values);
            Dimensions = parameters.Select(p => new Dimension { Name = p.Key, Value = p.Value, OriginalValue = p.Value }).ToList();
        }

        /// <summary>
        /// Writes the dimensions back into the qmodel calculation parameters; parameters without
        /// a dimension keep their values.
        /// </summary>
        public void UpdateQmodelParamsFromDimensions()
        {
            ProductAttribute attribute = QmodelParams.GetQmodelParams(this);
            if (attribute == null || Dimensions.Count == 0)
            {
                return;
            }
            string dimensions = QmodelParams.Format(Dimensions.Select(d => new KeyValuePair<string, string>(d.Name, d.Value)));
            attribute.SetValue(QmodelParams.Format(QmodelParams.Merge(attribute.GetValue<string>(), dimensions)));
        }

        #endregion
    }
}
