/*
 * Declares two boolean checks to run before accepting OK or Cancel.
 */
namespace GarnoNex.Interfaces
{
    public interface IConfirmOnExit
    {
        bool ConfirmOnOK();

        bool ConfirmOnCancel();
    }
}
