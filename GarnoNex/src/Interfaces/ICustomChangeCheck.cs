/*
 * Declares a check for custom attribute changes against a given comparison value.
 */
namespace GarnoNex.Interfaces
{
    public interface ICustomChangeCheck
    {
        bool CheckCustomAttributeChanges(object compareValue);
    }
}
