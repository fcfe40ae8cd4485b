/*
 * Declares a Cn dimension-data error flag and a way to recheck summary validation.
 */
namespace GarnoNex.Interfaces
{
    public interface ICnDeviceDimDataDevice
    {
        bool IsCnDeviceDimDataValidationErrors { get; set; }

        void CheckSummaryValidationErrors();
    }
}
