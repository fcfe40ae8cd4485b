/*
 * Presents a water device product for editing. It maps a radio-button list of four device types
 * onto the product's short "deviceType" attribute code and a constant-flow flag. The codes come
 * from two static dictionaries on WaterDeviceProduct, keyed by the radio item names: one holds
 * constant-flow codes, which start with "C", and the other holds the plain codes.
 * InitializeIncludedViewModels fills in a default code if it is empty, and ReadSelection then
 * marks the matching item. After that, UpdateSelection and the IsConstantFlow setter write the
 * code back. The fire-hydrant distance is held as text and mirrored into the "DistanceToOutlet_mm"
 * attribute as a short.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using GarnoNex.Utils;
using GarnoNex.Utils.Models;
using GarnoNex.ViewModels.GeneralViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class WaterDeviceProductVM : ProductVM, Interfaces.IRadioButtonSelection
    {
        WaterDeviceProduct waterDeviceProduct;
        private string _fireHydrantDistanceToOutlet;
        private bool _isFireHydrant = false;
        /// <summary>
        /// Chooses which dictionary GetShortDeviceType reads. Several methods write this field
        /// directly and then raise the change by name, so the property setter, and with it
        /// UpdateSelection, is not run again.
        /// </summary>
        private bool isConstantFlow = false;

        /// <summary>
        /// Determines whether the device is a fire hydrant
        /// </summary>
        public bool IsFireHydrant
        {
            get => _isFireHydrant;
            set => SetAndRaise(ref _isFireHydrant, value, nameof(IsFireHydrant));
        }
        /// <summary>
        /// Device distance to outlet in mm.
        /// </summary>
        public string FireHydrantDistanceToOutlet
        {
            get => _fireHydrantDistanceToOutlet;
            set => SetFireHydrantDistanceToOutlet(value);
        }

        /// <summary>
        /// Determines whether <see cref="WaterDeviceProduct"/> has a constant flow.
        /// </summary>
        public bool IsConstantFlow
        {
            get => isConstantFlow;
            // Running UpdateSelection with the current item rewrites the stored code from the
            // other dictionary. For cold-and-hot or fire hydrant, UpdateConstantFlowVisibility
            // inside it resets the flag to false again.
            set
            {
                isConstantFlow = value;
                UpdateSelection(SelectedItem);
                NotifyPropertyChanged(nameof(IsConstantFlow));
            }
        }
        public bool IsConstantFlowEnabled
        {
            get => PropertyValue(() => IsConstantFlowEnabled);
            set => SetPropertyValue(() => IsConstantFlowEnabled, value);
        }
        /// <summary>
        /// Gets or sets the item for <see cref="WaterDeviceProduct"/>.
        /// Determines which device type has been selected.
        /// </summary>
        public RadioButtonListItem SelectedItem { get; set; }

        /// <summary>
        /// A list of device types.
        /// </summary>
        public ObservableCollection<RadioButtonListItem> DeviceTypes
        {
            get => PropertyValue(() => DeviceTypes);
            set => SetPropertyValue(() => DeviceTypes, value);
        }

        public WaterDeviceProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
            this.waterDeviceProduct = product as WaterDeviceProduct;
            // The product calls this back to reset the distance. Going through the property also
            // writes 0 into the distance attribute.
            waterDeviceProduct.ClearDistanceToOutletCallBack = ClearDistanceToOutlet;
            DeviceTypes = new ObservableCollection<RadioButtonListItem>()
            {
                new RadioButtonListItem("DeviceType_ColdAndHotWater", this, null),
                new RadioButtonListItem("DeviceType_ColdWater", this, null),
                new RadioButtonListItem("DeviceType_HotWater", this, null),
                new RadioButtonListItem("DeviceType_FireHydrant", this, null),
            };
        }
        /// <summary>
        /// Text that is not a number, or lies outside -32768..32767, is ignored, so the field keeps
        /// its old value. Parsed values are normalised, so "007" is shown as "7". The attribute is
        /// written only when it exists.
        /// </summary>
        private void SetFireHydrantDistanceToOutlet(string value)
        {
            if (short.TryParse(value, out short tempValue))
            {
                if (AttributeVMs.TryGetValue("DistanceToOutlet_mm", out ProductAttributeVM attributeVM))
                    attributeVM.SetValue(tempValue, true);
                _fireHydrantDistanceToOutlet = tempValue.ToString();
                NotifyPropertyChanged(nameof(FireHydrantDistanceToOutlet));
            }
        }

        public override void InitializeIncludedViewModels()
        {
            base.InitializeIncludedViewModels();
            InitializeDistanceToOutlet();
            //If the device type is empty it should select the first element as default.
            EnsureDeviceTypeHasValue();
            ReadSelection();
        }

        private void InitializeDistanceToOutlet()
        {
            if (AttributeVMs.TryGetValue("DistanceToOutlet_mm", out ProductAttributeVM attributeVM))
            {
                // The pattern match skips both a null attribute VM and a null stored value,
                // leaving the field and its notification untouched.
                if (attributeVM?.GetValue<short?>() is short tempDistanceToOutlet)
                {
                    _fireHydrantDistanceToOutlet = tempDistanceToOutlet.ToString();
                    NotifyPropertyChanged(nameof(FireHydrantDistanceToOutlet));
                }
            }
        }

        private void EnsureDeviceTypeHasValue()
        {
            if (waterDeviceProduct == null)
                return;
            var deviceType = waterDeviceProduct.Attributes["deviceType"].GetValue<string>();
            if((deviceType).IsNullOrEmpty())
            {
                // The default is the first entry in the plain dictionary's enumeration order.
                var firstElement = WaterDeviceProduct.deviceTypeDictionary.First();
                AttributeVMs["deviceType"].SetValue(firstElement.Value, false);
            }
        }

        private void ClearDistanceToOutlet()
        {
            FireHydrantDistanceToOutlet = "0";
        }
        public void ReadSelection()
        {

            if (waterDeviceProduct != null)
            {
                string deviceType = waterDeviceProduct.Attributes["deviceType"].GetValue<string>();
                // Item lookup runs in reverse, from code value to the name key. If no value
                // matches, FirstOrDefault returns a pair with a null Key, no item matches, and
                // nothing is selected.
                Dictionary<string, string> tempDictionary = deviceType.StartsWith("C") ? WaterDeviceProduct.constantFlowDeviceTypeDictionary : WaterDeviceProduct.deviceTypeDictionary;
                RadioButtonListItem selectedItem = DeviceTypes.FirstOrDefault(x => x.Name.Equals(tempDictionary.FirstOrDefault(z => z.Value.Equals(deviceType)).Key));
                isConstantFlow = deviceType.StartsWith("C");
                if (selectedItem != null)
                {
                    selectedItem.IsSelected = true;
                    // The fire-hydrant flag is refreshed only when a matching item was found.
                    IsFireHydrant = deviceType == "F";
                }
                // Raised here because the flag was assigned on the field, not through the setter.
                NotifyPropertyChanged(nameof(IsConstantFlow));
            }
        }
        public void UpdateSelection(RadioButtonListItem item)
        {
            SelectedItem = item;
            UpdateConstantFlowVisibility();
            // The order matters. The visibility step may clear isConstantFlow before the lookup,
            // so fire hydrant and cold-and-hot always resolve through deviceTypeDictionary, even
            // right after constant flow was switched on.
            string deviceType = GetShortDeviceType(item.Name);
            IsFireHydrant = deviceType == "F";
            AttributeVMs["deviceType"].SetValue(deviceType, false);
        }

        /// <summary>
        /// Gets the short device type for the given item.
        /// </summary>
        /// <param name="name">The name of the desired item.</param>
        /// <returns>The value string in <see cref="WaterDeviceProduct.constantFlowDeviceTypeDictionary"/> or <see cref="WaterDeviceProduct.deviceTypeDictionary"/>.</returns>
        private string GetShortDeviceType(string name)
        {
            // A name missing from the chosen dictionary throws KeyNotFoundException.
            return isConstantFlow ? WaterDeviceProduct.constantFlowDeviceTypeDictionary[name] : WaterDeviceProduct.deviceTypeDictionary[name];
        }

        public void UpdateConstantFlow()
        {
            // Re-derives the flag from the stored attribute code only. It raises no change
            // notification and leaves SelectedItem and the radio items as they are.
            isConstantFlow = AttributeVMs["deviceType"].GetValue<string>().StartsWith("C");
        }

        protected override string OnValidate(string propertyName)
        {
            var error = "";
            if (SelectedItem == null)
                error = error.JoinWithNewLine("Selected device type can't be empty!");
            return base.OnValidate(propertyName);
        }
        public void UpdateConstantFlowVisibility()
        {
            // Cold-and-hot and fire hydrant have no constant-flow variant here, so the flag is
            // cleared and the checkbox disabled. The names are compared with the raw names,
            // the same keys the dictionaries use.
            if(SelectedItem.Name == "DeviceType_ColdAndHotWater" || SelectedItem.Name == "DeviceType_FireHydrant")
            {
                isConstantFlow = false;
                IsConstantFlowEnabled = false;
            }
            else
            {
                // Only the two remaining types (cold water and hot water) enable the checkbox. The
                // current flag value is kept, so a previously checked constant flow stays in
                // effect.
                IsConstantFlowEnabled = true;
            }
            NotifyPropertyChanged(nameof(IsConstantFlow));
        }
    }
}
