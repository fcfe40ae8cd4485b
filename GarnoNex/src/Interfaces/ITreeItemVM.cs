/*
 * Declares a double-click handler for tree items that returns a boolean.
 */
namespace GarnoNex.Interfaces
{
    public interface ITreeItemVM
    {
        bool OnDoubleClick();
    }
}
