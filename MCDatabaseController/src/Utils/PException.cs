using System;

namespace MCDatabaseController.Utils
{
    /// <summary>
    /// An error of the data library, handed to an <see cref="IErrorHandler"/>.
    /// </summary>
    public class PException : Exception
    {
        public PException(string message) : base(message)
        {
        }
    }
}
