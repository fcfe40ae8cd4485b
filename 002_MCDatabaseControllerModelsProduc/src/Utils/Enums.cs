namespace MCDatabaseController.Utils
{
    /// <summary>
    /// The home of utility enumerations that editors import with using static.
    /// </summary>
    public static class Enums
    {
    }
}
