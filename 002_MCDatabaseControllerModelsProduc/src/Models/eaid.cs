using System;
using System.Collections.Generic;
using System.Linq;

namespace MCDatabaseController.Models
{
    /// <summary>
    /// The database's element attribute ids and their names.
    /// </summary>
    public static class eaid
    {
        /// <summary>
        /// The id of the sizing mode attribute.
        /// </summary>
        public const short SM_Mode = (short)ProductQmodelAttrConstants.QMODEL_SIZING_MODE;

        /// <summary>
        /// The holders that give further names to attributes that other holders name.
        /// </summary>
        private static readonly Type[] aliasHolders = { typeof(AProduct), typeof(AVariant), typeof(ProductAttributes), typeof(GroupAttributeID) };

        private static readonly Lazy<Dictionary<short, string>> names = new Lazy<Dictionary<short, string>>(CreateNames);

        /// <summary>
        /// The name of the attribute with this id, the key of the attribute in an element's
        /// attributes; an id that no holder names gives its number as text.
        /// </summary>
        public static string GetMCName(short attributeId)
        {
            return names.Value.TryGetValue(attributeId, out string name) ? name : attributeId.ToString();
        }

        /// <summary>
        /// Maps every id of the attribute-name holders (the enums of this namespace with short
        /// values) to its name; where holders disagree, the holders that aren't aliases win.
        /// </summary>
        private static Dictionary<short, string> CreateNames()
        {
            var holders = typeof(eaid).Assembly.GetTypes()
                .Where(type => type.IsEnum && type.Namespace == typeof(eaid).Namespace && Enum.GetUnderlyingType(type) == typeof(short))
                .OrderBy(type => aliasHolders.Contains(type))
                .ThenBy(type => type.Name);
            var result = new Dictionary<short, string>();
            foreach (Type holder in holders)
            {
                foreach (string name in Enum.GetNames(holder))
                {
                    short id = Convert.ToInt16(Enum.Parse(holder, name));
                    if (!result.ContainsKey(id))
                    {
                        result.Add(id, name);
                    }
                }
            }
            return result;
        }
    }
}
