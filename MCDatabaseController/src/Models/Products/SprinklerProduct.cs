namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A sprinkler (class 5264215); its data are edited at product level.
    /// </summary>
    public class SprinklerProduct : Product
    {
    }
}
