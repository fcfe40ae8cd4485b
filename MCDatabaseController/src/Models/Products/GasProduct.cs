namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A gas device, component or valve (classes 4409160, 5457736, 5654344); its data are edited at product level.
    /// </summary>
    public class GasProduct : Product
    {
    }
}
