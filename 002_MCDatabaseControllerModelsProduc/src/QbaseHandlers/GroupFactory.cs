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
        /// The class of the database's product groups.
        /// </summary>
        internal const uint GroupClassID = 4673584;

        /// <summary>
        /// A group without values.
        /// </summary>
        public Group GetGroupTemplate()
        {
            var group = new Group { ClassID = GroupClassID };
            group.AddAttribute((short)GroupAttributeID.qpdOwnerGroupID, typeof(long), nameof(GroupAttributeID.qpdOwnerGroupID), null);
            foreach (short languageCode in CommonUtils.LanguagesCodes())
            {
                group.GetLocalizedDescription(languageCode);
            }
            return group;
        }
    }
}
