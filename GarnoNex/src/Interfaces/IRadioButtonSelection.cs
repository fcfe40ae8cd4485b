/*
 * Declares a bound collection of radio-button device types and a method that applies one item as
 * the selection.
 */
using GarnoNex.Utils.Models;
using System.Collections.ObjectModel;

namespace GarnoNex.Interfaces
{
    public interface IRadioButtonSelection
    {
        ObservableCollection<RadioButtonListItem> DeviceTypes { get; set; }
        void UpdateSelection(RadioButtonListItem item);
    }
}
