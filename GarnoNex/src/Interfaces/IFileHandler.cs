/*
 * Declares opening a Qpd file by name, with an integer result.
 */
namespace GarnoNex.Interfaces
{
    public interface IFileHandler
    {
        int OpenQpdCmdExecute(string fileName);
    }
}
