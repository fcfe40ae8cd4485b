using System.Collections.Generic;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A pipe series or pipe fitting (bends, tees, reducers ...). These are kept from every
    /// version of MC and from the Revit application (MRV) before the class's version.
    /// </summary>
    public class PipeSeriesAndFittingsProduct : Product
    {
        /// <summary>
        /// The classes that need a later Revit application version than the minimum; an empty
        /// version keeps the class from every version.
        /// </summary>
        private static readonly Dictionary<uint, string> revitVersions = new Dictionary<uint, string>
        {
            { 6246224, "181" },
            { 6245971, "190" },
            { 6246227, string.Empty },
            { 6248787, string.Empty },
            { 6245968, string.Empty },
            { 6248784, string.Empty }
        };

        public override void HandleExcludeApplication(string applicationString = "")
        {
            if (!revitVersions.TryGetValue(ClassID, out string revitVersion))
            {
                revitVersion = MinimumApplicationVersion;
            }
            base.HandleExcludeApplication("MC,MRV" + revitVersion);
        }
    }
}
