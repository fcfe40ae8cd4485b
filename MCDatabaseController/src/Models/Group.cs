namespace MCDatabaseController.Models
{
    /// <summary>
    /// A product group of the database. Its id is its number; it has a name, descriptions and the
    /// number of the group it belongs to in the attribute qpdOwnerGroupID. Products name their
    /// group in qpdOwnerGroupId.
    /// </summary>
    public class Group : BaseElement
    {
        /// <summary>
        /// The group's number, its id as a number (0 when the id isn't one).
        /// </summary>
        public long IDNumber
        {
            get { return long.TryParse(ID, out long number) ? number : 0; }
            set { ID = value.ToString(); }
        }

        /// <summary>
        /// The number the group had before it was given a new one.
        /// </summary>
        public long OldIDNumber { get; set; }

        /// <summary>
        /// The number of the group this group belongs to; 0 for a top group.
        /// </summary>
        public long ParentGroupIDNumber
        {
            get { return GetAttributeValue<long>(nameof(GroupAttributeID.qpdOwnerGroupID)); }
            set
            {
                ProductAttribute parent = AddAttribute((short)GroupAttributeID.qpdOwnerGroupID, typeof(long), nameof(GroupAttributeID.qpdOwnerGroupID), null);
                if (value > 0)
                {
                    parent.SetValue(value);
                }
                else
                {
                    parent.Clear();
                }
            }
        }
    }
}
