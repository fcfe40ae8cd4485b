namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// An accessory (class 5522241): one size (sizing mode 0) edited at product level, or a
    /// variant per size (sizing mode 2).
    /// </summary>
    public class AccessoriesProduct : Product
    {
        protected override short[] SizingModes
        {
            get { return new short[] { 0, 2 }; }
        }
    }
}
