namespace MCDatabaseController.Models
{
    /// <summary>
    /// An attribute given by its id; CommonUtils.GetName gives the attribute's name.
    /// </summary>
    public class AttributeKey<T>
    {
        public AttributeKey(T id)
        {
            Id = id;
        }

        /// <summary>
        /// The attribute's id.
        /// </summary>
        public T Id { get; }

        /// <summary>
        /// The attribute's name.
        /// </summary>
        public override string ToString()
        {
            return eaid.GetMCName(System.Convert.ToInt16(Id));
        }
    }
}
