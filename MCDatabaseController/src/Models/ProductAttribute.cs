using System;
using System.Collections;
using System.Globalization;

namespace MCDatabaseController.Models
{
    /// <summary>
    /// One attribute of a product or variant: its id in the database, its name (the key in
    /// <see cref="BaseElement.Attributes"/>), its value type and its value, with the value last
    /// read or saved kept aside to tell changes.
    /// </summary>
    public class ProductAttribute
    {
        #region Properties

        /// <summary>
        /// The attribute's id in the database.
        /// </summary>
        public short AttributeID { get; set; }

        /// <summary>
        /// The attribute's name, its key in the element's attributes.
        /// </summary>
        public string AttributeName { get; set; }

        /// <summary>
        /// The name of the data structure of a structured value.
        /// </summary>
        public string StructureType { get; set; }

        /// <summary>
        /// The type of the attribute's value.
        /// </summary>
        public Type Type { get; set; }

        /// <summary>
        /// The group of attributes this one belongs to when a product is copied.
        /// </summary>
        public Dataset Dataset { get; set; }

        /// <summary>
        /// The current value; null when none is set.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// A copy of the value as last read or saved.
        /// </summary>
        public object OriginalValue { get; private set; }

        /// <summary>
        /// True when a value is set (an empty string counts as none).
        /// </summary>
        public bool IsValueSet
        {
            get { return Value != null && !(Value is string text && text.Length == 0); }
        }

        /// <summary>
        /// True when the value differs from the original value.
        /// </summary>
        public bool IsValueChanged
        {
            get { return !ValuesEqual(Value, OriginalValue); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The value as T; numbers and text are converted, a missing value gives default(T).
        /// </summary>
        public T GetValue<T>()
        {
            if (Value == null)
            {
                return default(T);
            }
            if (Value is T value)
            {
                return value;
            }
            if (Value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)) && !typeof(T).IsEnum)
            {
                return (T)Convert.ChangeType(Value, typeof(T), CultureInfo.InvariantCulture);
            }
            return default(T);
        }

        /// <summary>
        /// Sets the value; lists and objects are kept by reference.
        /// </summary>
        public void SetValue<T>(T value)
        {
            Value = value;
        }

        /// <summary>
        /// Sets the value converted to the attribute's type.
        /// </summary>
        public void SetValueAccordingToType(object value)
        {
            Value = value == null || Type == null || Type.IsInstanceOfType(value)
                ? value
                : Convert.ChangeType(value, Type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Removes the value.
        /// </summary>
        public void Clear()
        {
            Value = null;
        }

        /// <summary>
        /// Keeps a copy of the current value as the original value.
        /// </summary>
        public void SetOriginalValue<T>()
        {
            OriginalValue = CopyValue(GetValue<T>());
        }

        /// <summary>
        /// Puts back a copy of the original value.
        /// </summary>
        public void ResetToOriginalValue()
        {
            Value = CopyValue(OriginalValue);
        }

        /// <summary>
        /// A copy of this attribute with a copy of its value.
        /// </summary>
        public ProductAttribute Clone()
        {
            ProductAttribute clone = (ProductAttribute)MemberwiseClone();
            clone.Value = CopyValue(Value);
            clone.OriginalValue = CopyValue(OriginalValue);
            return clone;
        }

        /// <summary>
        /// Attributes are equal when their ids and values are: lists element by element, other
        /// values through their own Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ProductAttribute other && AttributeID == other.AttributeID && ValuesEqual(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return AttributeID;
        }

        private static bool ValuesEqual(object first, object second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            if (first is IList firstList && second is IList secondList)
            {
                if (firstList.Count != secondList.Count)
                {
                    return false;
                }
                for (int i = 0; i < firstList.Count; i++)
                {
                    if (!ValuesEqual(firstList[i], secondList[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return first.Equals(second);
        }

        /// <summary>
        /// A copy of a value: lists and arrays item by item, objects with a Clone method through
        /// it; text and numbers need none.
        /// </summary>
        internal static object CopyValue(object value)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(copy.GetValue(i)), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item));
                }
                return copy;
            }
            var cloneMethod = value.GetType().GetMethod("Clone", Type.EmptyTypes);
            return cloneMethod == null ? value : cloneMethod.Invoke(value, null);
        }

        #endregion
    }
}
