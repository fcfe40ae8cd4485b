/*
 * Holds a map from enum device types to display strings, plus the currently selected enum value,
 * which starts as the constructor's default.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using System;
using System.Collections.Generic;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class DeviceTypeSelectionVM : BaseVM
    {
        public DeviceTypeSelectionVM(Dictionary<Enum, string> deviceTypes, Enum defaultSelection)
        {
            DeviceTypes = deviceTypes;
            SelectedDeviceType = defaultSelection;
        }
        public Dictionary<Enum, string> DeviceTypes { get; set; }

        public Enum SelectedDeviceType { get; set; }
    }
}
