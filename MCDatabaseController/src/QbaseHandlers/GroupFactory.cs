using MCDatabaseController.Models;
using MCDatabaseController.Utils;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// Makes group templates: a group of the group class with its attributes and a description
    /// per language, ready to be read or filled.
    /// </summary>
    public class GroupFactory
    {
        /// <summary>
        /// A group without values.
        /// </summary>
        public Group GetGroupTemplate()
        {
            var group = new Group { ClassID = Ecid.ecidLSymbol };
            group.AddAttribute((short)GroupAttributeID.qpdOwnerGroupID, typeof(long), nameof(GroupAttributeID.qpdOwnerGroupID), null);
            foreach (short languageCode in CommonUtils.LanguagesCodes())
            {
                group.GetLocalizedDescription(languageCode);
            }
            return group;
        }
    }
}
