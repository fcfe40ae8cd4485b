/*
 * Declares a Cn system-volume error flag and a way to recheck summary validation.
 */
namespace GarnoNex.Interfaces
{
    public interface ICnSystemVolumeDevice
    {
        bool IsCnSystemVolumeValidationErrors { get; set; }

        void CheckSummaryValidationErrors();
    }
}
