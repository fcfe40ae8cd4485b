namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// An external well (class 5721939): one size (sizing mode 0) edited at product level, or a
    /// variant per size (sizing mode 2). The sizing mode is named SelectProduct in
    /// <see cref="ExternalWellAttributes"/>.
    /// </summary>
    public class ExternalWellProduct : Product
    {
        protected override short[] SizingModes
        {
            get { return new short[] { 0, 2 }; }
        }
    }
}
