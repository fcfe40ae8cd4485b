/*
 * Shows a pipe component's device type as a radio-button list and keeps it in step with the first
 * code in the product's "Shape" attribute. ReadSelection maps the stored code back to a device
 * type through the product's DeviceTypeDictionary and marks the matching item, with disableCheck
 * set around that step. UpdateSelection, the IRadioButtonSelection handler, writes the chosen
 * type's code and type back and resets variant state. For third-party products, the constructor
 * also sets a ScopeShape attribute from the device type using the fixed table in CheckShapeCode.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Utils;
using GarnoNex.Interfaces;
using GarnoNex.Utils.Models;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class OtherPipeComponentProductVM : ProductVM,IRadioButtonSelection
    {
        /// <summary>
        /// While true, UpdateSelection still writes the shape and device type but skips change
        /// tracking and the curve reset. Only ReadSelection sets it, around marking an item as
        /// selected.
        /// </summary>
        private bool disableCheck = false;
        /// <summary>
        /// Null when the product is not an OtherPipeComponentProduct. ReadSelection checks for
        /// this, but UpdateSelection and InitializeThirdPartyProductShapeCode assume it is set.
        /// </summary>
        private OtherPipeComponentProduct otherPipeComponentProduct;
        public OtherPipeComponentProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
            this.otherPipeComponentProduct = product as OtherPipeComponentProduct;
            // Each item carries this view model as its selection handler and its device type as
            // ItemEnum. ThirdPartyOtherPipeComponent has no item, which is why the constructor
            // remaps it below.
            this.DeviceTypes = new System.Collections.ObjectModel.ObservableCollection<RadioButtonListItem>
            {
                new RadioButtonListItem(App.LocalStr("DeviceType_Accumulator"), this, OtherPipeComponentProduct.ComponentDeviceType.Accumulator),
                new RadioButtonListItem(App.LocalStr("DeviceType_AirSeparator"), this, OtherPipeComponentProduct.ComponentDeviceType.AirSeparator),
                new RadioButtonListItem(App.LocalStr("DeviceType_ExpansionVessel"), this, OtherPipeComponentProduct.ComponentDeviceType.ExpansionVessel),
                new RadioButtonListItem(App.LocalStr("DeviceType_Filter"), this, OtherPipeComponentProduct.ComponentDeviceType.Filter),
                new RadioButtonListItem(App.LocalStr("DeviceType_FlowMeter"), this, OtherPipeComponentProduct.ComponentDeviceType.FlowMeter),
                new RadioButtonListItem(App.LocalStr("DeviceType_Joint"), this, OtherPipeComponentProduct.ComponentDeviceType.Joint),
                new RadioButtonListItem(App.LocalStr("DeviceType_OtherSingleResistance"), this, OtherPipeComponentProduct.ComponentDeviceType.OtherSingleResistance)
            };
            if (this.IsThirdPartyProduct)
            {
                // Third-party products stored as ThirdPartyOtherPipeComponent are shown as
                // OtherSingleResistance, so a radio item exists for them.
                if(this.otherPipeComponentProduct != null && this.otherPipeComponentProduct.DeviceType == OtherPipeComponentProduct.ComponentDeviceType.ThirdPartyOtherPipeComponent)
                {
                    
                    this.otherPipeComponentProduct.DeviceType = OtherPipeComponentProduct.ComponentDeviceType.OtherSingleResistance;
                }
                // This runs after the remap, so a remapped product gets the OtherSingleResistance
                // code, 590, rather than the fallback 0.
                this.InitializeThirdPartyProductShapeCode();
            }
        }
        public static Enum DefaultDeviceType { get => OtherPipeComponentProduct.ComponentDeviceType.Accumulator; }
        /// <summary>
        /// Builds a new dictionary with freshly looked-up labels on every get. Its keys match the
        /// seven DeviceTypes items.
        /// </summary>
        public static Dictionary<Enum, string> DeviceTypeDictionary
        {
            get => new Dictionary<Enum, string>
            {
                { OtherPipeComponentProduct.ComponentDeviceType.Accumulator, App.LocalStr("DeviceType_Accumulator") },
                { OtherPipeComponentProduct.ComponentDeviceType.AirSeparator, App.LocalStr("DeviceType_AirSeparator") },
                { OtherPipeComponentProduct.ComponentDeviceType.ExpansionVessel, App.LocalStr("DeviceType_ExpansionVessel") },
                { OtherPipeComponentProduct.ComponentDeviceType.Filter, App.LocalStr("DeviceType_Filter") },
                { OtherPipeComponentProduct.ComponentDeviceType.FlowMeter, App.LocalStr("DeviceType_FlowMeter") },
                { OtherPipeComponentProduct.ComponentDeviceType.Joint, App.LocalStr("DeviceType_Joint") },
                { OtherPipeComponentProduct.ComponentDeviceType.OtherSingleResistance, App.LocalStr("DeviceType_OtherSingleResistance") }
            };
        }
        public ObservableCollection<RadioButtonListItem> DeviceTypes { get => this.PropertyValue(() => this.DeviceTypes); set => this.SetPropertyValue(() => this.DeviceTypes, value); }
        /// <summary>
        /// The selection is read only after the base has built the included view models, because a
        /// selection can reach UpdateSelection, which walks VariantVMs.
        /// </summary>
        public override void InitializeIncludedViewModels()
        {
            base.InitializeIncludedViewModels();
            this.ReadSelection();
        }
        public void ReadSelection()
        {
            if (this.otherPipeComponentProduct != null)
            {
                // Only an existing, non-empty Shape list counts, and only its first code is used.
                // Indexing "Shape" assumes the attribute exists.
                if (this.otherPipeComponentProduct.Attributes["Shape"].GetValue<List<short>>() != null && this.otherPipeComponentProduct.Attributes["Shape"].GetValue<List<short>>().Count > 0)
                {
                    var selectedShape = this.otherPipeComponentProduct.Attributes["Shape"].GetValue<List<short>>()[0];
                    // This is a reverse lookup: the first entry whose code equals the stored shape
                    // gives the type. With no match, Key is the enum's default value, and the item
                    // carrying that value, if any, is selected.
                    var deviceType = this.otherPipeComponentProduct.DeviceTypeDictionary.FirstOrDefault(x => x.Value == selectedShape).Key;
                    disableCheck = true;
                    var selectedItem = this.DeviceTypes.FirstOrDefault(x => (OtherPipeComponentProduct.ComponentDeviceType)x.ItemEnum == deviceType);
                    if (selectedItem != null)
                    {
                        selectedItem.IsSelected = true;
                    }
                    disableCheck = false;
                }
            }
        }
        /// <summary>
        /// Nothing changes, not even DeviceType, unless the Shape list is already non-empty.
        /// Picking FlowMeter, for example, replaces the list with the single code mapped to
        /// FlowMeter.
        /// </summary>
        public void UpdateSelection(RadioButtonListItem item)
        {
            if (this.otherPipeComponentProduct.Attributes["Shape"].GetValue<List<short>>() != null && this.otherPipeComponentProduct.Attributes["Shape"].GetValue<List<short>>().Count > 0)
            {
                this.otherPipeComponentProduct.Attributes["Shape"].SetValue<List<short>>(new List<short> { this.otherPipeComponentProduct.DeviceTypeDictionary[(OtherPipeComponentProduct.ComponentDeviceType)item.ItemEnum] });
                this.otherPipeComponentProduct.DeviceType = (OtherPipeComponentProduct.ComponentDeviceType)item.ItemEnum;
                if(!disableCheck)
                {
                    this.CheckChanges.CheckAttributeChanges();
                }
                // For accumulators and expansion vessels, each variant's curves are replaced with
                // one curve built from (1, -999, -999, -999). This assumes every entry in
                // VariantVMs is both a PipeComponentVariantVM and an OtherPipeComponentVariantVM.
                if (!disableCheck && ((OtherPipeComponentProduct.ComponentDeviceType)item.ItemEnum == OtherPipeComponentProduct.ComponentDeviceType.Accumulator || (OtherPipeComponentProduct.ComponentDeviceType)item.ItemEnum == OtherPipeComponentProduct.ComponentDeviceType.ExpansionVessel))
                {
                    CommonUtils.ForEach(this.VariantVMs, x => ((PipeComponentVariantVM)x).DpCurvesPipeComponentVMs = new System.Collections.ObjectModel.ObservableCollection<DpCurvesPipeComponentVM>
                    {
                        new DpCurvesPipeComponentVM(new ADpCurvesPiping(1f, -999f, -999f, -999d), (OtherPipeComponentVariantVM)x,CheckChanges)
                    });
                }
                // Validation errors are cleared on every variant even while disableCheck is set.
                CommonUtils.ForEach(this.VariantVMs, x => ((OtherPipeComponentVariantVM)x).ClearValidationErrors());
            }
        }
        /// <summary>
        /// Returns a one-element list with the fixed code for the device type, for example
        /// FlowMeter gives [500]. Any type not listed, such as ThirdPartyOtherPipeComponent, falls
        /// through to [0].
        /// </summary>
        protected static List<short> CheckShapeCode(OtherPipeComponentProduct product)
        {
            short shapeCode = 0;
            switch (product.DeviceType) 
            { 
                case OtherPipeComponentProduct.ComponentDeviceType.Accumulator:
                    shapeCode = 506;
                    break;
                case OtherPipeComponentProduct.ComponentDeviceType.AirSeparator:
                    shapeCode = 510;
                    break;
                case OtherPipeComponentProduct.ComponentDeviceType.ExpansionVessel:
                    shapeCode = 505;
                    break;
                case OtherPipeComponentProduct.ComponentDeviceType.Filter:
                    shapeCode = 530;
                    break;
                case OtherPipeComponentProduct.ComponentDeviceType.FlowMeter:
                    shapeCode = 500;
                    break;
                case OtherPipeComponentProduct.ComponentDeviceType.Joint:
                    shapeCode = 520;
                    break;
                case OtherPipeComponentProduct.ComponentDeviceType.OtherSingleResistance:
                    shapeCode = 590;
                    break;
            }

            return new List<short> { shapeCode };
        }
        /// <summary>
        /// Makes sure the ScopeShape attribute exists, then overwrites it with the code for the
        /// current device type, whether it was present or not.
        /// </summary>
        protected void InitializeThirdPartyProductShapeCode()
        {
            ProductAttribute shape;
            this.otherPipeComponentProduct.TryGetAttribute(CommonUtils.GetName<OtherPipeCompponetVariantVMAttributes>(OtherPipeCompponetVariantVMAttributes.ScopeShape), out shape);
            if (shape == null)
            {
                // The new attribute is typed List<short> and starts from an empty string. It is
                // fetched again right after, so shape is non-null before SetValue.
                this.otherPipeComponentProduct.AddAttribute((short)OtherPipeCompponetVariantVMAttributes.ScopeShape, typeof(List<short>), CommonUtils.GetName<OtherPipeCompponetVariantVMAttributes>(OtherPipeCompponetVariantVMAttributes.ScopeShape), String.Empty);
                this.otherPipeComponentProduct.TryGetAttribute(CommonUtils.GetName<OtherPipeCompponetVariantVMAttributes>(OtherPipeCompponetVariantVMAttributes.ScopeShape), out shape); 
                var shapeCode = OtherPipeComponentProductVM.CheckShapeCode(this.otherPipeComponentProduct);
                shape.SetValue<List<short>>(shapeCode);
            }
            else
            {
                var shapeCode = OtherPipeComponentProductVM.CheckShapeCode(this.otherPipeComponentProduct);
                shape.SetValue<List<short>>(shapeCode);
            }

        }
    }
}
