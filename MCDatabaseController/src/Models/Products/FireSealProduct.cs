namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A fire seal (class 5526342): one size (sizing mode 0) edited at product level, or a
    /// variant per size (sizing mode 2).
    /// </summary>
    public class FireSealProduct : Product
    {
        protected override short[] SizingModes
        {
            get { return new short[] { 0, 2 }; }
        }
    }
}
