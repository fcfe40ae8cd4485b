// Stand-in for the outside calculation engine, which can't be had: the base of its calculators, each
// computing from the search item it was made from.
namespace TorviLix
{
    /// <summary>
    /// A calculator made from a product search item (CProductSearch.getAs...).
    /// </summary>
    public abstract class CCalculator
    {
        internal CProductSearchItem item = new CProductSearchItem();

        internal void setItem(CProductSearchItem item)
        {
            this.item = item ?? new CProductSearchItem();
        }
    }
}
