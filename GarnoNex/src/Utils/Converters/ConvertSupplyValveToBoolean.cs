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
    class ConvertSupplyValveToBoolean : IValueConverter
    {
        List<long> temp;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is List<long> list && list.Count > 1)
            {
                // Only a second element of 1 gives "True"; for example, {2, 1} does, {2, 2} does
                // not.
                if (list[1] == 1)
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
                // Builds {2, 1}, which Convert reads back as "True".
                temp.Insert(0, 2);
                temp.Insert(1, 1);
                return temp;
            }
            else
                return null;
        }
    }
}
