/*
 * Edits a sprinkler variant built from its product's template. It covers a release temperature
 * picked from presets or typed freely, a response class, a DpCurve value and a comma-separated
 * list of mounting codes in the InstallationDef attribute. Each setter writes the variant
 * attribute and runs the shared tracker's CheckAttributeChanges unless checking is disabled. It
 * then notifies the view and, for temperature and response class, refreshes the Clear button. The
 * mounting checkboxes edit InstallationDef through AddInstallation and RemoveInstallation, which
 * keep a running count of entries. Validation of Weight and Qv feeds CheckSummaryValidationErrors,
 * which sets Save validity and the error styles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.QbaseHandlers;
using System.Collections.ObjectModel;
using System.Windows;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class SprinklerVariantVM : VariantVM
    {
        #region fields
        private Utils.CRelayCommand _clearValues;
        /// <summary>
        /// Change tracker shared through MainVM. Every setter here skips CheckAttributeChanges
        /// while its IsDisableChangeChecking flag is set.
        /// </summary>
        private CheckChanges checkChanges;
        private ProductVM productVM;

        /// <summary>
        /// Number of entries in InstallationDef. AddInstallation, RemoveInstallation and
        /// ClearValuesCmdExecute update it instead of the string being parsed again on each read.
        /// </summary>
        private int installationPointCount;
        private bool isCustomReleaseTempUsed;
        #endregion fields
        #region constructors 
        /// <summary>
        /// productVM must hold a SprinklerProduct, or the cast throws. SetAttributeVMs has to run
        /// before the selection setters, because CheckIfButtonsEnabled reads
        /// AttributeVMs["DpCurve"].
        /// </summary>
        public SprinklerVariantVM(ProductVM productVM, MainVM mainVM)
            : base(null, mainVM)
        {
            checkChanges = mainVM.CheckChanges;
            this.productVM = productVM;

            SprinklerProduct product = (SprinklerProduct)productVM.Product;

            VariantFactory factory = new VariantFactory();
            this.Variant = factory.GetVariantTemplate(5264215, product);
            this.Variant.Attributes = product.Attributes;
            SetAttributeVMs();
            string storedInstallationDef = Variant.Attributes["InstallationDef"].GetValue<string>();
            // Counts the comma-separated entries: "CU,FD" gives 2, and a null or empty definition
            // gives 0.
            installationPointCount = string.IsNullOrEmpty(storedInstallationDef) ? 0 : storedInstallationDef.Split(',').Length;

            this.Variant.Dimensions = product.Dimensions;
            SetDimensionVMs();

            ClearValues = new Utils.CRelayCommand(p => ClearValuesCmdExecute());
            ReleaseTemperatures = new ObservableCollection<string>() { "57", "68", "79", "93", "141", "182" };
            NotifyPropertyChanged("ReleaseTemperatures");

            // The empty entry lets the response class stay unset, matching what the getter returns
            // when nothing is stored.
            ResponseClasses = new ObservableCollection<string>() { string.Empty, "STD", "RS", "QR" };
            // Assigning each property to itself runs its setter once with the stored value, so
            // change checking, notification and the Clear button all run. A null response class is
            // written back as an empty string. An unset temperature reads as empty, fails the
            // parse and is cleared.
            SelectedResponseClass = SelectedResponseClass;
            SelectedReleaseTemperature = SelectedReleaseTemperature;

            CheckIfButtonsEnabled();

            // With no temperature stored, the getter returns an empty string, which is not in the
            // preset list, so custom entry turns on. A stored 68 reads "68" and leaves custom
            // entry off.
            if (ReleaseTemperatures.Contains(SelectedReleaseTemperature))
            {
                IsUsingCustomReleaseTemperature = false;
            }
            else
            {
                IsUsingCustomReleaseTemperature = true;
            }
        }
        #endregion constructors

        #region properties
        /// <summary>
        /// Set by ValidateSprinklerNegative and read by CheckSummaryValidationErrors.
        /// </summary>
        public bool IsQvNegativeError { get; set; }
        public bool IsClearInstallationDefRowsEnabled
        {
            get
            {
                return PropertyValue(() => IsClearInstallationDefRowsEnabled);
            }
            set
            {
                SetPropertyValue(() => IsClearInstallationDefRowsEnabled, value);
            }
        }
        public bool IsRemoveInstallationDefRowEnabled
        {
            get
            {
                return PropertyValue(() => IsRemoveInstallationDefRowEnabled);
            }
            set
            {
                SetPropertyValue(() => IsRemoveInstallationDefRowEnabled, value);
            }
        }
        /// <summary>
        /// Checking adds CU when it is missing. Unchecking removes CU only while FD or WB is also
        /// present, so this setter never clears the last remaining mounting.
        /// </summary>
        public bool IsCeilingUp
        {
            get
            {
                return IsInstallation("CU");
            }

            set
            {
                if (value)
                {
                    if (!IsInstallation("CU"))
                    {
                        AddInstallation("CU");
                    }
                }
                else
                {
                    if (IsInstallation("FD") || IsInstallation("WB"))
                    {
                        RemoveInstallation("CU");
                    }
                }

                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
            }
        }
        /// <summary>
        /// Same pattern as IsCeilingUp for the FD code; unchecking needs WB or CU to remain.
        /// </summary>
        public bool IsCeilingDown
        {
            get 
            {
                return IsInstallation("FD");
            }

            set
            {
                if (value)
                {
                    if (!IsInstallation("FD"))
                    {
                        AddInstallation("FD");
                    }
                }
                else
                {
                    if (IsInstallation("WB") || IsInstallation("CU"))
                    {
                        RemoveInstallation("FD");
                    }
                }

                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
            }
        }
        /// <summary>
        /// Same pattern for the WB code; unchecking needs CU or FD to remain.
        /// </summary>
        public bool IsCeilingHorizontal
        {
            get 
            {
                return IsInstallation("WB");
            }

            set
            {
                if (value)
                {
                    if (!IsInstallation("WB"))
                    {
                        AddInstallation("WB");
                    }
                }
                else
                {
                    if (IsInstallation("CU") || IsInstallation("FD"))
                    {
                        RemoveInstallation("WB");
                    }
                }

                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
            }
        }
        public bool IsCUInstallation { get; set; }
        public bool IsWBInstallation { get; set; }
        public bool IsFDInstallation { get; set; }
        /// <summary>
        /// installationPointCount starts at the number of mountings in InstallationDef and then
        /// follows Add and Remove calls. With a count of 0 or 1, the checkbox for a mounting that is already set
        /// is disabled, which keeps at least one mounting selected.
        /// </summary>
        public bool IsCUInstallationCheckBoxEnabled
        {
            get
            {
                if (installationPointCount > 1)
                {
                    return true;
                }
                else
                {
                    if (IsInstallation("CU"))
                    {
                        return false;
                    }
                    return true;
                }
            }
        }
        public bool IsWBInstallationCheckBoxEnabled
        {
            get
            {
                if (installationPointCount > 1)
                {
                    return true;
                }
                else
                {
                    if (IsInstallation("WB"))
                    {
                        return false;
                    }
                    return true;
                }
            }
        }
        public bool IsFDInstallationCheckBoxEnabled
        {
            get
            {
                if (installationPointCount > 1)
                {
                    return true;
                }
                else
                {
                    if (IsInstallation("FD"))
                    {
                        return false;
                    }
                    return true;
                }
            }
        }
        /// <summary>
        /// A new code is copied to the owning product's attribute as well. productVM is set by this
        /// class's only constructor.
        /// </summary>
        public override string ListHeader
        {
            get
            {
                return this.AttributeVMs["ProductCodeALL"].GetValue<string>();
            }
            set
            {

                this.AttributeVMs["ProductCodeALL"].SetValue<string>(value);
                this.NotifyPropertyChanged("ListHeader");
                this.productVM.AttributeVMs["ProductCodeALL"].SetValue<string>(value);
            }
        }

        public string SelectedReleaseTemperature
        {
            get
            {
                // An unset attribute reads as an empty string, which CheckIfButtonsEnabled and the
                // constructor treat as no temperature.
                if (Variant.Attributes["NomReleaseTemperature"].IsValueSet)
                {
                    float temp = Variant.Attributes["NomReleaseTemperature"].GetValue<float>();
                    // Rounds to three decimals and turns a culture's decimal comma into a dot. A
                    // stored 57.5 reads "57.5" under a comma or dot culture.
                    string newTemp = Math.Round(temp, 3).ToString().Replace(",", ".");
                    newTemp = string.Format("{0:0.###}", newTemp);
                    return newTemp;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // Commas become dots before parsing with the invariant culture, so "57,5" and
                // "57.5" both give 57.5. The value is rounded to four decimals before it is
                // narrowed to float. Text that does not parse, including an empty string, clears
                // the attribute instead.
                double newValue;
                if (double.TryParse(value.Replace(",","."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out newValue))
                {
                    newValue = Math.Round(newValue, 4);
                    float newFloat = (float)newValue;
                    // A parsed value is written only when the variant has this attribute.
                    // Notification and change checking still run either way.
                    if (Variant.Attributes.ContainsKey("NomReleaseTemperature"))
                    {
                        Variant.Attributes["NomReleaseTemperature"].SetValueAccordingToType(newFloat);
                    }
                }
                else
                {
                    Variant.ClearAttributeSafe("NomReleaseTemperature");
                }
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("SelectedReleaseTemperature");
                CheckIfButtonsEnabled();
            }
        }
        public string SelectedResponseClass
        {
            get 
            {
                // A stored null reads as an empty string, so the view and CheckIfButtonsEnabled
                // never receive null.
                if (Variant.Attributes["ResponseClass"].GetValue<string>() != null)
                {
                    return Variant.Attributes["ResponseClass"].GetValue<string>();
                }
                else
                {
                    return string.Empty;
                }
            }    
            set
            {
                // The value is stored as given, so picking the empty entry stores an empty string
                // rather than clearing the attribute.
                Variant.Attributes["ResponseClass"].SetValue(value);
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("SelectedResponseClass");
                CheckIfButtonsEnabled();
            }
        }

        public ObservableCollection<string> ReleaseTemperatures { get; private set; }
        public ObservableCollection<string> ResponseClasses { get; private set; }
        public string Location { get; set; }
        public bool IsClearEnabled
        {
            get
            {
                return PropertyValue(() => IsClearEnabled);
            }
            set
            {
                SetPropertyValue(() => IsClearEnabled, value);
            }
        }
        public bool IsUsingCustomReleaseTemperature
        {
            get
            {
                return isCustomReleaseTempUsed;
            }
            set
            {
                // Both names are raised because IsNotUsingCustomReleaseTemperature is derived from
                // this flag and has no setter.
                isCustomReleaseTempUsed = value;
                NotifyPropertyChanged("IsUsingCustomReleaseTemperature");
                NotifyPropertyChanged("IsNotUsingCustomReleaseTemperature");
            }
        }
        public bool IsNotUsingCustomReleaseTemperature
        {
            get { return !IsUsingCustomReleaseTemperature; }
        }
        public Utils.CRelayCommand ClearValues
        {
            get
            {
                return _clearValues;
            }

            set
            {
                _clearValues = value;
            }
        }
        #endregion properties


        /// <summary>
        /// Save stays blocked while any error exists. A Qv error is checked by the tab check while the
        /// second tab is selected and otherwise counts as an error outside the tabs, and a weight
        /// error counts whatever tab is open. When only the
        /// weight error applies, the block after the tab check overrides whatever the tab check
        /// set.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            IsTabErrors = false;
            IsErrorsOutsideTabs = IsWeightNegativeError || (IsQvNegativeError && !IsSecondTabSelected);

            if (IsSecondTabSelected)
            {
                if (IsQvNegativeError)
                {
                    ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    checkChanges.IsValid = false;
                    PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                    IsTabErrors = true;
                }
                else
                {
                    ValidationErrors = string.Empty;
                    checkChanges.IsValid = true;
                    PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                }
            }



            if (IsErrorsOutsideTabs)
            {
                ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                checkChanges.IsValid = false;
                MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                // Skipped when the tab check found a Qv error, so its error state stays. Example:
                // second tab open, Qv of -2, weight fine. IsErrorsOutsideTabs is false and
                // IsTabErrors is true, so nothing here resets validity.
                if (!IsTabErrors)
                {
                    ValidationErrors = string.Empty;
                    MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                    checkChanges.IsValid = true;
                }
            }
        }
        public override void InitializeWithOriginalValues()
        {
            // Restores originals and clears recorded changes, then turns change checking on. The
            // current values become the new originals, and the first variant entry is selected,
            // which needs VariantLightVMs to hold at least one item.
            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();
            checkChanges.IsDisableChangeChecking = false;
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
            MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
            // Refreshes the Clear button for the restored values.
            CheckIfButtonsEnabled();
        }

        public void CheckIfButtonsEnabled()
        {
            // Clear is enabled when the release temperature, the response class or DpCurve holds a
            // value. The mounting list is not checked, so a variant with only InstallationDef set
            // keeps Clear disabled.
            IsClearEnabled = false;
            if (!SelectedReleaseTemperature.Equals(string.Empty))
            {
                IsClearEnabled = true;
            }
            else if (!SelectedResponseClass.Equals(string.Empty))
            {
                IsClearEnabled = true;
            }
            else if (AttributeVMs["DpCurve"].GetValue<object>() != null)
            {
                IsClearEnabled = true;
            }
        }

        public void ClearValuesCmdExecute()
        {
            // The empty temperature fails the setter's parse, which clears NomReleaseTemperature.
            // The response class is stored as an empty string.
            SelectedReleaseTemperature = string.Empty;
            SelectedResponseClass = string.Empty;
            // The values are cleared through their properties, so each setter still runs change
            // checking and notification. InstallationDef is set directly and
            // installationPointCount is reset along with it.
            AttributeVMs["DpCurve"].SetValue<object>(null);
            NotifyPropertyChanged("Qv");

            Variant.Attributes["InstallationDef"].SetValue(string.Empty);
            installationPointCount = 0;
            // With an empty definition and a count of 0, IsInstallation is false for every code.
            // All three enabled getters then return true, so every mounting checkbox becomes
            // available again.
            NotifyPropertyChanged("IsCeilingUp");
            NotifyPropertyChanged("IsCeilingDown");
            NotifyPropertyChanged("IsCeilingHorizontal");
            NotifyPropertyChanged("IsCUInstallationCheckBoxEnabled");
            NotifyPropertyChanged("IsWBInstallationCheckBoxEnabled");
            NotifyPropertyChanged("IsFDInstallationCheckBoxEnabled");
            NotifyPropertyChanged("Qv");

            CheckIfButtonsEnabled();
        }

        public string ValidateSprinklerNegative(string propertyName)
        {
            // Only "Qv" is checked; other names return an empty string and leave IsQvNegativeError
            // unchanged.
            string result = string.Empty;

            if (propertyName.Equals("Qv"))
            {
                // The flag is reset first, so a Qv that is no longer negative clears the error.
                IsQvNegativeError = false;
                DpCurve dp = Variant.Attributes["DpCurve"].GetValue<object>() as DpCurve;
                if (dp != null)
                {
                    // A Qv of exactly -999 is not flagged. Any other negative value, such as -2,
                    // sets the error and returns the localized tooltip, while 0 or a missing
                    // DpCurve passes.
                    if (!(dp.Qv == -999))
                    {
                        if (dp.Qv < 0)
                        {
                            result = App.LocalStr("Tooltip_Value_Negative");
                            IsQvNegativeError = true;
                        }
                    } 
                }
            }
            return result;
        }

        /// <summary>
        /// Only Weight and Qv are validated, and each refreshes the summary at once so the Save
        /// button and tab styles follow the result. Any other property returns an empty string
        /// without reaching base.OnValidate.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            if (propertyName.Equals("Weight"))
            {
                string result = base.OnValidate(propertyName);
                CheckSummaryValidationErrors();
                return result;
            }
            else if (propertyName.Equals("Qv"))
            {
                string result = ValidateSprinklerNegative(propertyName);
                CheckSummaryValidationErrors();
                return result;
            }
            return string.Empty;
        }

        #region private
        /// <summary>
        /// Appends a code with a comma separator: "CU" plus WB gives "CU,WB", and an empty
        /// definition gives just "WB". When the attribute reads null, nothing changes, including
        /// the count.
        /// </summary>
        private void AddInstallation(string installation)
        {
            if (Variant.Attributes["InstallationDef"].GetValue<string>() != null)
            {
                string installationDef = Variant.Attributes["InstallationDef"].GetValue<string>();
                if (!string.IsNullOrEmpty(installationDef))
                {
                    installationDef = installationDef + ',' + installation;
                }
                else
                {
                    installationDef = installation;
                }
                installationPointCount = installationPointCount + 1;
                NotifyPropertyChanged("IsCUInstallationCheckBoxEnabled");
                NotifyPropertyChanged("IsWBInstallationCheckBoxEnabled");
                NotifyPropertyChanged("IsFDInstallationCheckBoxEnabled");
                Variant.Attributes["InstallationDef"].SetValue(installationDef);
            }
        }

        /// <summary>
        /// Removes the first occurrence of the code, with offsets sized for two-letter codes joined
        /// by commas. At the start it drops the code and the comma after it, so "CU,FD" minus CU
        /// gives "FD" and a lone "CU" gives empty. Further in it drops the comma before the code,
        /// so "CU,FD" minus FD gives "CU".
        /// </summary>
        private void RemoveInstallation(string installation)
        {
            if (Variant.Attributes["InstallationDef"].GetValue<string>() != null)
            {
                string installationDef = Variant.Attributes["InstallationDef"].GetValue<string>();
                string result = string.Empty;
                if (!string.IsNullOrEmpty(installationDef))
                {
                    result = installationDef;
                    int index = installationDef.IndexOf(installation, StringComparison.Ordinal);
                    if (index == 0)
                    {
                        result = installationDef.Length > 2 ? installationDef.Substring(3) : string.Empty;
                    }
                    if(index > 0)
                    {
                        result = installationDef.Remove(index - 1, 3);
                    }                    
                }
                Variant.Attributes["InstallationDef"].SetValue(result);
                installationPointCount = installationPointCount - 1;
                NotifyPropertyChanged("IsCUInstallationCheckBoxEnabled");
                NotifyPropertyChanged("IsWBInstallationCheckBoxEnabled");
                NotifyPropertyChanged("IsFDInstallationCheckBoxEnabled");

            }
        }

        /// <summary>
        /// Substring test on the raw definition, so a code matches wherever it appears in the
        /// string. A null or empty definition means no mountings.
        /// </summary>
        private bool IsInstallation(string installation)
        {
            string installationDef = Variant.Attributes["InstallationDef"].GetValue<string>();
            return !string.IsNullOrEmpty(installationDef) ? installationDef.Contains(installation) : false;
        }
        #endregion private
    }
}
