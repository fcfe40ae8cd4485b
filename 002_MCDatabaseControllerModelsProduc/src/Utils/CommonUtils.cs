using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using MCDatabaseController.Models;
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
        /// The market areas: code, country, the attribute id of the in-use flag and the attribute
        /// id of the web link.
        /// </summary>
        internal static readonly List<(string Code, string Country, short AreaId, short WeblinkId)> MarketAreas = new List<(string, string, short, short)>
        {
            ("BEL", "Belgium", 8410, 8510), ("CHE", "Switzerland", 8411, 8511), ("CZE", "Czech Republic", 8412, 8512),
            ("DEU", "Germany", 8413, 8513), ("DNK", "Denmark", 8414, 8514), ("ESP", "Spain", 8415, 8515),
            ("EST", "Estonia", 8416, 8516), ("FIN", "Finland", 8417, 8517), ("FRA", "France", 8418, 8518),
            ("GBR", "United Kingdom", 8419, 8519), ("NLD", "Netherlands", 8420, 8520), ("NOR", "Norway", 8421, 8521),
            ("POL", "Poland", 8422, 8522), ("SWE", "Sweden", 8423, 8523)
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
