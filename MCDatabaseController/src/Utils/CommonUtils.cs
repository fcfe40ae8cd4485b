using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using Qdraw;

namespace MCDatabaseController.Utils
{
    /// <summary>
    /// Helpers shared by the library and the program: attribute names, port orientation, and the
    /// languages and market areas whose descriptions and web links a product carries.
    /// </summary>
    public static class CommonUtils
    {
        #region Languages and market areas

        /// <summary>
        /// Attribute id of each description language, with the language's culture name.
        /// </summary>
        internal static readonly Dictionary<short, string> Languages = new Dictionary<short, string>
        {
            { 2001, "en-GB" }, { 2002, "fi-FI" }, { 2003, "sv-SE" }, { 2004, "de-DE" }, { 2005, "fr-FR" },
            { 2006, "nb-NO" }, { 2007, "da-DK" }, { 2008, "cs-CZ" }, { 2009, "pl-PL" }, { 2010, "nl-NL" },
            { 2011, "es-ES" }, { 2012, "et-EE" }, { 2013, "ru-RU" }, { 2014, "it-IT" }
        };

        /// <summary>
        /// The market areas: code, country, the attribute id of the in-use flag, the attribute
        /// id of the web link and the attribute id of the local product code.
        /// </summary>
        internal static readonly List<(string Code, string Country, short AreaId, short WeblinkId, short CodeId)> MarketAreas = new List<(string, string, short, short, short)>
        {
            ("BEL", "Belgium", 8410, 8510, 8610), ("CHE", "Switzerland", 8411, 8511, 8611), ("CZE", "Czech Republic", 8412, 8512, 8612),
            ("DEU", "Germany", 8413, 8513, 8613), ("DNK", "Denmark", 8414, 8514, 8614), ("ESP", "Spain", 8415, 8515, 8615),
            ("EST", "Estonia", 8416, 8516, 8616), ("FIN", "Finland", 8417, 8517, 8617), ("FRA", "France", 8418, 8518, 8618),
            ("GBR", "United Kingdom", 8419, 8519, 8619), ("NLD", "Netherlands", 8420, 8520, 8620), ("NOR", "Norway", 8421, 8521, 8621),
            ("POL", "Poland", 8422, 8522, 8622), ("SWE", "Sweden", 8423, 8523, 8623)
        };

        /// <summary>
        /// The attribute ids of the description languages.
        /// </summary>
        public static List<short> LanguagesCodes()
        {
            return Languages.Keys.ToList();
        }

        /// <summary>
        /// The attribute ids of the market-area web links.
        /// </summary>
        public static IEnumerable<short> WeblinkCodes()
        {
            return MarketAreas.Select(area => area.WeblinkId);
        }

        /// <summary>
        /// The description language (culture name) of each country code that spreadsheets use
        /// for description columns: the language's region ("FI" gives "fi-FI"), and "USA" for
        /// English.
        /// </summary>
        public static readonly Dictionary<string, string> CountryCodeLanguage = Languages.Values
            .Select(culture => new KeyValuePair<string, string>(culture.Substring(culture.IndexOf('-') + 1), culture))
            .Concat(new[] { new KeyValuePair<string, string>("USA", "en-GB") })
            .ToDictionary(pair => pair.Key, pair => pair.Value);

        /// <summary>
        /// The languages the program's user interface can be set to: culture name and the
        /// language's English name.
        /// </summary>
        public static Dictionary<string, string> UILanguages()
        {
            return Languages.Values.ToDictionary(culture => culture, culture => new CultureInfo(culture).Parent.EnglishName);
        }

        #endregion

        #region Values

        /// <summary>
        /// Runs the action on each item.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// The bytes of a fixed-width text field without its trailing padding (zero bytes).
        /// </summary>
        public static byte[] TrimEnd(byte[] field)
        {
            int length = field?.Length ?? 0;
            while (length > 0 && field[length - 1] == 0)
            {
                length--;
            }
            byte[] trimmed = new byte[length];
            Array.Copy(field ?? trimmed, trimmed, length);
            return trimmed;
        }

