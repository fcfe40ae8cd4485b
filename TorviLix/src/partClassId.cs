// Stand-in for the part classes of the outside product search engine, which can't be had.
namespace TorviLix
{
    /// <summary>
    /// Part class a product search is limited to. Codes follow declaration order from 0, so never
    /// reorder or insert.
    /// </summary>
    public enum partClassId
    {
        pcNone
    }
}
