/*
 * Declares a Close call that carries a boolean result, as a dialog returns.
 */
namespace GarnoNex.Views.Dialog
{
    public interface ICloseable
    {
        void Close(bool result);
    }
}