        /// <summary>
        /// Widens min and max to the adjustment positions of the curve rows that have one
        /// (not -999), counting those rows in notEmptyRows.
        /// </summary>
        public static void DefineMaxAndMinPressureAdjustment(ref float min, ref float max, ref int notEmptyRows, IEnumerable<ADpCurves> curves)
        {
            foreach (ADpCurves row in curves ?? Enumerable.Empty<ADpCurves>())
            {
                if (row.a != NumberText.Unset)
                {
                    min = Math.Min(min, row.a);
                    max = Math.Max(max, row.a);
                    notEmptyRows++;
                }
            }
        }

        /// <summary>
        /// True for a 3D model of the old format: only those keep a format version (attribute
        /// 1204 of their model member), so any version above 0 marks one.
        /// </summary>
        public static bool IsOldQmodel(int version)
        {
            return version > 0;
        }

        #endregion

        #region Names

        /// <summary>
        /// The name of an enum value, of an attribute key (the name of its attribute), or of the
        /// single property of an anonymous object: GetName(new { Holder.NAME }) gives "NAME". A
        /// property holding a plain short id gives the name of the attribute with that id:
        /// GetName(new { PAR1649 = (short)1649 }) gives the name of attribute 1649.
        /// </summary>
        public static string GetName<T>(T item)
        {
            if (item is Enum || item is AttributeKey<short>)
            {
                return item.ToString();
            }
            PropertyInfo property = typeof(T).GetProperties()[0];
            if (property.GetValue(item) is short attributeId)
            {
                return eaid.GetMCName(attributeId);
            }
            return property.Name;
        }

        /// <summary>
        /// The name of the member the expression reads: GetName&lt;T&gt;(x => x.Member) gives "Member".
        /// </summary>
        public static string GetName<T>(Expression<Func<T, object>> expression)
        {
            Expression body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }

        /// <summary>
        /// True for the shared databases of no single manufacturer ("Generic" or "Standard").
        /// </summary>
        public static bool IsGenericOrStandard(string manufacturer)
        {
            return string.Equals(manufacturer, "Generic", StringComparison.OrdinalIgnoreCase)
                || string.Equals(manufacturer, "Standard", StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Connection ports

        /// <summary>
        /// Where the target port sits relative to the source port, which points to the front: a
        /// target pointing the same way is at the back, one pointing the opposite way on the
        /// source's axis is at the rear and off the axis at the bottom, one pointing across is at
        /// the top; a target without a direction counts as front.
        /// </summary>
        public static ConnectionPortOrientation GetPortOrientation(CQmdConnectionPoint source, CQmdConnectionPoint target)
        {
            source.getPosition(out double sx, out double sy, out double sz);
            source.getDirection(out double sdx, out double sdy, out double sdz);
            target.getPosition(out double tx, out double ty, out double tz);
            target.getDirection(out double tdx, out double tdy, out double tdz);

            double sourceLength = Math.Sqrt(sdx * sdx + sdy * sdy + sdz * sdz);
            double targetLength = Math.Sqrt(tdx * tdx + tdy * tdy + tdz * tdz);
            if (sourceLength == 0 || targetLength == 0)
            {
                return ConnectionPortOrientation.Front;
            }

            double cosine = (sdx * tdx + sdy * tdy + sdz * tdz) / (sourceLength * targetLength);
            if (cosine > 0.99)
            {
                return ConnectionPortOrientation.Back;
            }
            if (cosine < -0.99)
            {
                // Distance of the target from the line through the source along its direction.
                double rx = tx - sx, ry = ty - sy, rz = tz - sz;
                double along = (rx * sdx + ry * sdy + rz * sdz) / sourceLength;
                double offset = Math.Sqrt(Math.Max(0, rx * rx + ry * ry + rz * rz - along * along));
                return offset < 1e-6 ? ConnectionPortOrientation.Rear : ConnectionPortOrientation.Bottom;
            }
            return ConnectionPortOrientation.Top;
        }

        #endregion
    }
}
