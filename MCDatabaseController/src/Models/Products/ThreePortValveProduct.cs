namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A three-way valve (class 5649224).
    /// </summary>
    public class ThreePortValveProduct : Product
    {
    }
}
