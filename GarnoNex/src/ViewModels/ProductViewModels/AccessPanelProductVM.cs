/*
 * Binds an access panel product's shape choice to radio buttons and writes user changes back to
 * the product and its variants. ReadSelection turns the first code in the "Shape" attribute into a
 * device type and selects the matching button. UpdateSelection does the reverse: it writes the
 * shape code and DeviceType, and outside initialization it saves the product and every variant.
 * The isInitializationPhase flag is what lets ReadSelection reuse UpdateSelection without saving.
 * Oval has no button of its own; it is the second button plus IsOval, so IsRectangle is true for
 * oval too.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using GarnoNex.Utils;
using GarnoNex.Utils.Models;
using GarnoNex.Interfaces;
using MCDatabaseController.Models.Variants;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.ViewModels.ProductViewModels
{
    /// <summary>
    /// View Model for AccessPanel product.
    /// </summary>
    /// <seealso cref="MagiCreate.ViewModels.ProductViewModels.ProductVM" />
    public class AccessPanelProductVM: ProductVM, IRadioButtonSelection
    {
        /// <summary>
        /// True only inside ReadSelection; while set, UpdateSelection writes the shape and type but
        /// skips clearing changes and saving.
        /// </summary>
        private bool isInitializationPhase;
        /// <summary>
        /// Null when the product passed in is not an AccessPanelProduct, in which case
        /// ReadSelection does nothing.
        /// </summary>
        private AccessPanelProduct accessPanelProduct;
        public AccessPanelProductVM(MCDatabaseController.Models.Product product, MainVM mainVM) : base(product, mainVM)
        {
            this.accessPanelProduct = product as AccessPanelProduct;
            // ReadSelection relies on these positions: index 0 is circular and index 1 is
            // rectangle, which also stands for oval.
            DeviceTypes = new ObservableCollection<RadioButtonListItem>()
            {
                new RadioButtonListItem(App.LocalStr("DeviceType_DuctSideCircular"), this, AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideCircular),
                new RadioButtonListItem(App.LocalStr("DeviceType_DuctSideRectangle"), this, AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideRectangle)
            };

        }
        public bool IsDuctSideType => accessPanelProduct.DeviceType == AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideCircular ||
            accessPanelProduct.DeviceType == AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideRectangle ||
            accessPanelProduct.DeviceType == AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideOval;

        public bool IsRectangle =>
            accessPanelProduct.DeviceType == AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideRectangle
            || accessPanelProduct.DeviceType == AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideOval; 

        public ObservableCollection<RadioButtonListItem> DeviceTypes { get => PropertyValue(() => DeviceTypes); set => SetPropertyValue(() => DeviceTypes, value); }

        /// <summary>
        /// The setter stores the flag and then pushes Oval or Rectangle through UpdateSelection;
        /// the label-less item only carries the enum value.
        /// </summary>
        public bool IsOval { get => PropertyValue(() => IsOval); 
            set
            {
                SetPropertyValue(() => IsOval, value);
                RadioButtonListItem item;
                if (value)
                {
                    
                    item = new RadioButtonListItem(string.Empty, this, AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideOval);
                }
                else
                {
                    item = new RadioButtonListItem(string.Empty, this, AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideRectangle);
                }
                this.UpdateSelection(item);

            }
        }

        /// <summary>
        /// Called during the initialization of the included viewModels. Should contain all logic to init the setup.
        /// </summary>
        public override void InitializeIncludedViewModels()
        {
            base.InitializeIncludedViewModels();
            ReadSelection();

        }

        /// <summary>
        /// Reads the selection based on the parameters from the plugin and 
        /// sets the appropriate parameters to highlight the correct radio button
        /// </summary>
        public void ReadSelection()
        {
            if (accessPanelProduct != null)
            {
                // A null or empty shape list leaves every button untouched.
                if (accessPanelProduct.Attributes["Shape"].GetValue<List<short>>() != null
                    && accessPanelProduct.Attributes["Shape"].GetValue<List<short>>().Count>0)
                {
                    short selectedShape = accessPanelProduct.Attributes["Shape"].GetValue<List<short>>()[0];
                    // This is a reverse lookup from shape code to type; if no entry matches,
                    // FirstOrDefault gives a default pair whose Key is the enum's default value.
                    AccessPanelProduct.AccessPanelDeviceType
                    selectedType = accessPanelProduct.DeviceTypeDictionary.FirstOrDefault(x => x.Value == selectedShape).Key;
                    // While set, the IsOval assignment below only writes values and does not save
                    // or reset change tracking.
                    this.isInitializationPhase = true;
                    if (selectedType == AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideCircular)
                    {
                        RadioButtonListItem firstDeviceItem = DeviceTypes[0];
                        firstDeviceItem.IsSelected = true;
                    }

                    if (selectedType == AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideRectangle
                        || selectedType == AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideOval)
                    {
                        RadioButtonListItem secondDeviceItem = DeviceTypes[1];
                        secondDeviceItem.IsSelected = true;
                        if (selectedType == AccessPanelProduct.AccessPanelDeviceType.TypeDuctsideOval)
                        {
                            // For example, if the shape code maps to TypeDuctsideOval, the second
                            // button is selected and IsOval = true writes the list back with
                            // Oval's code and sets DeviceType to Oval.
                            IsOval = true;
                        }
                        else
                        {
                            IsOval = false;
                        }
                    }
                    this.isInitializationPhase = false;
                    // IsRectangle is computed from the product, so its notification must be raised
                    // by hand after the type changes.
                    NotifyPropertyChanged(nameof(IsRectangle));
                }
            }
        }

        /// <summary>
        /// Updates the parameters based on the selected radio buttons
        /// </summary>
        /// <param name="item">The radio button list item.</param>
        public void UpdateSelection(RadioButtonListItem item)
        {
            // ItemEnum must hold an AccessPanelDeviceType, otherwise the cast throws.
            AccessPanelProduct.AccessPanelDeviceType type = (AccessPanelProduct.AccessPanelDeviceType)item.ItemEnum;
            // With a null or empty shape list, nothing changes, not even DeviceType.
            if (accessPanelProduct.Attributes["Shape"].GetValue<List<short>>() != null
                && accessPanelProduct.Attributes["Shape"].GetValue<List<short>>().Count>0)
            {
                // The indexer throws KeyNotFoundException if DeviceTypeDictionary has no code for
                // the type.
                accessPanelProduct.Attributes["Shape"].SetValue(
                    new List<short> { accessPanelProduct.DeviceTypeDictionary[type] });

                accessPanelProduct.DeviceType = type;

                if (!isInitializationPhase)
                {
                    // The steps run in order: reset tracked changes, clear the parameter mapping,
                    // save, and only then store the original values, so the saved state becomes
                    // the new baseline.
                    CheckChanges.ClearOverallChanges();
                    accessPanelProduct.Attributes["McrQMDParamsMapping"].Clear();
                    this.MainVM.QbController.SaveProductWithoutUpdate(accessPanelProduct, true);
                    CheckChanges.StoreOriginalProductValues();

                    // Every variant must be an AccessPanelVariant or the cast throws; each one is
                    // updated to the new shape and saved one at a time.
                    foreach (Variant variant in accessPanelProduct.Variants)
                    {
                        ((AccessPanelVariant)variant).UpdateShape();
                        this.MainVM.QbController.SaveVariant(variant, true);
                    }
                }

                NotifyPropertyChanged(nameof(IsRectangle));
            }


        }



    }



}
