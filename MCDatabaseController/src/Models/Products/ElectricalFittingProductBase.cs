namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A cable tray or conduit fitting, edited with an angle set.
    /// </summary>
    public class ElectricalFittingProductBase : CableTrayAndConduitFittingsProduct
    {
    }
}
