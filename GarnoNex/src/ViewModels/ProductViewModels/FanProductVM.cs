/*
 * Lets the user switch a fan product between the duct fan, extract and supply/outdoor device types
 * through three radio-button options, and converts stored duct fans on request. Each FanType
 * option decides whether it is selected by comparing the product's "deviceType" attribute string
 * with its enum name. Choosing an unselected option asks for confirmation and then rewrites the
 * attribute, the product type and every variant's type. It also resets each variant's
 * supply/extract link data, then either copies Qv/Dp data between directions or clears and
 * rebuilds each variant view model. NotifyFanTypeSelections re-raises the selection state after
 * the attribute changes elsewhere.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.Utils;
using GarnoNex.Utils;
using GarnoNex.Views.Fan;
using GarnoNex.Views.GeneralViews;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class FanProductVM : ProductVM
    {
        FanProduct fanProduct;
        /// <summary>
        /// Taken from MainVM at construction; FanType reaches it through the outer instance to run
        /// the change check after a type switch.
        /// </summary>
        private CheckChanges checkChanges;

        #region constructor

        public FanProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {
            fanProduct = product as FanProduct;
            checkChanges = mainVM.CheckChanges;
        }
        #endregion

        #region properties
        /// <summary>
        /// True only for the three listed fan types, and only while no variant is selected.
        /// </summary>
        public bool IsTypeOfFan
        {
            get
            {
                return (fanProduct.FanDeviceType == FanProduct.DeviceType.SUPPLYOUTDOOR
                        || fanProduct.FanDeviceType == FanProduct.DeviceType.EXTRACT
                        || fanProduct.FanDeviceType == FanProduct.DeviceType.DUCTFAN)
                        && CurrentVariantVM == null;
            }
        }

        private ObservableCollection<FanType> fanDeviceTypes;
        public ObservableCollection<FanType> FanDeviceTypes
        {
            get
            {
                // Built once and cached, so every caller shares the same three FanType instances
                // bound to this view model; each option's device type comes from its localized
                // RadioButtonText.
                if (fanDeviceTypes != null)
                    return fanDeviceTypes;

                var tmpCollection = new ObservableCollection<FanType>
                    {
                        new FanType(this)
                        {
                            RadioButtonText = App.LocalStr("ExtractSupplyRadio")
                        },
                        new FanType(this)
                        {
                            RadioButtonText = App.LocalStr("ExtractExhaustRadio")
                        },
                        new FanType(this)
                        {
                            RadioButtonText = App.LocalStr("SupplyOutdoorRadio")
                        }
                    };
                return fanDeviceTypes = tmpCollection;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the change dialog modally. copy is written only when the checkbox reports a
        /// definite state; otherwise the caller's value stays. The return is true only for an
        /// explicit positive dialog result.
        /// </summary>
        public bool OpenDeviceTypeChangeDialog(ref bool copy)
        {
            var dialog = new DeviceTypeChangeV();
            dialog.ShowDialog();
            if (dialog.CopyCheckBox.IsChecked.HasValue)
            {
                copy = dialog.CopyCheckBox.IsChecked.Value;
            }
            return dialog.DialogResult != null && dialog.DialogResult.Value;
        }

        public void ConvertDeviceType()
        {
            // Acts only when the attribute already reads "DUCTFAN" and the user confirms. It then
            // sets the enum type on the product and on each variant, refreshes and saves every
            // variant, and saves the product held by MainVM's current product view model.
            if (Product.Attributes["deviceType"].GetValue<string>() != "DUCTFAN")
                return;
            var dialog = new ConfirmRemoveDialogV(ConfirmQuestion.CONVERT_DUCTFAN_TO_ONE_SYSTEM, true);
            dialog.ShowDialog();
            if (dialog.DialogResult != null && dialog.DialogResult.Value)
            {
                ((FanProduct)Product).FanDeviceType = FanProduct.DeviceType.DUCTFAN;
                foreach (Variant variant in Product.Variants)
                {
                    ((FanVariant)variant).DeviceType = FanProduct.DeviceType.DUCTFAN;
                    variant.VariantUpdateAfterRead();
                    MainVM.QbController.SaveVariant(variant, true);
                }
                MainVM.QbController.SaveProduct(MainVM.CurrentProductVM.Product, true, true);
            }
            return;
        }

        public void NotifyFanTypeSelections()
        {
            // Raising IsSelected on every option makes each radio button re-read the deviceType
            // attribute.
            FanDeviceTypes.ForEach(x => x.NotifySelected());
        }

        public class FanType : INotifyPropertyChanged
        {
            FanProductVM fanProductVM;
            /// <summary>
            /// The keys are the same localized strings used as RadioButtonText, so DeviceType
            /// throws KeyNotFoundException for any text that is not one of these three.
            /// </summary>
            private Dictionary<string, FanProduct.DeviceType> deviceTypeDic = new Dictionary<string, FanProduct.DeviceType>
            {
                {
                    App.LocalStr("ExtractExhaustRadio"), FanProduct.DeviceType.EXTRACT
                },
                {
                    App.LocalStr("SupplyOutdoorRadio"), FanProduct.DeviceType.SUPPLYOUTDOOR
                },
                {
                    App.LocalStr("ExtractSupplyRadio"), FanProduct.DeviceType.DUCTFAN
                }
            };

            public FanType(FanProductVM fanProductVM)
            {
                this.fanProductVM = fanProductVM;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public string RadioButtonText { get; set; }

            public bool IsSelected
            {
                get
                {
                    return fanProductVM.Product.Attributes["deviceType"].GetValue<string>() == DeviceType.ToString();
                }
                set
                {
                    // Only selecting an option that is not already selected does anything.
                    // Clearing a radio button is ignored, and a cancelled dialog leaves the
                    // attribute unchanged.
                    if (value && value != IsSelected)
                    {
                        bool copy = false;
                        if (fanProductVM.OpenDeviceTypeChangeDialog(ref copy))
                        {
                            FanProduct.DeviceType oldDeviceType = DeviceType;
                            fanProductVM.Product.Attributes["deviceType"].SetValue(DeviceType.ToString());
                            // Both flags read FanDeviceType before the assignment below overwrites
                            // it. The pair check is false only for a move between DUCTFAN and
                            // SUPPLYOUTDOOR, in either direction. For example, going from DUCTFAN
                            // to SUPPLYOUTDOOR makes it false, so no data is copied even when copy
                            // is set.
                            bool oldAndNewMatch = !(((FanProduct)fanProductVM.Product).FanDeviceType == FanProduct.DeviceType.DUCTFAN && oldDeviceType == FanProduct.DeviceType.SUPPLYOUTDOOR)
                                                  &&
                                                  !(((FanProduct)fanProductVM.Product).FanDeviceType == FanProduct.DeviceType.SUPPLYOUTDOOR &&
                                                    oldDeviceType == FanProduct.DeviceType.DUCTFAN);

                            bool convertToSupOutDoor = ((FanProduct)fanProductVM.Product).FanDeviceType == FanProduct.DeviceType.SUPPLYOUTDOOR;

                            ((FanProduct)fanProductVM.Product).FanDeviceType = oldDeviceType;


                            // Every variant takes the selected type and gets a fresh link data
                            // object with both EqualTo flags at zero, whichever branch follows.
                            foreach (Variant variant in fanProductVM.Product.Variants)
                            {
                                FanVariant fanVariant = (FanVariant)variant;
                                fanVariant.DeviceType = oldDeviceType;

                                //Assign an empty data class.
                                fanVariant.Attributes["McrUseSupExtrSData"].SetValue<object>(new CMcrUseSupExtrSData()
                                {
                                    EqualToSupply = 0,
                                    EqualToExtract = 0
                                });
                            }


                            if (copy)
                            {
                                if (oldAndNewMatch)
                                {
                                    foreach (VariantVM variantVM in fanProductVM.VariantVMs)
                                    {
                                        FanVariantVM fanVariantVM = (FanVariantVM)variantVM;
                                        // The copy direction follows the selected type. Example:
                                        // moving from SUPPLYOUTDOOR to EXTRACT sets
                                        // convertToSupOutDoor, so supply data is copied to extract
                                        // and outdoor data to exhaust. Moving from EXTRACT to
                                        // SUPPLYOUTDOOR copies extract to supply and exhaust to
                                        // outdoor.
                                        switch (DeviceType)
                                        {
                                            case FanProduct.DeviceType.DUCTFAN:
                                                fanVariantVM.CopyQvDpData(FanVariantVM.CopyDirection.EXTRACT_TO_SUPPLY);
                                                break;
                                            case FanProduct.DeviceType.EXTRACT:
                                                fanVariantVM.CopyQvDpData(FanVariantVM.CopyDirection.SUPPLY_TO_EXTRACT);
                                                if (convertToSupOutDoor)
                                                {
                                                    fanVariantVM.CopyQvDpData(FanVariantVM.CopyDirection.OUTDOOR_TO_EXHAUST);
                                                }
                                                break;
                                            case FanProduct.DeviceType.SUPPLYOUTDOOR:
                                                fanVariantVM.CopyQvDpData(FanVariantVM.CopyDirection.EXTRACT_TO_SUPPLY);
                                                if (!convertToSupOutDoor)
                                                {
                                                    fanVariantVM.CopyQvDpData(FanVariantVM.CopyDirection.EXHAUST_TO_OUTDOOR);
                                                }
                                                break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //Cleanup lists
                                foreach (VariantVM variantVM in fanProductVM.VariantVMs)
                                {
                                    // Without copy, each variant's Qv/Dp lists are emptied and its
                                    // view models are rebuilt from the cleared data.
                                    FanVariantVM fanVariantVM = (FanVariantVM)variantVM;
                                    fanVariantVM.ClearQvDpLists();
                                    fanVariantVM.SetVariantViewModels();
                                }
                            }

                            // Runs after both branches and, unlike the other setters, without
                            // checking IsDisableChangeChecking.
                            fanProductVM.checkChanges.CheckAttributeChanges();
                        }
                    }
                }
            }

            public FanProduct.DeviceType DeviceType
            {
                get { return deviceTypeDic[RadioButtonText]; }
            }

            public void NotifySelected()
            {
                OnPropertyChanged("IsSelected");
            }

            protected void OnPropertyChanged(string propertyName)
            {
                // The handler is copied to a local first, so a subscriber removed between the null
                // check and the call cannot cause a null invocation.
                var handler = PropertyChanged;
                if (handler != null)
                {
                    var e = new PropertyChangedEventArgs(propertyName);
                    handler(this, e);
                }
            }
        }
        #endregion
    }
}
