namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A mixing valve (class 5655895).
    /// </summary>
    public class MixingValveProduct : Product
    {
    }
}
