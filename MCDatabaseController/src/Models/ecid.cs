using MCDatabaseController.QbaseHandlers;

namespace MCDatabaseController.Models
{
    /// <summary>
    /// The database's element classes.
    /// </summary>
    public static class ecid
    {
        /// <summary>
        /// The name of the class with this id.
        /// </summary>
        public static string GetClassName(uint classId)
        {
            return ProductClasses.Get(classId).Name;
        }
    }
}
