/*
 * Declares a short text and a read-only form of it with an appended count.
 */
namespace GarnoNex.Interfaces
{
    public interface ICatalogLayer
    {
        string ShortText { get; set; }
        string ShortTextWithCount { get; }

    }
}
