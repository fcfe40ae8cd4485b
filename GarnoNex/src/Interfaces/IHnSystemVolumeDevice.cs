/*
 * Declares an Hn system-volume error flag and a way to recheck summary validation.
 */
namespace GarnoNex.Interfaces
{
    public interface IHnSystemVolumeDevice
    {
        bool IsHnSystemVolumeValidationErrors { get; set; }

        void CheckSummaryValidationErrors();
    }
}
