using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.QbaseHandlers;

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

        private static readonly Lazy<Dictionary<short, string>> holderNames = new Lazy<Dictionary<short, string>>(CreateHolderNames);

        /// <summary>
        /// The name of the attribute with this id, the key of the attribute in an element's
        /// attributes: its name in the attribute sets of the classes, else its name in the
        /// attribute-name holders; an id that neither names gives its number as text.
        /// </summary>
        public static string GetMCName(short attributeId)
        {
            if (ProductClasses.TryGetAttributeName(attributeId, out string name) || holderNames.Value.TryGetValue(attributeId, out name))
            {
                return name;
            }
            return attributeId.ToString();
        }

        /// <summary>
        /// Maps every id of the attribute-name holders (the enums of this namespace with short
        /// values, in the order of their names) to its first name.
        /// </summary>
        private static Dictionary<short, string> CreateHolderNames()
        {
            var holders = typeof(eaid).Assembly.GetTypes()
                .Where(type => type.IsEnum && type.Namespace == typeof(eaid).Namespace && Enum.GetUnderlyingType(type) == typeof(short))
                .OrderBy(type => type.Name);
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
