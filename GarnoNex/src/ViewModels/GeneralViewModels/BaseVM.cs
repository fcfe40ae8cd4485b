using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// Base of the program's view models: change notification, a property store, and validation
    /// through <see cref="IDataErrorInfo"/>, which WPF bindings query with the bound property's name
    /// and which answers through <see cref="OnValidate"/>.
    /// </summary>
    /// <remarks>
    /// The store keeps a value per property. A property named by an expression (<c>() => Name</c>)
    /// is stored under its declaring class and name, so a property that hides an inherited one
    /// with <c>new</c> keeps its own value (RectanglePreviewVM.ShapeVMs beside
    /// ShapePreviewVM.ShapeVMs); a property named by a string (or by the calling member) is stored
    /// under its name. Each property uses one of the two forms.
    /// <para>The store raises PropertyChanged itself when a stored value changes. PropertyChanged.Fody
    /// (FodyWeavers.xml) also weaves the subclasses' setters: it returns early from a setter when the
    /// getter already returns the new value, and calls <see cref="NotifyPropertyChanged(string)"/>
    /// (found by its name) at the end of each setter that does not notify its own name itself. A
    /// store-backed setter that changes its value therefore raises twice; bindings re-read and the
    /// row view models' validation handlers queue one more pass.</para>
    /// </remarks>
    public class BaseVM : INotifyPropertyChanged, IDataErrorInfo
    {
        private readonly Dictionary<string, object> propertyValues = new Dictionary<string, object>();

        /// <summary>
        /// Raised with the name of a property whose value changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Notification

        /// <summary>
        /// Raises PropertyChanged for the named property; the name defaults to the calling member.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for the property named by the expression, e.g. <c>() => Name</c>.
        /// </summary>
        protected void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            NotifyPropertyChanged(GetMember(property).Name);
        }

        /// <summary>
        /// Stores the value in the field and raises PropertyChanged for the named property (by
        /// default the calling member), whether or not the value changed.
        /// </summary>
        protected void SetAndRaise<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            NotifyPropertyChanged(propertyName);
        }

        #endregion

        #region Property store

        /// <summary>
        /// The stored value of the property named by the expression, or default(T) if none was set.
        /// </summary>
        protected T PropertyValue<T>(Expression<Func<T>> property)
        {
            return StoredValue<T>(GetStoreKey(property));
        }

        /// <summary>
        /// The stored value of the named property (by default the calling member), or default(T)
        /// if none was set.
        /// </summary>
        protected T PropertyValue<T>([CallerMemberName] string propertyName = null)
        {
            return StoredValue<T>(propertyName);
        }

        /// <summary>
        /// Stores the value of the property named by the expression and raises PropertyChanged for
        /// it if the value changed.
        /// </summary>
        protected void SetPropertyValue<T>(Expression<Func<T>> property, T value)
        {
            if (StoreValue(GetStoreKey(property), value))
            {
                NotifyPropertyChanged(GetMember(property).Name);
            }
        }

        /// <summary>
        /// Stores the value of the named property and raises PropertyChanged for it if the value
        /// changed.
        /// </summary>
        protected void SetPropertyValue<T>(string propertyName, T value)
        {
            if (StoreValue(propertyName, value))
            {
                NotifyPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Stores the value of the calling property (the name comes from the caller) and raises
        /// PropertyChanged for it if the value changed.
        /// </summary>
        protected void SetPropertyValue(object value, [CallerMemberName] string propertyName = null)
        {
            SetPropertyValue<object>(propertyName, value);
        }

        #endregion

        #region Validation

        /// <summary>
        /// The validation message for the named property, empty when the value is valid. Subclasses
        /// with rules override it; the base has none.
        /// </summary>
        protected virtual string OnValidate(string propertyName)
        {
            return string.Empty;
        }

        /// <summary>
        /// Asked by bindings with ValidatesOnDataErrors; answered by <see cref="OnValidate"/>.
        /// </summary>
        string IDataErrorInfo.this[string columnName] => OnValidate(columnName);

        /// <summary>
        /// Errors are reported per property only.
        /// </summary>
        string IDataErrorInfo.Error => string.Empty;

        #endregion

        /// <summary>
        /// The value stored under the key, or default(T) if none was stored.
        /// </summary>
        private T StoredValue<T>(string key)
        {
            object value;
            return propertyValues.TryGetValue(key, out value) ? (T)value : default(T);
        }

        /// <summary>
        /// Stores the value under the key; true if it differs from the value stored before.
        /// </summary>
        private bool StoreValue(string key, object value)
        {
            object oldValue;
            if (propertyValues.TryGetValue(key, out oldValue) && Equals(oldValue, value))
            {
                return false;
            }
            propertyValues[key] = value;
            return true;
        }

        /// <summary>
        /// The store key of the property in an expression: its declaring class and name.
        /// </summary>
        private static string GetStoreKey<T>(Expression<Func<T>> property)
        {
            MemberInfo member = GetMember(property);
            return member.DeclaringType.FullName + "." + member.Name;
        }

        /// <summary>
        /// The property in an expression such as <c>() => Name</c>.
        /// </summary>
        private static MemberInfo GetMember<T>(Expression<Func<T>> property)
        {
            Expression body = property.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return ((MemberExpression)body).Member;
        }
    }
}
