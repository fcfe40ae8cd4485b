namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// Another piped device (class 4479048), with a pressure drop curve.
    /// </summary>
    public class OtherDeviceProduct : Product
    {
    }
}
