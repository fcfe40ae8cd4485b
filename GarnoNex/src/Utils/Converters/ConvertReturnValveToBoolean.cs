/*
 * Maps a list of long values to the strings "True" or "False" for a WPF binding, and maps a
 * checked value back to a new list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace GarnoNex.Utils.Converters
{
    class ConvertReturnValveToBoolean : IValueConverter
    {
        List<long> temp;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-lists and lists with fewer than two elements give "False"; for example, {5, 2}
            // gives "True".
            if (value is List<long> list && list.Count > 1)
            {
                if (list[1] == 2)
                    return "True";
            }

            return "False";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            temp = new List<long>();
            // A false or null value returns null instead of a list.
            if (value != null && (bool)value)
            {
                // Builds {2, 2}, whose second element passes the test in Convert.
                temp.Insert(0, 2);
                temp.Insert(1, 2);
                return temp;
            }
            else
                return null;
        }
    }
}
