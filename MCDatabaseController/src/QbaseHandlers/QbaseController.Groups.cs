using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models;

namespace MCDatabaseController.QbaseHandlers
{
    /// <summary>
    /// The database's product groups: members of the group class with their number as id, a name,
    /// descriptions and the number of the group they belong to (attribute qpdOwnerGroupID).
    /// Products name their group in qpdOwnerGroupId (the same attribute id).
    /// </summary>
    public partial class QbaseController
    {
        #region Ids

        /// <summary>
        /// The ids of the members of the class, with the class id; with objTypeProdDatabase only
        /// the members of that object type (1150 lists the products).
        /// </summary>
        public Dictionary<string, uint> ReadAllIDs(uint QbaseClass, short? objTypeProdDatabase)
        {
            var ids = new Dictionary<string, uint>();
            for (bool found = CurrentQBaseFile.fetchFirstMember(QbaseClass); found; found = CurrentQBaseFile.fetchNextMember())
            {
                if (objTypeProdDatabase == null || CurrentQBaseFile.getObjectType() == objTypeProdDatabase)
                {
                    ids[CurrentQBaseFile.getId()] = QbaseClass;
                }
            }
            return ids;
        }

        #endregion

        #region Groups

        /// <summary>
        /// Reads the group with this id into the group passed (a template of GroupFactory). False
        /// when the database has no such group.
        /// </summary>
        public bool ReadGroup(uint classId, string id, Group group)
        {
            return ReadMember(classId, QbaseObjectType.Group, id, group, "Group");
        }

        /// <summary>
        /// Adds the group to the database; false when its number is taken.
        /// </summary>
        public bool CreateGroup(Group group)
        {
            if (CurrentQBaseFile.fetchMember(group.ClassID, QbaseObjectType.Group, group.ID))
            {
                ReportError("Group " + group.ID + " is already in the database.");
                return false;
            }
            CurrentQBaseFile.createMember(group.ClassID, QbaseObjectType.Group, group.ID);
            WriteMember(group);
            return Commit();
        }

        /// <summary>
        /// Saves the group, made in the database when missing.
        /// </summary>
        public bool SaveGroup(Group group)
        {
            FetchOrCreateMember(group.ClassID, QbaseObjectType.Group, group.ID);
            WriteMember(group);
            return Commit();
        }

        /// <summary>
        /// Removes the group. Its products and groups move to the group it belongs to as stored
        /// (out of every group when it is a top group); a removal of the group it belonged to may
        /// have changed that since the group passed was read.
        /// </summary>
        public bool RemoveGroup(Group group)
        {
            long parentNumber = CurrentQBaseFile.fetchMember(group.ClassID, QbaseObjectType.Group, group.ID)
                ? System.Convert.ToInt64(CurrentQBaseFile.getValue((short)GroupAttributeID.qpdOwnerGroupID) ?? 0L)
                : group.ParentGroupIDNumber;
            foreach (uint classId in CurrentQBaseFile.getClassIds())
            {
                for (bool found = CurrentQBaseFile.fetchFirstMember(classId); found; found = CurrentQBaseFile.fetchNextMember())
                {
                    object owner = CurrentQBaseFile.getValue((short)GroupAttributeID.qpdOwnerGroupID);
                    if (owner != null && System.Convert.ToInt64(owner) == group.IDNumber)
                    {
                        CurrentQBaseFile.setValue((short)GroupAttributeID.qpdOwnerGroupID, parentNumber > 0 ? (object)parentNumber : null);
                    }
                }
            }
            if (CurrentQBaseFile.fetchMember(group.ClassID, QbaseObjectType.Group, group.ID))
            {
                CurrentQBaseFile.deleteMember();
            }
            return Commit();
        }

        /// <summary>
        /// The lowest group number (from 1) that no group has.
        /// </summary>
        public long FindFirstFreeGroupNumber()
        {
            var numbers = new HashSet<long>(ReadAllIDs(Ecid.ecidLSymbol, QbaseObjectType.Group).Keys
                .Select(id => long.TryParse(id, out long number) ? number : 0));
            long free = 1;
            while (numbers.Contains(free))
            {
                free++;
            }
            return free;
        }

        #endregion
    }
}
