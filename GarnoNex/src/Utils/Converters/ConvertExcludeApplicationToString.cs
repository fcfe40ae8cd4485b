/*
 * Turns an application version number bound from the GUI into a short label ending in an arrow,
 * such as "2023 ->". Convert maps each known version to its release text, puts the binding
 * parameter in front and appends " ->". An unknown version gets the localized not-supported label
 * with no prefix or arrow, and a null value gives an empty string. ConvertBack throws, so bindings
 * that use this converter must be one-way.
 */
using System;
using System.Windows.Data;

namespace GarnoNex.Utils.Converters
{
    /// <summary>
    /// Converts enum value to a string, for example "2023 ->" for ProjectCatalog
    /// </summary>
    public class ConvertExcludeApplicationToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = "";

            if (value != null)
            {
                // A case can match only when the value arrives as a boxed int. For any other type
                // the as-cast yields null, which matches no case and falls through to default.
                switch (value as int?)
                {
                    case (int)ApplicationVersion.AC28:
                        stringValue = "2012.11"; break;
                    case (int)ApplicationVersion.AC29:
                        stringValue = "2013.4"; break;
                    case (int)ApplicationVersion.AC30:
                        stringValue = "2013.11"; break;
                    case (int)ApplicationVersion.AC31:
                        stringValue = "2014.4"; break;
                    case (int)ApplicationVersion.AC32:
                        stringValue = "2014.11"; break;
                    case (int)ApplicationVersion.AC33:
                        stringValue = "2015.4"; break;
                    case (int)ApplicationVersion.AC34:
                        stringValue = "2015.11"; break;
                    case (int)ApplicationVersion.AC35:
                        stringValue = "2016.4"; break;
                    case (int)ApplicationVersion.AC36:
                        stringValue = "2016.11"; break;
                    case (int)ApplicationVersion.AC37:
                        stringValue = "2018"; break;
                    case (int)ApplicationVersion.AC37UR1:
                        stringValue = "2018 UR-1"; break;
                    case (int)ApplicationVersion.AC37UR2:
                        stringValue = "2018 UR-2"; break;
                    case (int)ApplicationVersion.AC37UR3:
                        stringValue = "2018 UR-3"; break;
                    case (int)ApplicationVersion.AC38:
                        stringValue = "2019"; break;
                    case (int)ApplicationVersion.AC38UR2:
                        stringValue = "2019 UR-2"; break;
                    case (int)ApplicationVersion.AC39:
                        stringValue = "2020"; break;
                    case (int)ApplicationVersion.AC39UR1:
                        stringValue = "2020 UR-1"; break;
                    case (int)ApplicationVersion.AC39UR2:
                        stringValue = "2020 UR-2"; break;
                    case (int)ApplicationVersion.AC40:
                        stringValue = "2021"; break;
                    case (int)ApplicationVersion.AC40UR1:
                        stringValue = "2021 UR-1"; break;
                    case (int)ApplicationVersion.AC40UR2:
                        stringValue = "2021 UR-2"; break;
                    case (int)ApplicationVersion.AC41:
                        stringValue = "2022"; break;
                    case (int)ApplicationVersion.AC42:
                        stringValue = "2023"; break;
                    case (int)ApplicationVersion.AC42UR2:
                        stringValue = "2023 UR-2"; break;
                    case (int)ApplicationVersion.AC43:
                        stringValue = "2026"; break;
                    case (int)ApplicationVersion.AC43UR1:
                        stringValue = "2026 UR-1"; break;
                    default:
                        // Every number without a case ends here, including enum members not listed
                        // above.
                        stringValue = App.LocalStr("Label_NotSupported"); break;
                }

                // Example: a value equal to (int)ApplicationVersion.AC42 with parameter "X" gives
                // "X2023 ->". With a null parameter, string.Format writes nothing for it, giving
                // "2023 ->". The comparison with the not-supported label keeps that label free of
                // prefix and arrow.
                return stringValue != App.LocalStr("Label_NotSupported") ? string.Format("{0}{1} ->", parameter, stringValue) : stringValue;
            }

            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any attempt to convert back throws, so the target value is never written back to the
            // source.
            throw new NotSupportedException();
        }
    }
}
