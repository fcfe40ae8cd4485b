/*
 * Declares a selection flag, an optional flag and a name, plus a method that sets the selection
 * explicitly.
 */
using GarnoNex.ViewModels.VariantViewModels;

namespace GarnoNex.Interfaces
{
    public interface ISelectableObject
    {
        bool IsSelected { get; set; }
        bool IsOptional { get; set; }
        string Name { get; set; }

        void SetIsSelected(bool value);
    }
}
