/*
 * Declares an Hn dimension-data error flag and a way to recheck summary validation.
 */
namespace GarnoNex.Interfaces
{
    public interface IHnDeviceDimDataDevice
    {
        bool IsHnDeviceDimDataValidationErrors { get; set; }

        void CheckSummaryValidationErrors();
    }
}
