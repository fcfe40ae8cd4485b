namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A conduit or conduit fitting.
    /// </summary>
    public class ConduitFittingsProduct : ElectricalFittingProductBase
    {
    }
}
