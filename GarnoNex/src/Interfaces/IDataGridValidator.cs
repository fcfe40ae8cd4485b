/*
 * Declares an error text for independent rows and a validation entry point.
 */
namespace GarnoNex.Interfaces
{
    public interface IDataGridValidator
    {
        string IndependentRowError { get; set; }
        void ValidationHandler();
    }
}
