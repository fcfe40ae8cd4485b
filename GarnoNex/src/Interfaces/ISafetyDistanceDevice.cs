/*
 * Declares separate error flags for round and rectangular safety distances and a way to recheck
 * summary validation.
 */
namespace GarnoNex.Interfaces
{
    public interface ISafetyDistanceDevice
    {
        bool IsSafetyDistanceRoundValidationErrors { get; set; }
        bool IsSafetyDistanceRectValidationErrors { get; set; }

        void CheckSummaryValidationErrors();
    }
}
