/*
 * Offers three fan device types, each keyed by enum value and labelled with a localized string,
 * and starts with the one-system type selected. Neither property raises change notifications, so
 * the view only sees later assignments if it reads the values again.
 */
using System.Collections.Generic;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models.Products;
using GarnoNex.Utils;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class DuctFanTypeSelectionVM : BaseVM
    {
        public DuctFanTypeSelectionVM()
        {
            DeviceTypes = new Dictionary<FanProduct.DeviceType, string>
            {
                { FanProduct.DeviceType.TypeFanOneSystem, App.LocalStr("DeviceType_FanOneSystem") },
                { FanProduct.DeviceType.TypeFanSupply, App.LocalStr("DeviceType_FanSupply") },
                { FanProduct.DeviceType.TypeFanExtract, App.LocalStr("DeviceType_FanExtract") }
            };

            SelectedDeviceType = FanProduct.DeviceType.TypeFanOneSystem;
        }
        public Dictionary<FanProduct.DeviceType, string> DeviceTypes { get; set; }
        public FanProduct.DeviceType SelectedDeviceType { get; set; }
    }
}
