namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A duct or duct fitting of a duct series (bends, tees, reducers ...), sized by a code structure.
    /// </summary>
    public class DuctSeriesAndFittingsProduct : CodeStructProduct
    {
    }
}
