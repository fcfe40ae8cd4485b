using GarnoNex.Utils;
using MCDatabaseController.Models;
using System;
using System.Collections.Generic;

#pragma warning disable 0618

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// Provides a representation of one product attribute for the UI
    /// </summary>
    public class ProductAttributeVM : BaseVM
    {
        #region variables

        /// <summary>
        /// Actual product attribute object
        /// </summary>
        private ProductAttribute productAttribute;

        /// <summary>
        /// Change Checker
        /// </summary>
        private CheckChanges checkChanges;

        /// <summary>
        /// main vm
        /// </summary>
        private MainVM mainVM;

        #endregion variables

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductAttributeVM" /> class.
        /// </summary>
        /// <param name="productAttribute">Underlying product attribute data</param>
        /// <param name="checkChanges">Change checker</param>
        /// <param name="mainVM">The main viewmodel</param>
        public ProductAttributeVM(ProductAttribute productAttribute, CheckChanges checkChanges, MainVM mainVM)
        {
            this.productAttribute = productAttribute;
            this.checkChanges = checkChanges;
            this.mainVM = mainVM;
        }
        #endregion constructor

        #region properties

        /// <summary>
        /// Gets or sets the unique numeric id
        /// </summary>
        public Int16 AttributeID { get; set; }

        /// <summary>
        /// Gets or sets the name of this attribute
        /// </summary>
        public String AttributeName { get; set; }

        /// <summary>
        /// Gets the type of this attribute
        /// </summary>
        [Obsolete]
        public MCDatabaseController.QbaseHandlers.BaseElementFactory.AttributeType Type { get; set; }

        /// <summary>
        /// Gets or sets the type-specific value. Can be used for all attributes of type "List&lt;Int64&gt;"
        /// </summary>
        [Obsolete]
        public List<Int64> LongValue
        {
            get { return this.productAttribute.GetValue<List<Int64>>(); }
            set
            {
                this.productAttribute.SetValue<List<Int64>>(value);
                if (!this.checkChanges.IsDisableChangeChecking)
                {
                    this.checkChanges.CheckAttributeChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets the type-specific value. Can be used for all attributes of type "List&lt;Double&gt;"
        /// </summary>
        [Obsolete]
        public List<Double> DoubleValue
        {
            get { return this.productAttribute.GetValue<List<Double>>(); }
            set
            {
                this.productAttribute.SetValue<List<Double>>(value);
                if (!this.checkChanges.IsDisableChangeChecking)
                {
                    this.checkChanges.CheckAttributeChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets the type-specific value. Can be used for all attributes of type "byte"
        /// </summary>
        [Obsolete]
        public Byte ByteValue
        {
            get { return this.productAttribute.GetValue<Byte>(); }
            // The setters of ByteValue, StringList and StructureArray write without change
            // checking or notification.
            set { this.productAttribute.SetValue<Byte>(value); }
        }

        /// <summary>
        /// Gets or sets the type-specific value. Can be used for all attributes of type "String"
        /// </summary>
        [Obsolete]
        public String StringValue
        {
            get { return this.productAttribute.GetValue<String>(); }

            set
            {
                // Writing an empty string over an already empty value is ignored: no change check,
                // no header update and no notification. A null value throws here.
                if (!value.Equals(String.Empty) || !this.StringValue.Equals(String.Empty))
                {
                    this.productAttribute.SetValue<String>(value);
                    if (!this.checkChanges.IsDisableChangeChecking)
                    {
                        this.checkChanges.CheckAttributeChanges();
                    }

                    // Edits to string attributes refresh the product variant header data.
                    this.mainVM.UpdateProductVariantHeaderData();

                    NotifyPropertyChanged("StringValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type-specific value. Can be used for all attributes of type "List&lt;String&gt;"
        /// </summary>
        [Obsolete]
        public List<string> StringList
        {
            get { return this.productAttribute.GetValue<List<String>>(); }

            set { this.productAttribute.SetValue<List<String>>(value); }
        }

        /// <summary>
        /// Gets or sets the type-specific value. Can be used for all attributes of type "Structure"
        /// </summary>
        [Obsolete]
        public object Structure
        {
            get { return this.productAttribute.GetValue<object>(); }

            set
            {
                this.productAttribute.SetValue<object>(value);
                if (!this.checkChanges.IsDisableChangeChecking)
                {
                    this.checkChanges.CheckAttributeChanges();
                }
            }
        }

        /// <summary>
        /// Gets or sets the type-specific value. Can be used for all attributes of type "StructureArray"
        /// </summary>
        [Obsolete]
        public object[] StructureArray
        {
            get { return this.productAttribute.GetValue<object[]>(); }
            set { this.productAttribute.SetValue<object[]>(value); }
        }

        /// <summary>
        /// Gets the type of the C# Structure (for attributes of type "Structure" or "StructureArray" only)
        /// </summary>
        [Obsolete]
        public String StructureType
        {
            get { return this.productAttribute.StructureType; }
            set { this.productAttribute.StructureType = value; }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Get method for generic type attribute values
        /// </summary>
        /// <typeparam name="T">Attribute type</typeparam>
        /// <returns>Returns product attribute base on type</returns>
        public T GetValue<T>()
        {
            return this.productAttribute.GetValue<T>();
        }

        /// <summary>
        /// Set method for generic type attribute values with checkchange logic.
        /// </summary>
        /// <typeparam name="T">Attribute value type.</typeparam>
        /// <param name="newValue">Product attributte new value.</param>
        /// <param name="forceCheckChanges">Check changes always, even if value has not changed (not recommended except for fans)</param>
        public void SetValue<T>(T newValue, bool forceCheckChanges = false)
        {
            this.productAttribute.SetValue<T>(newValue);
            // The branch follows the attribute's stored Type, not T. A String attribute is handled
            // the same way whatever T is passed.
            switch (this.productAttribute.Type)
            {
                case Type type when (type == typeof(String)):
                    if (!this.checkChanges.IsDisableChangeChecking)
                    {
                        this.checkChanges.CheckAttributeChanges();
                    }

                    this.mainVM.UpdateProductVariantHeaderData();
                    break;
                case Type type when type == typeof(object) || type == typeof(List<Double>) || type == typeof(List<Int64>):
                    if (!this.checkChanges.IsDisableChangeChecking)
                    {
                        this.checkChanges.CheckAttributeChanges();
                    }

                    break;
                default:
                    // Other types are checked only when forced, and forcing bypasses
                    // IsDisableChangeChecking.
                    if (forceCheckChanges)
                    {
                        this.checkChanges.CheckAttributeChanges();
                    }

                    break;
            }
        }
        #endregion methods
    }
}
