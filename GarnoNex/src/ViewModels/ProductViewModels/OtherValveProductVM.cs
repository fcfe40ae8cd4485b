/*
 * Presents valve device types as radio items and keeps the product's Shape attribute and
 * DeviceType in step with the chosen item. UpdateSelection writes a chosen item back to both
 * values. ReadSelection maps the stored shape value back to a device type and selects the matching
 * item. While ReadSelection does this, the disableCheck field is set, and UpdateSelection reads
 * that field to skip change checking. The static DeviceTypeDictionary and DefaultDeviceType
 * provide the same labels and a CheckValve default without an instance.
 */
using System;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarnoNex.Interfaces;
using System.Linq;
using MCDatabaseController.Utils;
using GarnoNex.Utils.Models;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.ViewModels.ProductViewModels
{
    /// <summary>
    /// View model for other valve products; device-type radio items write the chosen type back to
    /// the product's shape attribute.
    /// </summary>
    public class OtherValveProductVM : ProductVM, IRadioButtonSelection
    {
        #region Private Fields

        /// <summary>
        /// Null when the product is not an OtherValveProduct; ReadSelection checks for that, but
        /// UpdateSelection does not.
        /// </summary>
        private OtherValveProduct otherValveProduct;
        /// <summary>
        /// True only inside ReadSelection while an item is being selected; UpdateSelection skips
        /// CheckAttributeChanges when it is set.
        /// </summary>
        private bool disableCheck;

        #endregion

        #region Public Constructors

        public OtherValveProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {
            // The as cast gives null rather than throwing for a different product type.
            otherValveProduct = product as OtherValveProduct;

            // The list holds every ValveDeviceType except Other, so Other can never be chosen from
            // these items.
            DeviceTypes = new ObservableCollection<RadioButtonListItem>
            {
                 new RadioButtonListItem(App.LocalStr("DeviceType_CheckValve"),
                    this,
                    OtherValveProduct.ValveDeviceType.CheckValve),
                 new RadioButtonListItem(App.LocalStr("DeviceType_MagneticValve"),
                    this,
                    OtherValveProduct.ValveDeviceType.MagneticValve),
                new RadioButtonListItem(App.LocalStr("DeviceType_PneumaticValve"),
                    this,
                    OtherValveProduct.ValveDeviceType.PneumaticValve),
                new RadioButtonListItem(App.LocalStr("DeviceType_PressureReducingValve"),
                    this,
                    OtherValveProduct.ValveDeviceType.PressureReducingValve),
                 new RadioButtonListItem(App.LocalStr("DeviceType_SafetyValve"),
                    this,
                    OtherValveProduct.ValveDeviceType.SafetyValve),
                new RadioButtonListItem(App.LocalStr("DeviceType_ThreeWayValve"),
                    this,
                    OtherValveProduct.ValveDeviceType.ThreeWayValve),
                new RadioButtonListItem(App.LocalStr("DeviceType_ThreeWayValveWithMotor"),
                    this,
                    OtherValveProduct.ValveDeviceType.ThreeWayValveWithMotor),
               new RadioButtonListItem(App.LocalStr("DeviceType_TwoWayValveManual"),
                    this,
                    OtherValveProduct.ValveDeviceType.TwoWayValveManual),
                new RadioButtonListItem(App.LocalStr("DeviceType_TwoWayValveWithMotor"),
                    this,
                    OtherValveProduct.ValveDeviceType.TwoWayValveWithMotor),
            };
            // Products that are not third-party keep an Other type, which then has no matching
            // radio item for ReadSelection to select.
            if (IsThirdPartyProduct)
            {
                // Third-party products are switched from Other to CheckValve, since Other has no
                // radio item.
                if (otherValveProduct != null &&
                    otherValveProduct.DeviceType == MCDatabaseController.Models.Products.OtherValveProduct.ValveDeviceType.Other)
                {
                    otherValveProduct.DeviceType = MCDatabaseController.Models.Products.OtherValveProduct.ValveDeviceType.CheckValve;
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// A new dictionary is built on each access, so labels are localized when read; its keys
        /// match the DeviceTypes list and likewise leave out Other.
        /// </summary>
        public static Dictionary<System.Enum, string> DeviceTypeDictionary
        {
            get
            {
                return new Dictionary<System.Enum, string>
                {
                    { OtherValveProduct.ValveDeviceType.CheckValve, App.LocalStr("DeviceType_CheckValve") },
                    { OtherValveProduct.ValveDeviceType.MagneticValve, App.LocalStr("DeviceType_MagneticValve") },
                    { OtherValveProduct.ValveDeviceType.PneumaticValve, App.LocalStr("DeviceType_PneumaticValve") },
                    { OtherValveProduct.ValveDeviceType.PressureReducingValve, App.LocalStr("DeviceType_PressureReducingValve") },
                    { OtherValveProduct.ValveDeviceType.SafetyValve, App.LocalStr("DeviceType_SafetyValve") },
                    { OtherValveProduct.ValveDeviceType.ThreeWayValve, App.LocalStr("DeviceType_ThreeWayValve") },
                    { OtherValveProduct.ValveDeviceType.ThreeWayValveWithMotor, App.LocalStr("DeviceType_ThreeWayValveWithMotor") },
                    { OtherValveProduct.ValveDeviceType.TwoWayValveManual, App.LocalStr("DeviceType_TwoWayValveManual") },
                    { OtherValveProduct.ValveDeviceType.TwoWayValveWithMotor, App.LocalStr("DeviceType_TwoWayValveWithMotor") },
                };
            }
        }

        /// <summary>
        /// Matches the type the constructor assigns to third-party products whose type was Other.
        /// </summary>
        public static System.Enum DefaultDeviceType
        {
            get { return OtherValveProduct.ValveDeviceType.CheckValve; }
        }

        public ObservableCollection<RadioButtonListItem> DeviceTypes
        {
            get { return this.PropertyValue(() => DeviceTypes); }
            set { this.SetPropertyValue(() => DeviceTypes, value); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// The stored shape is read after base initialization on every call, so the radio list
        /// reflects the product's current Shape value.
        /// </summary>
        public override void InitializeIncludedViewModels()
        {
            base.InitializeIncludedViewModels();
            ReadSelection();
        }

        public void ReadSelection()
        {
            if (otherValveProduct != null)
            {
                // Attribute 1110 holds the selected shape as a list of shorts; only the first
                // entry is used.
                otherValveProduct.TryGetAttribute((int)QbaseInternalAttributeID.Shape, out ProductAttribute shapeAttr);
                // An empty shape list leaves every item as it was; GetValue is called twice, once
                // for the count and once for the first entry.
                if (shapeAttr != null && shapeAttr.GetValue<List<short>>().Count > 0)
                {
                    short selectedShape = shapeAttr.GetValue<List<short>>()[0];
                    // Reverse lookup by value: if several types map to the same short, the first
                    // pair in enumeration order wins. If none matches, FirstOrDefault yields the
                    // enum's default value as the key.
                    OtherValveProduct.ValveDeviceType deviceType = otherValveProduct.DeviceTypeDictionary
                        .FirstOrDefault(x => x.Value == selectedShape).Key;
                    // Set around the programmatic selection so UpdateSelection skips change
                    // checking while loading.
                    disableCheck = true;
                    // ItemEnum is cast back to ValveDeviceType for the comparison; if no item
                    // carries that type, nothing is selected.
                    var item = DeviceTypes.FirstOrDefault(x => (OtherValveProduct.ValveDeviceType)x.ItemEnum == deviceType);
                    if (item != null)
                    {
                        item.IsSelected = true;
                    }
                }
                // Reset outside the inner if, so the flag is cleared even when no shape was found.
                disableCheck = false;
            }
        }

        /// <summary>
        /// After this, the Shape list holds exactly one entry, the short mapped from the item's
        /// type, which is what ReadSelection later reads back from index 0.
        /// </summary>
        public void UpdateSelection(RadioButtonListItem item)
        {
            // Shape attribute and DeviceType are written together so that they stay in step.
            otherValveProduct.Attributes["Shape"].SetValue(
                new List<short> { otherValveProduct.DeviceTypeDictionary[(OtherValveProduct.ValveDeviceType)item.ItemEnum] });
            otherValveProduct.DeviceType = (OtherValveProduct.ValveDeviceType)item.ItemEnum;
            if (!disableCheck)
            {
                // CheckChanges is read at each call here rather than held in a field.
                CheckChanges.CheckAttributeChanges();
            }
            // Validation errors are cleared on every selection, whether or not change checking
            // ran.
            CommonUtils.ForEach(VariantVMs, x => ((OtherValveVariantVM)x).ClearValidationErrors());
        }

        #endregion
    }
}
