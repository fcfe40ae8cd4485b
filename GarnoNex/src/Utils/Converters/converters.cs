/*
 * Provides WPF binding converters. One maps a value to a checked state and back, one combines
 * several booleans into a Visibility, and one reduces a product-selection state to a single
 * boolean. Only the first supports writing back; both multi-value converters throw
 * NotSupportedException from ConvertBack.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using GarnoNex.Models;
using MCDatabaseController.Utils;

namespace GarnoNex.Utils.Converters
{
    /// <summary>
    /// Lets a radio button bind to one value of a shared property, with ConverterParameter naming
    /// the value that button stands for.
    /// </summary>
    class ConvertBooleanToEnum : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value yields a null bool? rather than false. Otherwise the result is true
            // only when value equals parameter; for example, LOD with parameter LOD gives true.
            return value == null ? null as bool? : value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a checked button writes its parameter back. Unchecking returns
            // Binding.DoNothing, so the source keeps the value set by whichever button was
            // checked.
            return value != null && value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }

    public class ConvertBooleanToVisibilityMulti : IMultiValueConverter
    {
        /// <summary>
        /// By default the result is not inverted, and the hidden state keeps layout space unless
        /// XAML sets TypeWhenHidden to Collapsed.
        /// </summary>
        public bool Inverted { get; set; } = false;
        public Visibility TypeWhenHidden { get; set; } = Visibility.Hidden;
        /// <summary>
        /// Visible as soon as any value is the bool true (reversed when Inverted); non-bool or unset
        /// values count as false, and the hidden state is TypeWhenHidden.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool visible = values.Any(v => v is bool t && t);
            if (Inverted)
                visible = !visible;
            return visible ? Visibility.Visible : TypeWhenHidden;
        }


        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    class ConvertProductSelectionToBoolean : IMultiValueConverter
    {
        /// <summary>
        /// Needs at least two values. Returns true only when values[0] is non-null and values[1] is
        /// a supported ProductClass. values[2] and values[3] are optional: if missing, null or
        /// unset they are skipped, but if present values[2] must be true and values[3] false. For
        /// example, {x, cls, true, false} gives true and {x, cls, false} gives false, while a
        /// non-bool in either slot throws InvalidCastException.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] != null)
            {
                if (values[1] != null)
                {
                    // Compares exact types, so a subclass of ProductClass yields false.
                    if (values[1].GetType() == typeof(ProductClass))
                    {
                        var product = (ProductClass)values[1];

                        if (product != null && MCCommonUtils.IsSupportedClass(product.QbaseClass))
                        {
                            if (values.Length > 2 && values[2] != null && values[2] != DependencyProperty.UnsetValue)
                            {
                                if ((bool)values[2])
                                {
                                    if (values.Length > 3 && values[3] != null && values[3] != DependencyProperty.UnsetValue)
                                    {
                                        if (!(bool)values[3])
                                        {
                                            return true;
                                        }
                                    }
                                    else
                                    {
                                        return true;
                                    }      
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
