/*
 * Presents a sewer device product to the UI, supplying the selectable device types with localized
 * names and the default type.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models.Products;
using System.Collections.Generic;
using static MCDatabaseController.Models.Products.SewerDeviceProduct;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class SewerDeviceProductVM : ProductVM
    {
        public SewerDeviceProductVM(MCDatabaseController.Models.Product product, MainVM mainVM)
            : base(product, mainVM)
        {
        }

        public static Dictionary<System.Enum, string> DeviceTypeDictionary
        {
            get
            {
                // A new dictionary is built on each access, so the labels come from the current
                // localized string lookup. The keys are boxed as System.Enum.
                return new Dictionary<System.Enum, string>
                {
                    { SewerDeviceType.FloorDrain, App.LocalStr("DeviceType_FloorDrain") },
                    { SewerDeviceType.SewerPoint, App.LocalStr("DeviceType_SewerPoint") },
                };
            }
        }

        public static System.Enum DefaultDeviceType
        {
            get
            {
                // Floor drain is the default, matching the first entry offered.
                return SewerDeviceType.FloorDrain;
            }
        }
    }
}
