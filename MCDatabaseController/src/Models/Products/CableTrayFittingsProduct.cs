namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A cable tray fitting (bend, tee, cross, reducer, union, segment).
    /// </summary>
    public class CableTrayFittingsProduct : ElectricalFittingProductBase
    {
    }
}
