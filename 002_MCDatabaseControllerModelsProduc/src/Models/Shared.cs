namespace MCDatabaseController.Models
{
    /// <summary>
    /// The home of shared model helpers that editors import with using static.
    /// </summary>
    public static class Shared
    {
    }
}
