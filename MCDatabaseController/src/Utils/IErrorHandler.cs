namespace MCDatabaseController.Utils
{
    /// <summary>
    /// Takes the errors and debug messages of the data library; the program shows or logs them.
    /// </summary>
    public interface IErrorHandler
    {
        void AddError(PException e);

        void AddFatalError(PException e);

        void AddDebug(string message);
    }
}
