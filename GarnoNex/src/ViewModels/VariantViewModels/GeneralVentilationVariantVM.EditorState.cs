using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.Utils;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// The ventilation variant's data and editor state: its tables as row view models, the
    /// included view models of its other data, the modes of its pressure, sound and throw length
    /// data, the state of the tables' buttons, and the commands that clear and remove rows.
    /// </summary>
    /// <remarks>
    /// A mode that decides the form of the data (adjustable or not, flow or velocity, constant
    /// flow damper, throw length with or without exponent) can only change with the data: the
    /// data of that kind is removed from the variant (of every variant of a product in sizing
    /// mode 2) after the user confirms, and the product is saved.
    /// </remarks>
    public partial class GeneralVentilationVariantVM : CodeStructVariantVM, IKoctDevice, ISafetyDistanceDevice
    {
        #region Fields

        /// <summary>
        /// The variant attribute that holds the exponent of the throw length (L0.2) curve.
        /// </summary>
        private const string L02ExponentAttributeName = "qpdL02Exponent";

        /// <summary>
        /// The empty value of a table cell.
        /// </summary>
        private const long Empty = -999;

        private readonly ProductVM productVM;

        private readonly MainVM mainVM;

        /// <summary>
        /// Whether the attenuation is given separately for the smallest and the largest adjustment.
        /// </summary>
        private bool isSeparateAttenuationForEachAdjustment;

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the ventilation variant of the product. The tables start empty; subclasses fill
        /// them with SetVariantViewModels.
        /// </summary>
        public GeneralVentilationVariantVM(ProductVM productVM, GeneralVentilationVariant generalVentilationVariant, MainVM mainVM)
            : base(productVM, mainVM)
        {
            this.productVM = productVM;
            this.mainVM = mainVM;
            ADpCurvesVMs = new ObservableCollection<ADpCurvesVM>();
            QvDpPointsVMs = new ObservableCollection<QvDpPointsVentilationVM>();
            KQvL02PointsVMs = new ObservableCollection<KQvL02PointsVM>();
            QvL02PointsVMs = new ObservableCollection<QvL02PointsVM>();
            AdLwPointsVMs = new ObservableCollection<QvDpLwPointsGeneralVM>();
            DLwPointsVMs = new ObservableCollection<QvDpLwPointsGeneralVM>();
            HnDpCurveVMs = new ObservableCollection<HnDpCurveVM>();
            CnDpCurveVMs = new ObservableCollection<CnDpCurveVM>();
            KlwcorrVMs = new ObservableCollection<KlwcorrVM>();
            MinMaxAdjustmentMissingInSoundDataTableError = string.Empty;
            GeneralVentilationVariant = generalVentilationVariant;

            RemoveQvDpLwRow = new CRelayCommand(param => RemoveQvDpLwRowCmdExecute());
            ClearQvL02PointsRows = new CRelayCommand(param => ClearQvL02RowsCmdExecute());
            ClearAL02PointsRows = new CRelayCommand(param => ClearAQvL02RowsCmdExecute());
            RemoveAQvL02Row = new CRelayCommand(param => RemoveAL02PointsRowCmdExecute());

            if (productVM.Product.IsThirdPartyProduct())
            {
                ThirdPartyVentilationProductVM = new ThirdPartyVentilationProductVM(this, mainVM.CheckChanges, !productVM.Product.IsRectangleDuct);
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// The ventilation variant.
        /// </summary>
        public GeneralVentilationVariant GeneralVentilationVariant
        {
            get => Variant as GeneralVentilationVariant;
            set => Variant = value;
        }

        /// <summary>
        /// The ventilation product the variant belongs to.
        /// </summary>
        public GeneralVentilationProduct GeneralVentilationProduct => productVM.Product as GeneralVentilationProduct;

        /// <summary>
        /// The change checker of the ventilation classes.
        /// </summary>
        public CheckVentilationChanges CheckVentilationChanges => MainVM.CheckChanges as CheckVentilationChanges;

        /// <summary>
        /// Whether the product is in sizing mode 2 (every variant has its own data).
        /// </summary>
        public bool IsSModeTwo => productVM.Product.IsSModeTwo();

        /// <summary>
        /// Whether the variant is a climate beam.
        /// </summary>
        public bool IsClimateBeams => this is ClimateBeamsVariantVM;

        /// <summary>
        /// Whether the product is an air flow damper.
        /// </summary>
        public bool IsFlowDamper => productVM.Product.ClassID == 4474433u;

        /// <summary>
        /// Whether the device has a cooling water connection.
        /// </summary>
        public bool IsCooling => GeneralVentilationVariant?.CoolingSupplyConnectionIds?.Count > 0;

        /// <summary>
        /// Whether the device has a heating water connection.
        /// </summary>
        public bool IsHeating => GeneralVentilationVariant?.HeatingSupplyConnectionIds?.Count > 0;

        #endregion

        #region Included view models

        public ObservableCollection<ADpCurvesVM> ADpCurvesVMs
        {
            get => PropertyValue(() => ADpCurvesVMs);
            set => SetPropertyValue(() => ADpCurvesVMs, value);
        }

        public ObservableCollection<QvDpPointsVentilationVM> QvDpPointsVMs
        {
            get => PropertyValue(() => QvDpPointsVMs);
            set => SetPropertyValue(() => QvDpPointsVMs, value);
        }

        public ObservableCollection<KQvL02PointsVM> KQvL02PointsVMs
        {
            get => PropertyValue(() => KQvL02PointsVMs);
            set => SetPropertyValue(() => KQvL02PointsVMs, value);
        }

        public ObservableCollection<QvL02PointsVM> QvL02PointsVMs
        {
            get => PropertyValue(() => QvL02PointsVMs);
            set => SetPropertyValue(() => QvL02PointsVMs, value);
        }

        /// <summary>
        /// The attenuation rows of an adjustable device.
        /// </summary>
        public ObservableCollection<QvDpLwPointsGeneralVM> AdLwPointsVMs
        {
            get => PropertyValue(() => AdLwPointsVMs);
            set => SetPropertyValue(() => AdLwPointsVMs, value);
        }

        /// <summary>
        /// The attenuation row of a device that is not adjustable.
        /// </summary>
        public ObservableCollection<QvDpLwPointsGeneralVM> DLwPointsVMs
        {
            get => PropertyValue(() => DLwPointsVMs);
            set => SetPropertyValue(() => DLwPointsVMs, value);
        }

        public ObservableCollection<HnDpCurveVM> HnDpCurveVMs
        {
            get => PropertyValue(() => HnDpCurveVMs);
            set => SetPropertyValue(() => HnDpCurveVMs, value);
        }

        public ObservableCollection<CnDpCurveVM> CnDpCurveVMs
        {
            get => PropertyValue(() => CnDpCurveVMs);
            set => SetPropertyValue(() => CnDpCurveVMs, value);
        }

        public ObservableCollection<KlwcorrVM> KlwcorrVMs
        {
            get => PropertyValue(() => KlwcorrVMs);
            set => SetPropertyValue(() => KlwcorrVMs, value);
        }

        public AirDeviceDimDataVM AirDeviceDimDataVM
        {
            get => PropertyValue(() => AirDeviceDimDataVM);
            set => SetPropertyValue(() => AirDeviceDimDataVM, value);
        }

        public HnDeviceDimDataVM HnDeviceDimDataVM
        {
            get => PropertyValue(() => HnDeviceDimDataVM);
            set => SetPropertyValue(() => HnDeviceDimDataVM, value);
        }

        public CnDeviceDimDataVM CnDeviceDimDataVM
        {
            get => PropertyValue(() => CnDeviceDimDataVM);
            set => SetPropertyValue(() => CnDeviceDimDataVM, value);
        }

        public L02DataVM L02DataVM
        {
            get => PropertyValue(() => L02DataVM);
            set => SetPropertyValue(() => L02DataVM, value);
        }

        public HnSystemVolumeVM HnSystemVolumeVM
        {
            get => PropertyValue(() => HnSystemVolumeVM);
            set => SetPropertyValue(() => HnSystemVolumeVM, value);
        }

        public CnSystemVolumeVM CnSystemVolumeVM
        {
            get => PropertyValue(() => CnSystemVolumeVM);
            set => SetPropertyValue(() => CnSystemVolumeVM, value);
        }

        public SafetyDistanceRectVM SafetyDistanceRectVM
        {
            get => PropertyValue(() => SafetyDistanceRectVM);
            set => SetPropertyValue(() => SafetyDistanceRectVM, value);
        }

        public SafetyDistanceRoundVM SafetyDistanceRoundVM
        {
            get => PropertyValue(() => SafetyDistanceRoundVM);
            set => SetPropertyValue(() => SafetyDistanceRoundVM, value);
        }

        public PowerSupplyVM PowerSupplyVM
        {
            get => PropertyValue(() => PowerSupplyVM);
            set => SetPropertyValue(() => PowerSupplyVM, value);
        }

        /// <summary>
        /// The connector data of a third party product; null for the maker's own products.
        /// </summary>
        public ThirdPartyVentilationProductVM ThirdPartyVentilationProductVM
        {
            get => PropertyValue(() => ThirdPartyVentilationProductVM);
            set => SetPropertyValue(() => ThirdPartyVentilationProductVM, value);
        }

        #endregion

        #region Selected rows

        public ADpCurvesVM SelectedADpCurvesRow
        {
            get => PropertyValue(() => SelectedADpCurvesRow);
            set => SetPropertyValue(() => SelectedADpCurvesRow, value);
        }

        public QvDpPointsVentilationVM SelectedQvDpPointsRow
        {
            get => PropertyValue(() => SelectedQvDpPointsRow);
            set => SetPropertyValue(() => SelectedQvDpPointsRow, value);
        }

        public KQvL02PointsVM SelectedAL02PointsRow
        {
            get => PropertyValue(() => SelectedAL02PointsRow);
            set => SetPropertyValue(() => SelectedAL02PointsRow, value);
        }

        public QvL02PointsVM SelectedQvL02PointsRow
        {
            get => PropertyValue(() => SelectedQvL02PointsRow);
            set => SetPropertyValue(() => SelectedQvL02PointsRow, value);
        }

        public QvDpLwPointsGeneralVM SelectedQvDpLwRow
        {
            get => PropertyValue(() => SelectedQvDpLwRow);
            set => SetPropertyValue(() => SelectedQvDpLwRow, value);
        }

        public QvDpLwPointsGeneralVM SelectedAdLwRow
        {
            get => PropertyValue(() => SelectedAdLwRow);
            set => SetPropertyValue(() => SelectedAdLwRow, value);
        }

        public KoctVM SelectedKoctRow
        {
            get => PropertyValue(() => SelectedKoctRow);
            set => SetPropertyValue(() => SelectedKoctRow, value);
        }

        #endregion

        #region Commands

        public CRelayCommand RemoveQvDpLwRow { get; set; }
        public CRelayCommand ClearQvL02PointsRows { get; set; }
        public CRelayCommand ClearAL02PointsRows { get; set; }
        public CRelayCommand RemoveAQvL02Row { get; set; }

        #endregion

        #region Buttons

        public bool IsAddQvDpPointsRowEnabled { get => PropertyValue(() => IsAddQvDpPointsRowEnabled); set => SetPropertyValue(() => IsAddQvDpPointsRowEnabled, value); }
        public bool IsRemoveQvDpPointsRowEnabled { get => PropertyValue(() => IsRemoveQvDpPointsRowEnabled); set => SetPropertyValue(() => IsRemoveQvDpPointsRowEnabled, value); }
        public bool IsClearDpCurveRowEnabled { get => PropertyValue(() => IsClearDpCurveRowEnabled); set => SetPropertyValue(() => IsClearDpCurveRowEnabled, value); }
        public bool IsRemoveADpCurvesRowEnabled { get => PropertyValue(() => IsRemoveADpCurvesRowEnabled); set => SetPropertyValue(() => IsRemoveADpCurvesRowEnabled, value); }
        public bool IsClearADpCurvesRowsEnabled { get => PropertyValue(() => IsClearADpCurvesRowsEnabled); set => SetPropertyValue(() => IsClearADpCurvesRowsEnabled, value); }
        public bool IsAddQvDpLwRowEnabled { get => PropertyValue(() => IsAddQvDpLwRowEnabled); set => SetPropertyValue(() => IsAddQvDpLwRowEnabled, value); }
        public bool IsRemoveQvDpLwRowEnabled { get => PropertyValue(() => IsRemoveQvDpLwRowEnabled); set => SetPropertyValue(() => IsRemoveQvDpLwRowEnabled, value); }
        public bool IsClearQvDpLwRowsEnabled { get => PropertyValue(() => IsClearQvDpLwRowsEnabled); set => SetPropertyValue(() => IsClearQvDpLwRowsEnabled, value); }
        public bool IsCopyQvDpLwRowEnabled { get => PropertyValue(() => IsCopyQvDpLwRowEnabled); set => SetPropertyValue(() => IsCopyQvDpLwRowEnabled, value); }
        public bool IsAddKoctRowEnabled { get => PropertyValue(() => IsAddKoctRowEnabled); set => SetPropertyValue(() => IsAddKoctRowEnabled, value); }
        public bool IsRemoveKoctRowEnabled { get => PropertyValue(() => IsRemoveKoctRowEnabled); set => SetPropertyValue(() => IsRemoveKoctRowEnabled, value); }
        public bool IsClearKoctRowEnabled { get => PropertyValue(() => IsClearKoctRowEnabled); set => SetPropertyValue(() => IsClearKoctRowEnabled, value); }
        public bool IsCopyKoctRowEnabled { get => PropertyValue(() => IsCopyKoctRowEnabled); set => SetPropertyValue(() => IsCopyKoctRowEnabled, value); }
        public bool IsClearSoundAttenuationAjdRowsEnabled { get => PropertyValue(() => IsClearSoundAttenuationAjdRowsEnabled); set => SetPropertyValue(() => IsClearSoundAttenuationAjdRowsEnabled, value); }
        public bool IsClearSoundAttenuationNonAjdRowEnabled { get => PropertyValue(() => IsClearSoundAttenuationNonAjdRowEnabled); set => SetPropertyValue(() => IsClearSoundAttenuationNonAjdRowEnabled, value); }
        public bool IsRemoveAL02PointsRowEnabled { get => PropertyValue(() => IsRemoveAL02PointsRowEnabled); set => SetPropertyValue(() => IsRemoveAL02PointsRowEnabled, value); }
        public bool IsClearAL02PointsRowsEnabled { get => PropertyValue(() => IsClearAL02PointsRowsEnabled); set => SetPropertyValue(() => IsClearAL02PointsRowsEnabled, value); }
        public bool IsRemoveQvL02PointsRowEnabled { get => PropertyValue(() => IsRemoveQvL02PointsRowEnabled); set => SetPropertyValue(() => IsRemoveQvL02PointsRowEnabled, value); }
        public bool IsClearL02PointsRowEnabled { get => PropertyValue(() => IsClearL02PointsRowEnabled); set => SetPropertyValue(() => IsClearL02PointsRowEnabled, value); }
        public bool IsClearHnDpCurveRowEnabled { get => PropertyValue(() => IsClearHnDpCurveRowEnabled); set => SetPropertyValue(() => IsClearHnDpCurveRowEnabled, value); }
        public bool IsClearCnDpCurveRowEnabled { get => PropertyValue(() => IsClearCnDpCurveRowEnabled); set => SetPropertyValue(() => IsClearCnDpCurveRowEnabled, value); }

        /// <summary>
        /// Whether the Koct table has more than one row (one row applies to every adjustment).
        /// </summary>
        public bool IsMultipleKoctRows => KoctVMs.Count > 1;

        #endregion

        #region Validation state

        public bool IsDimensionErrors { get => PropertyValue(() => IsDimensionErrors); set => SetPropertyValue(() => IsDimensionErrors, value); }
        public bool IsADpCurvesValidationErrors { get => PropertyValue(() => IsADpCurvesValidationErrors); set => SetPropertyValue(() => IsADpCurvesValidationErrors, value); }
        public bool IsQvdpValidationErrors { get => PropertyValue(() => IsQvdpValidationErrors); set => SetPropertyValue(() => IsQvdpValidationErrors, value); }
        public bool IsQvdplwValidationErrors { get => PropertyValue(() => IsQvdplwValidationErrors); set => SetPropertyValue(() => IsQvdplwValidationErrors, value); }
        public bool IsAttenuationValidationErrors { get => PropertyValue(() => IsAttenuationValidationErrors); set => SetPropertyValue(() => IsAttenuationValidationErrors, value); }
        public bool IsKoctTableValidationErrors { get => PropertyValue(() => IsKoctTableValidationErrors); set => SetPropertyValue(() => IsKoctTableValidationErrors, value); }
        public bool IsAirDeviceDimDataValidationErrors { get => PropertyValue(() => IsAirDeviceDimDataValidationErrors); set => SetPropertyValue(() => IsAirDeviceDimDataValidationErrors, value); }
        public bool IsThrowLengthTabValidationErrors { get => PropertyValue(() => IsThrowLengthTabValidationErrors); set => SetPropertyValue(() => IsThrowLengthTabValidationErrors, value); }
        public bool IsThirdPartyProductValidationErrors { get => PropertyValue(() => IsThirdPartyProductValidationErrors); set => SetPropertyValue(() => IsThirdPartyProductValidationErrors, value); }
        public bool IsSafetyDistanceRoundValidationErrors { get => PropertyValue(() => IsSafetyDistanceRoundValidationErrors); set => SetPropertyValue(() => IsSafetyDistanceRoundValidationErrors, value); }
        public bool IsSafetyDistanceRectValidationErrors { get => PropertyValue(() => IsSafetyDistanceRectValidationErrors); set => SetPropertyValue(() => IsSafetyDistanceRectValidationErrors, value); }
        public bool IsHnDeviceDimDataValidationErrors { get => PropertyValue(() => IsHnDeviceDimDataValidationErrors); set => SetPropertyValue(() => IsHnDeviceDimDataValidationErrors, value); }
        public bool IsCnDeviceDimDataValidationErrors { get => PropertyValue(() => IsCnDeviceDimDataValidationErrors); set => SetPropertyValue(() => IsCnDeviceDimDataValidationErrors, value); }
        public bool IsHnSystemVolumeValidationErrors { get => PropertyValue(() => IsHnSystemVolumeValidationErrors); set => SetPropertyValue(() => IsHnSystemVolumeValidationErrors, value); }
        public bool IsCnSystemVolumeValidationErrors { get => PropertyValue(() => IsCnSystemVolumeValidationErrors); set => SetPropertyValue(() => IsCnSystemVolumeValidationErrors, value); }

        /// <summary>
        /// The error of sound data missing for the smallest or largest adjustment.
        /// </summary>
        public string MinMaxAdjustmentMissingInSoundDataTableError { get; set; }

        #endregion

        #region Editor state

        /// <summary>
        /// Style of the ventilation tab (valid or with errors).
        /// </summary>
        public Style VentilationTabDynamicStyle { get => PropertyValue(() => VentilationTabDynamicStyle); set => SetPropertyValue(() => VentilationTabDynamicStyle, value); }

        /// <summary>
        /// Style of the throw length tab (valid or with errors).
        /// </summary>
        public Style ThrowLengthTabDynamicStyle { get => PropertyValue(() => ThrowLengthTabDynamicStyle); set => SetPropertyValue(() => ThrowLengthTabDynamicStyle, value); }

        /// <summary>
        /// The selected tab of the variant editor's main tabs.
        /// </summary>
        public int CurrentMainTabIndex { get => PropertyValue(() => CurrentMainTabIndex); set => SetPropertyValue(() => CurrentMainTabIndex, value); }

        /// <summary>
        /// Whether the heating part of the piping tab is selected (the cooling part is deselected).
        /// </summary>
        public bool IsHeatingTabSelected
        {
            get => PropertyValue(() => IsHeatingTabSelected);
            set
            {
                SetPropertyValue(() => IsHeatingTabSelected, value);
                if (value)
                {
                    SetPropertyValue(() => IsCoolingTabSelected, false);
                }
            }
        }

        /// <summary>
        /// Whether the cooling part of the piping tab is selected (the heating part is deselected).
        /// </summary>
        public bool IsCoolingTabSelected
        {
            get => PropertyValue(() => IsCoolingTabSelected);
            set
            {
                SetPropertyValue(() => IsCoolingTabSelected, value);
                if (value)
                {
                    SetPropertyValue(() => IsHeatingTabSelected, false);
                }
            }
        }

        public bool IsPressureDataExpanded { get => PropertyValue(() => IsPressureDataExpanded); set => SetPropertyValue(() => IsPressureDataExpanded, value); }
        public bool IsSoundDataExpanded { get => PropertyValue(() => IsSoundDataExpanded); set => SetPropertyValue(() => IsSoundDataExpanded, value); }
        public bool IsKoctDataExpanded { get => PropertyValue(() => IsKoctDataExpanded); set => SetPropertyValue(() => IsKoctDataExpanded, value); }
        public bool IsAttenuationDataExpanded { get => PropertyValue(() => IsAttenuationDataExpanded); set => SetPropertyValue(() => IsAttenuationDataExpanded, value); }
        public bool IsProductSafetyDistanceDataExpanded { get => PropertyValue(() => IsProductSafetyDistanceDataExpanded); set => SetPropertyValue(() => IsProductSafetyDistanceDataExpanded, value); }

        #endregion

        #region Data modes

        /// <summary>
        /// Whether the device is adjustable: its pressure data is given per adjustment. Changing it
        /// removes the ventilation data.
        /// </summary>
        public bool IsAdjustable
        {
            get => GeneralVentilationVariant != null && GeneralVentilationVariant.IsAdjustable;
            set
            {
                if (value != IsAdjustable)
                {
                    ChangeVentilationDataMode(value, true, false, false);
                }
            }
        }

        /// <summary>
        /// Whether the device is not adjustable.
        /// </summary>
        public bool IsNonAdjustable
        {
            get => !IsAdjustable;
            set => IsAdjustable = !value;
        }

        /// <summary>
        /// Whether the pressure data is given by air flow. Changing it removes the ventilation data.
        /// </summary>
        public bool IsUsingFlow
        {
            get => GeneralVentilationVariant != null && GeneralVentilationVariant.IsUsingFlow;
            set
            {
                if (value != IsUsingFlow)
                {
                    ChangeVentilationDataMode(value, false, true, false);
                }
            }
        }

        /// <summary>
        /// Whether the pressure data is given by air velocity.
        /// </summary>
        public bool IsUsingVelocity
        {
            get => !IsUsingFlow;
            set => IsUsingFlow = !value;
        }

        /// <summary>
        /// Whether the damper keeps a constant air flow. Changing it removes the ventilation data.
        /// </summary>
        public bool IsConstantQvDamper
        {
            get => GeneralVentilationVariant != null && GeneralVentilationVariant.IsConstantQvDamper;
            set
            {
                if (value != IsConstantQvDamper)
                {
                    ChangeVentilationDataMode(value, false, false, true);
                }
            }
        }

        /// <summary>
        /// Whether the pressure data is total pressure; switching saves every variant with the new
        /// form.
        /// </summary>
        public bool IsTotalPressureDrop
        {
            get => GeneralVentilationVariant != null && GeneralVentilationVariant.IsTotalPressureDrop;
            set
            {
                if (value != IsTotalPressureDrop)
                {
                    SwitchBetweenTotalAndStatic(value);
                }
                NotifyPropertyChanged(nameof(IsTotalPressureDrop));
                NotifyPropertyChanged(nameof(IsStaticPressureDrop));
            }
        }

        /// <summary>
        /// Whether the pressure data is static pressure.
        /// </summary>
        public bool IsStaticPressureDrop
        {
            get => !IsTotalPressureDrop;
            set => IsTotalPressureDrop = !value;
        }

        /// <summary>
        /// The exponent of the pressure drop curve.
        /// </summary>
        public string QpdAirDpExponent
        {
            get => GetFloatAttribute(AttributeName.qpdAirDpExponent);
            set
            {
                SetFloatAttribute(AttributeName.qpdAirDpExponent, value);
                NotifyPropertyChanged(nameof(QpdAirDpExponent));
            }
        }

        /// <summary>
        /// The exponent of the heating water pressure drop curve; 2 when not stored.
        /// </summary>
        public string QpdHnDpExponent
        {
            get
            {
                object val = Variant.Attributes["qpdHnDpExponent"].GetValue<object>();

                if (val != null)
                {
                    float exponent = (float) val;
                    // "0.########" keeps up to eight decimals and drops trailing zeros, so 1.5f
                    // shows as "1.5" and 2f as "2". The comma replacement keeps the decimal point
                    // a dot whatever the current culture uses.
                    return string.Format("{0:0.########}", exponent).Replace(",", ".");
                }

                return "2";
            }

            set
            {
                float numValue;
                // The comma is turned into a dot before parsing with invariant culture, so "1,8"
                // and "1.8" both give 1.8.
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo,
                    out numValue))
                {
                    // The exponent 2 is the default the getter returns when the attribute is
                    // absent, so an entered 2 clears the attribute instead of storing it. A stored
                    // exponent is therefore never exactly 2.
                    if (numValue != 2)
                    {
                        Variant.Attributes["qpdHnDpExponent"].SetValue(numValue);
                    }
                    else
                    {
                        Variant.ClearAttributeSafe("qpdHnDpExponent");
                    }
                }
                else
                {
                    // Text that does not parse, including an empty box, also clears the attribute,
                    // so the field falls back to showing "2".
                    Variant.ClearAttributeSafe("qpdHnDpExponent");
                }

                // Change tracking can be turned off, for example while values load, so attribute
                // changes are only compared when it is on.
                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                }

                NotifyPropertyChanged("QpdHnDpExponent");
                // The exponent can change which ventilation buttons are enabled, so their state is
                // checked again after every set.
                CheckIfVentilationButtonsEnabled();
            }
        }

        /// <summary>
        /// The exponent of the cooling water pressure drop curve; 2 when not stored.
        /// </summary>
        public string QpdCnDpExponent
        {
            get
            {
                object val = Variant.Attributes["qpdCnDpExponent"].GetValue<object>();

                if (val != null)
                {
                    float exponent = (float) val;
                    return string.Format("{0:0.########}", exponent).Replace(",", ".");
                }

                return "2";
            }

            set
            {
                float numValue;
                if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo,
                    out numValue))
                {
                    if (numValue != 2)
                    {
                        Variant.Attributes["qpdCnDpExponent"].SetValue(numValue);
                    }
                    else
                    {
                        Variant.ClearAttributeSafe("qpdCnDpExponent");
                    }
                }
                else
                {
                    Variant.ClearAttributeSafe("qpdCnDpExponent");
                }

                if (!MainVM.CheckChanges.IsDisableChangeChecking)
                {
                    MainVM.CheckChanges.CheckAttributeChanges();
                }

                NotifyPropertyChanged("QpdCnDpExponent");
                CheckIfVentilationButtonsEnabled();
            }
        }

        /// <summary>
        /// Whether the throw length data is given per adjustment (as the pressure data of an
        /// adjustable device is).
        /// </summary>
        public bool IsAdjustableThrowLength => IsAdjustable;

        /// <summary>
        /// The exponent of the throw length curve; empty or 0 when the throw length is given as
        /// pairs of L0.2 and flow.
        /// </summary>
        public string QpdL02Exponent
        {
            get => GetFloatAttribute(L02ExponentAttributeName);
            set
            {
                SetFloatAttribute(L02ExponentAttributeName, value);
                NotifyPropertyChanged(nameof(QpdL02Exponent));
                NotifyPropertyChanged(nameof(IsWithExponentL02andQv));
                NotifyPropertyChanged(nameof(IsWithL02andQv));
            }
        }

        /// <summary>
        /// Whether the throw length is given by an exponent with L0.2 and flow. Changing it removes
        /// the throw length data.
        /// </summary>
        public bool IsWithExponentL02andQv
        {
            get
            {
                float exponent;
                return float.TryParse(QpdL02Exponent, NumberStyles.Any, CultureInfo.InvariantCulture, out exponent) && exponent != 0;
            }
            set
            {
                if (value != IsWithExponentL02andQv)
                {
                    ChangeThrowLengthMode(value);
                }
            }
        }

        /// <summary>
        /// Whether the throw length is given as pairs of L0.2 and flow.
        /// </summary>
        public bool IsWithL02andQv
        {
            get => !IsWithExponentL02andQv;
            set => IsWithExponentL02andQv = !value;
        }

        /// <summary>
        /// Whether the sound power levels are calculated from a reference level and the Koct
        /// (octave correction) table. Changing it redefines the sound data.
        /// </summary>
        public bool IsKoctTableInUse
        {
            get
            {
                ProductAttribute useKoct;
                return GeneralVentilationVariant != null
                    && GeneralVentilationVariant.TryGetAttribute(AttributeName.McrUseKoct, out useKoct)
                    && useKoct.GetValue<object>() is CMcrUseKoct mcrUseKoct
                    && mcrUseKoct.Supply != 0;
            }
            set
            {
                ProductAttribute useKoct;
                if (value == IsKoctTableInUse || !GeneralVentilationVariant.TryGetAttribute(AttributeName.McrUseKoct, out useKoct))
                {
                    return;
                }
                if (QvDpLwPointsVMs.Any(row => !row.Lw63.Equals(string.Empty)) && !MainVM.Confirm(ConfirmQuestion.SOUND_DATA_WILL_BE_REDEFINED))
                {
                    NotifyPropertyChanged(nameof(IsKoctTableInUse));
                    return;
                }

                CMcrUseKoct mcrUseKoct = useKoct.GetValue<object>() as CMcrUseKoct ?? new CMcrUseKoct();
                mcrUseKoct.Supply = value ? 1 : 0;
                useKoct.SetValue<object>(mcrUseKoct);
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged(nameof(IsKoctTableInUse));
                if (value)
                {
                    foreach (KoctVM koctVM in KoctVMs)
                    {
                        CalculateSoundLevels(koctVM.A);
                    }
                }
                CheckIfKoctButtonsEnabled();
                ValidateKoctAndSound();
            }
        }

        /// <summary>
        /// Whether the attenuation of an adjustable device is given separately for its smallest
        /// and largest adjustment (two rows) or once (one row). Changing it rebuilds the rows,
        /// keeping the levels of the first row.
        /// </summary>
        public bool IsSeparateAttenuationForEachAdjustment
        {
            get => isSeparateAttenuationForEachAdjustment;
            set
            {
                if (value != isSeparateAttenuationForEachAdjustment)
                {
                    isSeparateAttenuationForEachAdjustment = value;
                    ClearSoundAttenuationAdjRowsCmdExecute(false);
                }
                NotifyPropertyChanged(nameof(IsSeparateAttenuationForEachAdjustment));
            }
        }

        #endregion

        #region Commands' methods

        /// <summary>
        /// Adds the default rows of the adjustable throw length table: one row with an exponent,
        /// two without.
        /// </summary>
        public void AddAL02PointsRow()
        {
            AddAL02CurvesRows(IsWithExponentL02andQv ? 1 : 2);
        }

        /// <summary>
        /// Empties the pressure curves to their two default rows.
        /// </summary>
        public void ClearADpCurvesRowsCmdExecute()
        {
            GeneralVentilationVariant.ADpCurvesList.Clear();
            SetADpCurvesVMs();
            CheckVentilationChanges.CheckADpCurvesChanges();
            UpdateAdLwRows();
            IsADpCurvesValidationErrors = false;
            CheckIfVentilationButtonsEnabled();
            ValidateKoctAndSound();
        }

        /// <summary>
        /// Empties the pressure points to their default row.
        /// </summary>
        public void ClearQvDpRowsCmdExecute()
        {
            GeneralVentilationVariant.QvDpPointsList.Clear();
            SetQvDpPointsVMs();
            CheckVentilationChanges.CheckQvDpPointsChanges();
            IsQvdpValidationErrors = false;
            CheckIfVentilationButtonsEnabled();
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Removes the selected pressure point (one always stays) and validates the rest.
        /// </summary>
        public void RemoveDpCurveRowCmdExecute()
        {
            if (SelectedQvDpPointsRow == null || !IsRemoveQvDpPointsRowEnabled)
            {
                return;
            }

            int selectedIndex = QvDpPointsVMs.IndexOf(SelectedQvDpPointsRow);
            GeneralVentilationVariant.QvDpPointsList.Remove(SelectedQvDpPointsRow.QvDpPointsExtension);
            QvDpPointsVMs.Remove(SelectedQvDpPointsRow);
            CheckVentilationChanges.CheckQvDpPointsChanges();
            if (QvDpPointsVMs.Count > 0)
            {
                QvDpPointsVMs[0].ValidationHandler();
            }
            CheckSummaryValidationErrors();
            CheckIfQvDpPointsButtonsEnabled();
            CheckIfQvDpLwButtonsEnabled();
            SelectedQvDpPointsRow = QvDpPointsVMs.Count > selectedIndex ? QvDpPointsVMs[selectedIndex] : QvDpPointsVMs.LastOrDefault();
        }

        /// <summary>
        /// Removes the selected sound generation row and validates the sound data.
        /// </summary>
        public void RemoveQvDpLwRowCmdExecute()
        {
            if (SelectedQvDpLwRow == null || !IsRemoveQvDpLwRowEnabled)
            {
                return;
            }

            int selectedIndex = QvDpLwPointsVMs.IndexOf(SelectedQvDpLwRow);
            GeneralVentilationVariant.QvDpLwPointsList.Remove(SelectedQvDpLwRow.QvDpLwPointsGeneral);
            QvDpLwPointsVMs.Remove(SelectedQvDpLwRow);
            CheckVentilationChanges.CheckQvDpLwPointsChangesVentilation();
            ValidateKoctAndSound();
            CheckIfQvDpLwButtonsEnabled();
            SelectedQvDpLwRow = QvDpLwPointsVMs.Count > selectedIndex ? QvDpLwPointsVMs[selectedIndex] : QvDpLwPointsVMs.LastOrDefault();
        }

        /// <summary>
        /// Empties the sound generation table to its default rows.
        /// </summary>
        public void ClearQvDpLwRowsCmdExecute()
        {
            GeneralVentilationVariant.QvDpLwPointsList.Clear();
            SetQvDpLwPointsVMs();
            CheckVentilationChanges.CheckQvDpLwPointsChangesVentilation();
            IsQvdplwValidationErrors = false;
            MinMaxAdjustmentMissingInSoundDataTableError = string.Empty;
            CheckIfQvDpLwButtonsEnabled();
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Removes the selected Koct row and recalculates and validates the sound data.
        /// </summary>
        public void RemoveKoctRowCmdExecute()
        {
            if (SelectedKoctRow == null || !IsRemoveKoctRowEnabled)
            {
                return;
            }

            int selectedIndex = KoctVMs.IndexOf(SelectedKoctRow);
            GeneralVentilationVariant.KoctSupplyList.Remove(SelectedKoctRow.KoctGeneral);
            KoctVMs.Remove(SelectedKoctRow);
            CheckVentilationChanges.CheckKoctChanges(FanVariantVM.StructTypes.FAN_SUPPLY);
            NotifyPropertyChanged(nameof(IsMultipleKoctRows));
            foreach (KoctVM koctVM in KoctVMs)
            {
                CalculateSoundLevels(koctVM.A);
            }
            ValidateKoctAndSound();
            CheckIfKoctButtonsEnabled();
            SelectedKoctRow = KoctVMs.Count > selectedIndex ? KoctVMs[selectedIndex] : KoctVMs.LastOrDefault();
        }

        /// <summary>
        /// Empties the Koct table to its default row.
        /// </summary>
        public void ClearKoctRowsCmdExecute()
        {
            GeneralVentilationVariant.KoctSupplyList.Clear();
            SetKoctGeneralVentilationVariantVMs();
            CheckVentilationChanges.CheckKoctChanges(FanVariantVM.StructTypes.FAN_SUPPLY);
            NotifyPropertyChanged(nameof(IsMultipleKoctRows));
            IsKoctTableValidationErrors = false;
            CheckIfKoctButtonsEnabled();
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Rebuilds the attenuation rows of an adjustable device: two rows, for the smallest and
        /// the largest adjustment of the pressure curves, when the attenuation is given for each,
        /// otherwise one. With emptyRows the levels are emptied, otherwise the new rows keep the
        /// levels of the first row.
        /// </summary>
        public void ClearSoundAttenuationAdjRowsCmdExecute(bool emptyRows)
        {
            QvDpLwPointsGeneral levels = !emptyRows && GeneralVentilationVariant.AdLwList.Count > 0 ? GeneralVentilationVariant.AdLwList[0] : null;
            GeneralVentilationVariant.AdLwList.Clear();

            if (isSeparateAttenuationForEachAdjustment)
            {
                float minimum = 999999999;
                float maximum = -999999999;
                int notEmptyRows = 0;
                CommonUtils.DefineMaxAndMinPressureAdjustment(ref minimum, ref maximum, ref notEmptyRows, GeneralVentilationVariant.ADpCurvesList);
                bool hasRange = notEmptyRows > 1;
                GeneralVentilationVariant.AdLwList.Add(NewAttenuationRow(hasRange ? minimum : Empty, levels));
                GeneralVentilationVariant.AdLwList.Add(NewAttenuationRow(hasRange ? maximum : Empty, levels));
            }
            else
            {
                GeneralVentilationVariant.AdLwList.Add(NewAttenuationRow(Empty, levels));
            }

            AdLwPointsVMs.Clear();
            foreach (QvDpLwPointsGeneral row in GeneralVentilationVariant.AdLwList)
            {
                AdLwPointsVMs.Add(new QvDpLwPointsAttenuationVM(row, this, CheckVentilationChanges));
            }
            CheckVentilationChanges.CheckAdLwChanges();
            IsAttenuationValidationErrors = false;
            CheckIfAttenuationAdjButtonsEnabled();
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Empties the attenuation row of a device that is not adjustable.
        /// </summary>
        public void ClearSoundAttenuationNonAdjRowCmdExecute()
        {
            GeneralVentilationVariant.DLwList.Clear();
            GeneralVentilationVariant.DLwList.Add(NewAttenuationRow(Empty, null));
            DLwPointsVMs.Clear();
            foreach (QvDpLwPointsGeneral row in GeneralVentilationVariant.DLwList)
            {
                DLwPointsVMs.Add(new QvDpLwPointsAttenuationVM(row, this, CheckVentilationChanges));
            }
            CheckVentilationChanges.CheckDLwChanges();
            IsAttenuationValidationErrors = false;
            CheckIfAttenuationNonAdjButtonsEnabled();
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Empties the heating water pressure drop curve.
        /// </summary>
        public void ClearHnDpCurveRowsCmdExecute()
        {
            Variant.ClearAttributeSafe("HnDpCurve");
            HnDpCurveVMs = new ObservableCollection<HnDpCurveVM> { new HnDpCurveVM(this, CheckVentilationChanges) };
            checkChanges.CheckAttributeChanges();
            IsHnDeviceDimDataValidationErrors = false;
            CheckIfPipingButtonsEnabled();
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Empties the cooling water pressure drop curve.
        /// </summary>
        public void ClearCnDpCurveRowsCmdExecute()
        {
            Variant.ClearAttributeSafe("CnDpCurve");
            CnDpCurveVMs = new ObservableCollection<CnDpCurveVM> { new CnDpCurveVM(this, CheckVentilationChanges) };
            checkChanges.CheckAttributeChanges();
            IsCnDeviceDimDataValidationErrors = false;
            CheckIfPipingButtonsEnabled();
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// After the pressure points of a device that is not adjustable have changed, the sound
        /// levels of the sound rows are calculated again and the diagram redrawn.
        /// </summary>
        public void UpdateSoundDataNonAdj()
        {
            if (!IsNonAdjustable)
            {
                return;
            }

            IsValidationAllowed = false;
            foreach (QvDpLwPointsGeneralVM row in QvDpLwPointsVMs)
            {
                row.CalculateCommonSoundLevel();
            }
            IsValidationAllowed = true;
            CheckIfQvDpLwButtonsEnabled();
            CheckIfKoctButtonsEnabled();
            MainVM.DiagramControl.DrawDiagram(this);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Changes one of the modes that decide the form of the ventilation data (with the same
        /// new value for each switch that is set), removing the ventilation data of the variants
        /// concerned after the user confirms.
        /// </summary>
        private void ChangeVentilationDataMode(bool value, bool isAdjustableChange, bool isUsingFlowChange, bool isConstantQvDamperChange)
        {
            List<Variant> variants = GetVariantsToChange();
            bool isAsked = variants.Count > 1 || IsVentilationDataAvailable();
            ConfirmQuestion question = variants.Count > 1 ? ConfirmQuestion.VENTILATION_DATA_WILL_BE_REMOVED_MANY : ConfirmQuestion.VENTILATION_DATA_WILL_BE_REMOVED_SINGLE;
            if (!isAsked || MainVM.Confirm(question))
            {
                foreach (Variant variant in variants)
                {
                    RemoveVariantVentilationData(variant, value, isAdjustableChange, isUsingFlowChange, isConstantQvDamperChange);
                }
                SaveAndRebuild();
            }
            NotifyDataModes();
        }

        /// <summary>
        /// Changes the form of the throw length data (with or without exponent), removing the
        /// throw length data of the variants concerned after the user confirms.
        /// </summary>
        private void ChangeThrowLengthMode(bool isWithExponent)
        {
            List<Variant> variants = GetVariantsToChange();
            bool isAsked = variants.Count > 1 || IsThrowLengthDataAvailable();
            ConfirmQuestion question = variants.Count > 1 ? ConfirmQuestion.THROW_LENGTH_DATA_WILL_BE_REMOVED_ALL : ConfirmQuestion.THROW_LENGTH_DATA_WILL_BE_REMOVED_CURRENT;
            if (!isAsked || MainVM.Confirm(question))
            {
                foreach (Variant variant in variants)
                {
                    RemoveVariantThrowLengthData(variant, isWithExponent);
                }
                SaveAndRebuild();
            }
            NotifyDataModes();
        }

        /// <summary>
        /// The variants whose data changes with a mode: every variant of a product in sizing
        /// mode 2, otherwise the one edited.
        /// </summary>
        private List<Variant> GetVariantsToChange()
        {
            return productVM.Product.IsSModeTwo() ? productVM.Product.Variants.ToList() : new List<Variant> { Variant };
        }

        /// <summary>
        /// Saves the product with its variants and rebuilds the view models from the changed data,
        /// which become the originals for change checking.
        /// </summary>
        private void SaveAndRebuild()
        {
            checkChanges.IsDisableChangeChecking = true;
            MainVM.SaveProductWithVariants(productVM.Product, saveClassCode: true);
            SetAttributeVMs();
            SetDimensionVMs();
            SetLocalizedDescriptionVMs();
            SetVariantViewModels();
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
            checkChanges.ClearOverallChanges();
            checkChanges.IsDisableChangeChecking = false;
            CheckIfVentilationButtonsEnabled();
            ClearValidationErrors();
            MainVM.DiagramControl.DrawDiagram(this);
        }

        /// <summary>
        /// Tells the views that the data modes may have changed (also when a change was refused,
        /// so the choices show the kept mode again).
        /// </summary>
        private void NotifyDataModes()
        {
            NotifyPropertyChanged(nameof(IsAdjustable));
            NotifyPropertyChanged(nameof(IsNonAdjustable));
            NotifyPropertyChanged(nameof(IsUsingFlow));
            NotifyPropertyChanged(nameof(IsUsingVelocity));
            NotifyPropertyChanged(nameof(IsConstantQvDamper));
            NotifyPropertyChanged(nameof(IsAdjustableThrowLength));
            NotifyPropertyChanged(nameof(QpdL02Exponent));
            NotifyPropertyChanged(nameof(IsWithExponentL02andQv));
            NotifyPropertyChanged(nameof(IsWithL02andQv));
            NotifyPropertyChanged(nameof(IsKoctTableInUse));
        }

        /// <summary>
        /// A new attenuation row for the adjustment, with the levels of the given row or empty.
        /// </summary>
        private static QvDpLwPointsGeneral NewAttenuationRow(float adjustment, QvDpLwPointsGeneral levels)
        {
            return levels == null
                ? new QvDpLwPointsGeneral(adjustment, Empty, Empty, Empty, Empty, Empty, Empty, Empty, Empty, Empty, Empty, Empty)
                : new QvDpLwPointsGeneral(adjustment, Empty, Empty, Empty, levels.Lw63AsLong, levels.Lw125AsLong, levels.Lw250AsLong, levels.Lw500AsLong,
                    levels.Lw1000AsLong, levels.Lw2000AsLong, levels.Lw4000AsLong, levels.Lw8000AsLong);
        }

        /// <summary>
        /// The value of the variant's number attribute as text; empty when the variant lacks it or
        /// it has no value.
        /// </summary>
        private string GetFloatAttribute(string attributeName)
        {
            ProductAttribute attribute;
            if (Variant == null || !Variant.TryGetAttribute(attributeName, out attribute) || attribute.GetValue<object>() == null)
            {
                return string.Empty;
            }
            return MCCommonUtils.FormatNumber(System.Convert.ToSingle(attribute.GetValue<object>(), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Stores the text as the value of the variant's number attribute (no value for an empty
        /// or unreadable text) and checks the change.
        /// </summary>
        private void SetFloatAttribute(string attributeName, string text)
        {
            ProductAttribute attribute;
            if (Variant == null || !Variant.TryGetAttribute(attributeName, out attribute))
            {
                return;
            }
            attribute.SetValue(MCCommonUtils.ParseNumber(text));
            if (!checkChanges.IsDisableChangeChecking)
            {
                checkChanges.CheckAttributeChanges();
            }
        }

        #endregion
    }
}
