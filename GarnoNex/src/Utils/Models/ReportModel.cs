/*
 * Data holders for reports on database transfer changes and database validation.
 * AttributeChangeReportItem records an attribute's old and new values. AttributeReportItem groups
 * messages for one attribute under a report type. BaseElementReportItem and ProductReportItem
 * attach such items to an element and its spreadsheet row.
 */
using MCDatabaseController.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security.Cryptography;

namespace GarnoNex.Utils.Models
{
    /// <summary>
    /// Report properties for database transfer changes and database validation
    /// </summary>
    public class AttributeChangeReportItem
    {
        public AttributeChangeReportItem(string attributeName, object oldValue, object newValue)
        {
            AttributeName = attributeName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string AttributeName { get; set; }

        public object OldValue { get; set; }

        public object NewValue { get; set; }

        /// <summary>
        /// True only when the runtime type of OldValue is exactly object, such as a plain new
        /// object(). A null OldValue throws here.
        /// </summary>
        public bool IsValueRecord => OldValue.GetType() == typeof(object);

        public T GetOldValue<T>()
        {
            // A plain cast: a mismatched T throws InvalidCastException, and a null value throws
            // when T is a non-nullable value type.
            return (T)OldValue;
        }

        public T GetNewValue<T>()
        {
            return (T)NewValue;
        }

    }

    public class AttributeReportItem
    {
        public enum AttributeReportItemType
        {
            FamilyData,
            TechnicalData,
            ValidationData
        }

        public AttributeReportItem(string attributeName, List<string> messages, AttributeReportItemType reportItemType)
        {
            AttributeName = attributeName;
            // The messages are copied into a new collection, so later changes to the passed list
            // do not appear in the report.
            Messages = new ObservableCollection<string>(messages);
            ReportItemType = reportItemType;
        }

        public AttributeReportItemType ReportItemType { get; set; }

        public string AttributeName { get; set; }

        public ObservableCollection<string> Messages { get; set; }
    }

    public class ProductReportItem : BaseElementReportItem
    {
        public ProductReportItem(BaseElement baseElement, List<AttributeReportItem> attributeChangeReportItems, bool hasVariants, int excelRow) : base(baseElement, attributeChangeReportItems, excelRow)
        {
            HasVariants = hasVariants;
        }

        /// <summary>
        /// Not set by the constructor; it stays null until the caller assigns the variant entries.
        /// </summary>
        public List<BaseElementReportItem> VariantReportItems { get; set; }

        public bool HasVariants { get; set; }
    }

    public class BaseElementReportItem
    {
        private Dictionary<string, string> classDictionary;

        public BaseElementReportItem(BaseElement baseElement, List<AttributeReportItem> attributeChangeReportItems, int excelRow)
        {
            BaseElement = baseElement;
            AttributeChangeReportItems = attributeChangeReportItems;
            Row = excelRow;
            classDictionary = MCCommonUtils.ClassTypeDictionary();
        }

        public BaseElement BaseElement { get; set; }

        public string Name => BaseElement.Name;

        public int Row { get; set; }

        public List<AttributeReportItem> AttributeChangeReportItems { get; set; }
        /// <summary>
        /// Makes two lookups: the class id is turned into a class name, and that name must be a key
        /// of the class type dictionary, or the read throws KeyNotFoundException.
        /// </summary>
        public string ClassName => classDictionary[Ecid.GetClassName(BaseElement.ClassID)];

        /// <summary>
        /// Requires a non-null list; an empty list gives false.
        /// </summary>
        public bool HasAttributeChangeReportItems => AttributeChangeReportItems.Count > 0;
    }

    public class ProductChangeReportItem
    {
        public ProductChangeReportItem(string productName, string className, List<AttributeChangeReportItem> attributeChangeReportItems)
        {
            ProductName = productName;
            ClassName = className;
            AttributeChangeReportItems = attributeChangeReportItems;
        }

        public string ProductName { get; set; }
        public string ClassName { get; set; }
        public List<AttributeChangeReportItem> AttributeChangeReportItems { get; set; }
    }
}
