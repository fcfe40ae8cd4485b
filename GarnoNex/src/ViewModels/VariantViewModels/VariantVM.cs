using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Validators;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// A variant open for editing: its attributes, dimensions, descriptions and material colours
    /// as view models, the selection and validation state of the variant editor's tabs, and the
    /// diagrams drawn for it. Each product kind has its own subclass with its technical data.
    /// </summary>
    /// <remarks>
    /// Setting Variant (in the constructor, or later by subclasses that build their variant
    /// themselves and pass null to the constructor) builds the attribute, dimension, description
    /// and material view models.
    /// </remarks>
    public class VariantVM : BaseVM
    {
        #region Fields

        /// <summary>
        /// The attribute that holds the variant's material colours.
        /// </summary>
        internal const string MaterialsAttributeName = "qmdMaterialProperties";

        /// <summary>
        /// The attribute that holds the variant's weight (kg).
        /// </summary>
        private const string WeightAttributeName = "Weight";

        /// <summary>
        /// Prefix of the dimensions of the model's service area.
        /// </summary>
        private const string ServiceAreaPrefix = "SA_";

        private readonly MainVM mainVM;

        /// <summary>
        /// The change checker of the class being edited.
        /// </summary>
        protected CheckChanges checkChanges;

        private Variant variant;

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the variant; with null, the subclass sets Variant itself.
        /// </summary>
        public VariantVM(Variant variant, MainVM mainVM)
        {
            this.mainVM = mainVM;
            checkChanges = mainVM.CheckChanges;
            KoctVMs = new ObservableCollection<KoctVM>();
            QvDpLwPointsVMs = new ObservableCollection<QvDpLwPointsGeneralVM>();
            IsValidationAllowed = true;
            ValidationErrors = string.Empty;
            IsDimensionsTabSelected = true;
            Variant = variant;
        }

        #endregion

        #region Data

        /// <summary>
        /// The main view model.
        /// </summary>
        public MainVM MainVM => mainVM;

        /// <summary>
        /// The variant; setting one builds its attribute, dimension, description and material
        /// view models.
        /// </summary>
        public Variant Variant
        {
            get => variant;
            set
            {
                variant = value;
                if (variant != null)
                {
                    SetAttributeVMs();
                    SetDimensionVMs();
                    SetLocalizedDescriptionVMs();
                    SetMaterialVMs();
                }
                NotifyPropertyChanged(nameof(Variant));
            }
        }

        /// <summary>
        /// The variant's attributes as view models, by attribute name.
        /// </summary>
        public Dictionary<string, ProductAttributeVM> AttributeVMs
        {
            get => PropertyValue(() => AttributeVMs);
            set => SetPropertyValue(() => AttributeVMs, value);
        }

        /// <summary>
        /// The dimensions (3D model parameters) of the variant, without those of the service area.
        /// </summary>
        public ObservableCollection<DimensionVM> DimensionVMs
        {
            get => PropertyValue(() => DimensionVMs);
            set => SetPropertyValue(() => DimensionVMs, value);
        }

        /// <summary>
        /// The dimensions of the model's service area (named with the prefix "SA_").
        /// </summary>
        public ObservableCollection<DimensionVM> SaDimensionVMs
        {
            get => PropertyValue(() => SaDimensionVMs);
            set => SetPropertyValue(() => SaDimensionVMs, value);
        }

        /// <summary>
        /// The variant's descriptions, one per language.
        /// </summary>
        public ObservableCollection<LocalizedDescriptionVM> LocalizedDescriptionVMs
        {
            get => PropertyValue(() => LocalizedDescriptionVMs);
            set => SetPropertyValue(() => LocalizedDescriptionVMs, value);
        }

        /// <summary>
        /// The material colours of the variant's 3D model.
        /// </summary>
        public List<MaterialVM> MaterialVMs
        {
            get => PropertyValue(() => MaterialVMs);
            set => SetPropertyValue(() => MaterialVMs, value);
        }

        /// <summary>
        /// Whether the material colours differ from those the 3D model defines.
        /// </summary>
        public bool IsMaterialChanges
        {
            get => PropertyValue(() => IsMaterialChanges);
            set => SetPropertyValue(() => IsMaterialChanges, value);
        }

        /// <summary>
        /// The Koct rows (sound correction per adjustment) of variants with sound data.
        /// </summary>
        public ObservableCollection<KoctVM> KoctVMs
        {
            get => PropertyValue(() => KoctVMs);
            set => SetPropertyValue(() => KoctVMs, value);
        }

        /// <summary>
        /// The sound generation rows (flow, pressure and sound power) of variants with sound data.
        /// </summary>
        public ObservableCollection<QvDpLwPointsGeneralVM> QvDpLwPointsVMs
        {
            get => PropertyValue(() => QvDpLwPointsVMs);
            set => SetPropertyValue(() => QvDpLwPointsVMs, value);
        }

        /// <summary>
        /// The variant's code as the variant list and the editor's header show it (attribute
        /// ProductCodeALL).
        /// </summary>
        public virtual string ListHeader
        {
            get => AttributeVMs != null && AttributeVMs.TryGetValue("ProductCodeALL", out ProductAttributeVM code) ? code.GetValue<string>() : Variant?.Name;
            set
            {
                if (AttributeVMs != null && AttributeVMs.TryGetValue("ProductCodeALL", out ProductAttributeVM code))
                {
                    code.SetValue(value);
                }
                NotifyPropertyChanged(nameof(ListHeader));
            }
        }

        /// <summary>
        /// The variant's weight in kg; empty when not given. A negative weight is a validation
        /// error (IsWeightNegativeError).
        /// </summary>
        public string Weight
        {
            get
            {
                if (Variant != null && Variant.TryGetAttribute(WeightAttributeName, out ProductAttribute weight) && weight.GetValue<object>() != null)
                {
                    return MCCommonUtils.FormatNumber(Convert.ToSingle(weight.GetValue<object>(), CultureInfo.InvariantCulture));
                }
                return string.Empty;
            }
            set
            {
                if (Variant == null || !Variant.TryGetAttribute(WeightAttributeName, out ProductAttribute weight))
                {
                    return;
                }
                weight.SetValue(MCCommonUtils.ParseNumber(value) ?? -999f);
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged(nameof(Weight));
            }
        }

        /// <summary>
        /// Whether the device's curve uses an exponent.
        /// </summary>
        public bool IsUsingExponent
        {
            get => PropertyValue(() => IsUsingExponent);
            set => SetPropertyValue(() => IsUsingExponent, value);
        }

        /// <summary>
        /// Whether the connector data of third party piping products is shown; only piping device
        /// variants have it.
        /// </summary>
        public virtual bool IsThirdPartyPipingProductConnectorDataVisible => false;

        #endregion

        #region Tabs

        /// <summary>
        /// Whether the first tab (dimensions) is selected; selecting a tab deselects the others.
        /// </summary>
        public bool IsDimensionsTabSelected
        {
            get => PropertyValue<bool>();
            set => SelectTab(0, value);
        }

        /// <summary>
        /// Whether the second tab is selected.
        /// </summary>
        public bool IsSecondTabSelected
        {
            get => PropertyValue<bool>();
            set => SelectTab(1, value);
        }

        /// <summary>
        /// Whether the third tab is selected.
        /// </summary>
        public bool IsThirdTabSelected
        {
            get => PropertyValue<bool>();
            set => SelectTab(2, value);
        }

        /// <summary>
        /// Whether the fourth tab is selected.
        /// </summary>
        public bool IsFourthTabSelected
        {
            get => PropertyValue<bool>();
            set => SelectTab(3, value);
        }

        /// <summary>
        /// Whether the fifth tab is selected.
        /// </summary>
        public bool IsFifthTabSelected
        {
            get => PropertyValue<bool>();
            set => SelectTab(4, value);
        }

        /// <summary>
        /// The index of the selected tab of the geometry and parameters view.
        /// </summary>
        public int Current3DTabIndex
        {
            get => PropertyValue(() => Current3DTabIndex);
            set => SetPropertyValue(() => Current3DTabIndex, value);
        }

        /// <summary>
        /// The index of the selected tab of the piping pressure view.
        /// </summary>
        public int CurrentPressurePipingTabIndex
        {
            get => PropertyValue(() => CurrentPressurePipingTabIndex);
            set => SetPropertyValue(() => CurrentPressurePipingTabIndex, value);
        }

        /// <summary>
        /// Style of the dimensions tab (valid or with errors).
        /// </summary>
        public Style DimensionTabDynamicStyle
        {
            get => PropertyValue(() => DimensionTabDynamicStyle);
            set => SetPropertyValue(() => DimensionTabDynamicStyle, value);
        }

        /// <summary>
        /// Style of the pressure tab (valid or with errors).
        /// </summary>
        public Style PressureTabDynamicStyle
        {
            get => PropertyValue(() => PressureTabDynamicStyle);
            set => SetPropertyValue(() => PressureTabDynamicStyle, value);
        }

        /// <summary>
        /// Style of the power supply tab (valid or with errors).
        /// </summary>
        public Style PowerTabDynamicStyle
        {
            get => PropertyValue(() => PowerTabDynamicStyle);
            set => SetPropertyValue(() => PowerTabDynamicStyle, value);
        }

        #endregion

        #region Validation state

        /// <summary>
        /// Whether rows validate themselves when edited (off while rows are built or filled).
        /// </summary>
        public bool IsValidationAllowed
        {
            get => PropertyValue(() => IsValidationAllowed);
            set => SetPropertyValue(() => IsValidationAllowed, value);
        }

        /// <summary>
        /// Whether the variant has validation errors (saving is refused).
        /// </summary>
        public bool IsValidationErrors
        {
            get => PropertyValue(() => IsValidationErrors);
            set => SetPropertyValue(() => IsValidationErrors, value);
        }

        /// <summary>
        /// The summary of the variant's validation errors; empty when it has none.
        /// </summary>
        public string ValidationErrors
        {
            get => PropertyValue(() => ValidationErrors);
            set => SetPropertyValue(() => ValidationErrors, value);
        }

        /// <summary>
        /// Whether the selected tab has validation errors.
        /// </summary>
        public bool IsTabErrors
        {
            get => PropertyValue(() => IsTabErrors);
            set => SetPropertyValue(() => IsTabErrors, value);
        }

        /// <summary>
        /// Whether there are validation errors outside the tabs (such as the weight).
        /// </summary>
        public bool IsErrorsOutsideTabs
        {
            get => PropertyValue(() => IsErrorsOutsideTabs);
            set => SetPropertyValue(() => IsErrorsOutsideTabs, value);
        }

        /// <summary>
        /// Whether the weight is negative.
        /// </summary>
        public bool IsWeightNegativeError
        {
            get => PropertyValue(() => IsWeightNegativeError);
            set => SetPropertyValue(() => IsWeightNegativeError, value);
        }

        /// <summary>
        /// Whether the power supply tab has validation errors.
        /// </summary>
        public bool IsPowerTabValidationErrors
        {
            get => PropertyValue(() => IsPowerTabValidationErrors);
            set => SetPropertyValue(() => IsPowerTabValidationErrors, value);
        }

        #endregion

        #region Diagrams

        /// <summary>
        /// The ventilation (pressure) diagram.
        /// </summary>
        public BitmapImage VentilationDiagram
        {
            get => PropertyValue(() => VentilationDiagram);
            set => SetPropertyValue(() => VentilationDiagram, value);
        }

        /// <summary>
        /// The throw length diagram.
        /// </summary>
        public BitmapImage ThrowLengthDiagram
        {
            get => PropertyValue(() => ThrowLengthDiagram);
            set => SetPropertyValue(() => ThrowLengthDiagram, value);
        }

        /// <summary>
        /// The heating power diagram.
        /// </summary>
        public BitmapImage HeatingDiagram
        {
            get => PropertyValue(() => HeatingDiagram);
            set => SetPropertyValue(() => HeatingDiagram, value);
        }

        /// <summary>
        /// The cooling power diagram.
        /// </summary>
        public BitmapImage CoolingDiagram
        {
            get => PropertyValue(() => CoolingDiagram);
            set => SetPropertyValue(() => CoolingDiagram, value);
        }

        /// <summary>
        /// The sound power spectrum at the operating point clicked in the diagram.
        /// </summary>
        public BitmapImage CurrentSoundLevels
        {
            get => PropertyValue(() => CurrentSoundLevels);
            set => SetPropertyValue(() => CurrentSoundLevels, value);
        }

        /// <summary>
        /// The text shown with the sound level picture.
        /// </summary>
        public string SoundLevelImageText
        {
            get => PropertyValue(() => SoundLevelImageText);
            set => SetPropertyValue(() => SoundLevelImageText, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the view models of the variant's attributes.
        /// </summary>
        public void SetAttributeVMs()
        {
            AttributeVMs = Variant.Attributes.Values.ToDictionary(
                attribute => attribute.AttributeName,
                attribute => new ProductAttributeVM(attribute, checkChanges, mainVM) { AttributeID = attribute.AttributeID, AttributeName = attribute.AttributeName });
            NotifyPropertyChanged(nameof(ListHeader));
            NotifyPropertyChanged(nameof(Weight));
        }

        /// <summary>
        /// Builds the view models of the variant's dimensions, apart from those of the service
        /// area.
        /// </summary>
        public void SetDimensionVMs()
        {
            List<Dimension> dimensions = Variant.Dimensions ?? new List<Dimension>();
            DimensionVMs = new ObservableCollection<DimensionVM>(dimensions
                .Where(dimension => !IsServiceAreaDimension(dimension))
                .Select(dimension => new DimensionVM(dimension, checkChanges, this)));
            SaDimensionVMs = new ObservableCollection<DimensionVM>(dimensions
                .Where(IsServiceAreaDimension)
                .Select(dimension => new DimensionVM(dimension, checkChanges, this)));
            dimensions.ForEach(dimension => dimension.DrawnValue = dimension.Value);
        }

        /// <summary>
        /// Builds the view models of the variant's descriptions.
        /// </summary>
        public void SetLocalizedDescriptionVMs()
        {
            LocalizedDescriptionVMs = new ObservableCollection<LocalizedDescriptionVM>(
                (Variant.LocalizedDescriptions ?? new List<LocalizedDescription>()).Select(description => new LocalizedDescriptionVM(description, checkChanges)));
        }

        /// <summary>
        /// Builds the view models of the variant's material colours: those stored with the variant
        /// (which carry no names: each takes the name of the model's material of its id), or the
        /// ones its product's 3D model defines.
        /// </summary>
        public void SetMaterialVMs()
        {
            object stored = Variant.TryGetAttribute(MaterialsAttributeName, out ProductAttribute materials) ? materials.GetValue<object>() : null;
            List<MaterialVM> defaults = mainVM.CurrentProductVM?.DefaultMaterialsFromQmodel ?? new List<MaterialVM>();
            if (stored is object[] storedMaterials && storedMaterials.Length > 0)
            {
                MaterialVMs = MaterialVM.ConvertToMaterial(storedMaterials).Select(material =>
                {
                    material.name = defaults.FirstOrDefault(d => d.Id == material.id)?.Name;
                    return new MaterialVM(material, checkChanges);
                }).ToList();
            }
            else
            {
                MaterialVMs = defaults.Select(material => new MaterialVM(new Qdraw.CQmdMaterialColor
                {
                    id = material.CQmdMaterialColor.id,
                    name = material.CQmdMaterialColor.name,
                    red = material.Red,
                    green = material.Green,
                    blue = material.Blue,
                    shininess = material.Shininess,
                    transparency = material.Transparency
                }, checkChanges)).ToList();
            }
            IsMaterialChanges = false;
        }

        /// <summary>
        /// Records the dimensions as drawn, after a change was checked and the model redrawn.
        /// </summary>
        public void AfterDimensionChangesCheckedAndSet()
        {
            (Variant?.Dimensions ?? new List<Dimension>()).ForEach(dimension => dimension.DrawnValue = dimension.Value);
        }

        /// <summary>
        /// Tells the views that the code has changed.
        /// </summary>
        public void NotifyListHeader()
        {
            NotifyPropertyChanged(nameof(ListHeader));
        }

        /// <summary>
        /// Tells the views that every property may have changed.
        /// </summary>
        public void NotifyProperties()
        {
            NotifyPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Runs when the variant is chosen for editing: its view models are built again from the
        /// variant's data. Subclasses rebuild their own after calling this.
        /// </summary>
        public virtual void OnVariantChange()
        {
            if (Variant != null)
            {
                SetAttributeVMs();
                SetDimensionVMs();
                SetLocalizedDescriptionVMs();
                SetMaterialVMs();
            }
            IsValidationErrors = false;
            ValidationErrors = string.Empty;
        }

        /// <summary>
        /// Selects the tab of the index (0 is the first, the dimensions). -1 keeps the selected
        /// tab when it has validation errors and otherwise selects the first tab.
        /// </summary>
        public virtual void SelectStartingTab(int nextTab)
        {
            if (nextTab < 0)
            {
                if (IsTabErrors && (IsDimensionsTabSelected || IsSecondTabSelected || IsThirdTabSelected || IsFourthTabSelected || IsFifthTabSelected))
                {
                    return;
                }
                nextTab = 0;
            }
            SelectTab(nextTab, true);
        }

        /// <summary>
        /// Updates the validation summary, the tab styles and the save button from the variant's
        /// error flags. The base knows only the errors outside the tabs.
        /// </summary>
        public virtual void CheckSummaryValidationErrors()
        {
            IsTabErrors = false;
            IsErrorsOutsideTabs = IsWeightNegativeError;
            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                ValidationErrors = string.Empty;
                checkChanges.IsValid = true;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
            }
        }

        /// <summary>
        /// Cancels the edits: the product and variant return to their stored values, which become
        /// the originals again, and the variant's view models are rebuilt.
        /// </summary>
        public virtual void InitializeWithOriginalValues()
        {
            checkChanges.IsDisableChangeChecking = true;
            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
            checkChanges.IsDisableChangeChecking = false;
            IsWeightNegativeError = false;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Validates the Koct and sound generation rows and updates the summary.
        /// </summary>
        public virtual void ValidateKoctAndSound()
        {
            if (KoctVMs.Count > 0)
            {
                KoctVMs[KoctVMs.Count - 1].ValidationHandler();
            }
            if (QvDpLwPointsVMs.Count > 0)
            {
                QvDpLwPointsVMs[QvDpLwPointsVMs.Count - 1].ValidationHandler();
            }
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Recalculates the common sound level of the sound generation rows of the fan speed
        /// (adjustment); with a single Koct row every row is recalculated.
        /// </summary>
        public virtual void CalculateSoundLevels(string fanSpeed)
        {
            foreach (QvDpLwPointsGeneralVM row in QvDpLwPointsVMs.Where(row => row.FanSpeed == fanSpeed || KoctVMs.Count == 1))
            {
                row.CalculateCommonSoundLevel();
            }
        }

        /// <summary>
        /// Checks the weight; the other properties have no rules here.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            if (propertyName != nameof(Weight))
            {
                return string.Empty;
            }
            float weight;
            string error = float.TryParse(Weight, NumberStyles.Any, CultureInfo.InvariantCulture, out weight)
                ? ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(weight, nameof(Weight)))
                : string.Empty;
            IsWeightNegativeError = !string.IsNullOrEmpty(error);
            return error;
        }

        /// <summary>
        /// Selects (or deselects) the tab of the index; selecting one deselects the others.
        /// </summary>
        private void SelectTab(int index, bool isSelected)
        {
            string[] tabs = { nameof(IsDimensionsTabSelected), nameof(IsSecondTabSelected), nameof(IsThirdTabSelected), nameof(IsFourthTabSelected), nameof(IsFifthTabSelected) };
            if (index >= tabs.Length)
            {
                return;
            }
            for (int i = 0; i < tabs.Length; i++)
            {
                if (i == index)
                {
                    SetPropertyValue(tabs[i], isSelected);
                }
                else if (isSelected)
                {
                    SetPropertyValue(tabs[i], false);
                }
            }
        }

        /// <summary>
        /// Whether the dimension belongs to the model's service area.
        /// </summary>
        private static bool IsServiceAreaDimension(Dimension dimension)
        {
            return dimension.Name != null && dimension.Name.StartsWith(ServiceAreaPrefix, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
