/*
 * Backs an editable system volume field for fan coil and general ventilation variants, whose water
 * volume is kept in the variant's "SystemVolume" attribute as an object array of SystemVolume
 * entries keyed by ConnectPointSupplyID. The getter reads only the entry whose ID lies strictly
 * between 330 and 340, and the setter rebuilds the array so that entry sits next to any entry
 * between 340 and 350. Validation runs in two steps: ValidateSystemVolume stores a message in
 * systemVolumeValidationErrors, and ValidateByClass then pushes whether that message is empty to
 * the current variant view model. OnValidate calls both in that order whenever the binding layer
 * asks for a property's error.
 */
using GarnoNex.Models;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Helpers;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Variants;
using System;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class HnSystemVolumeVM : BaseVM
    {
        /// <summary>
        /// Supplies CurrentClass, which picks the variant cast, and CurrentProductVM, which
        /// ValidateByClass reports to.
        /// </summary>
        private MainVM mainVM;
        /// <summary>
        /// Cast to FanCoilVariant or GeneralVentilationVariant according to
        /// mainVM.CurrentClass.QbaseClass, so the two must describe the same unit.
        /// </summary>
        private Variant variant;
        /// <summary>
        /// Set only while OnValidate raises its own SystemVolume notification, so a nested
        /// validation of SystemVolume does not notify again.
        /// </summary>
        private bool isValidationRunning = false;
        /// <summary>
        /// Shared change tracker; the SystemVolume setter asks it to recheck attributes unless
        /// checking is disabled.
        /// </summary>
        private CheckChanges checkChanges;

        /// <summary>
        /// Last message from ValidateSystemVolume; null or empty means ValidateByClass reports no
        /// error.
        /// </summary>
        private string systemVolumeValidationErrors;

        public HnSystemVolumeVM(MainVM mainVM, Variant variant, CheckChanges checkChanges)
        {
            this.mainVM = mainVM;
            this.variant = variant;
            this.checkChanges = checkChanges;
        }

        /// <summary>
        /// True only for the two supported unit classes when the variant has at least one heating
        /// supply connection; every other class gives false.
        /// </summary>
        public bool HasSupplyConnection
        {
            get
            {
                switch (mainVM.CurrentClass.QbaseClass)
                {
                    case WellknownIdentifier.ClassQBaseClassFanCoilUnit:
                        if (((FanCoilVariant)variant).HeatingSupplyConnectionIds.Count > 0)
                            return true;
                        return false;
                    case WellknownIdentifier.ClassQBaseClassGeneralVentilationUnit:
                        if (((GeneralVentilationVariant)variant).HeatingSupplyConnectionIds.Count > 0)
                            return true;
                        return false;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Names the field after the first heating supply connection, so a first ID of 5 gives
        /// "Water Volume 5"; with no connection or another class it gives "(No connection)".
        /// </summary>
        public string SystemVolumeLabel
        {
            get
            {
                switch (mainVM.CurrentClass.QbaseClass)
                {
                    case WellknownIdentifier.ClassQBaseClassFanCoilUnit:
                        if (((FanCoilVariant)variant).HeatingSupplyConnectionIds.Count > 0)
                            return $"Water Volume {((FanCoilVariant)variant).HeatingSupplyConnectionIds[0]}";
                        else
                            return "(No connection)";
                    case WellknownIdentifier.ClassQBaseClassGeneralVentilationUnit:
                        if (((GeneralVentilationVariant)variant).HeatingSupplyConnectionIds.Count > 0)
                            return $"Water Volume {((GeneralVentilationVariant)variant).HeatingSupplyConnectionIds[0]}";
                        else
                            return "(No connection)";
                    default:
                        return "(No connection)";
                }
            }
        }

        public string SystemVolume
        {
            get
            {
                // The attribute value can be null when the variant has no system volume yet.
                object[] systemVolumeArray = variant.Attributes["SystemVolume"].GetValue<object[]>();
                if (systemVolumeArray != null)
                {
                    // More than two entries is treated as an unexpected layout and shown as empty.
                    if (systemVolumeArray.Length > 2)
                        return string.Empty;
                    for (int i = 0; i < systemVolumeArray.Length; i++)
                    {
                        if (systemVolumeArray[i] is MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)
                        {
                            // Only a positive entry in the 331–339 range is shown; later matches
                            // are ignored once one returns.
                            if (((MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i]).ConnectPointSupplyID > 330 && ((MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i]).ConnectPointSupplyID < 340)
                                if (((MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i]).Volume > 0)
                                    return string.Format("{0:0.########}", ((MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i]).Volume).Replace(",", ".");
                        }
                    }
                }
                // Empty also covers a missing array, no matching entry, or a volume of zero or
                // less.
                return string.Empty;
            }
            set
            {

                // With an existing array the entries are sorted into the two ranges and a new
                // array is built; with a null array only a single new entry can be created.
                object[] systemVolumeArray = variant.Attributes["SystemVolume"].GetValue<object[]>();
                if (systemVolumeArray != null)
                {
                    MCDatabaseController.Models.OverridedMagiQpd.SystemVolume hnSystemVolume = null;
                    MCDatabaseController.Models.OverridedMagiQpd.SystemVolume dhwSystemVolume = null;
                    //Init values.
                    for (int i = 0; i < systemVolumeArray.Length; i++)
                    {
                        if (systemVolumeArray[i] is MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)
                        {
                            // If several entries fall in one range, the last one found is kept.
                            if (((MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i]).ConnectPointSupplyID > 340 && ((MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i]).ConnectPointSupplyID < 350)
                                dhwSystemVolume = (MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i];

                            if (((MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i]).ConnectPointSupplyID > 330 && ((MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i]).ConnectPointSupplyID < 340)
                                hnSystemVolume = (MCDatabaseController.Models.OverridedMagiQpd.SystemVolume)systemVolumeArray[i];
                        }
                    }

                    //Remove hn system volume from array
                    if (string.IsNullOrEmpty(value.Trim()))
                    {
                        // Clearing the field drops the entry from the rebuilt array instead of
                        // storing zero.
                        hnSystemVolume = null;
                    }
                    else
                    {
                        //Update/Add hn system volume
                        float sValue;
                        // Commas become dots and the parse uses the invariant culture, so "1,5"
                        // and "1.5" both give 1.5. If the text does not parse, hnSystemVolume
                        // stays as found and the array is written back without changing its
                        // volume.
                        if (float.TryParse(value.Trim().Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out sValue))
                        {
                            // Zero or negative input removes the entry, as an empty field does.
                            if (sValue > 0)
                            {
                                // An existing entry keeps its ConnectPointSupplyID and only its
                                // volume is replaced.
                                if (hnSystemVolume != null)
                                    hnSystemVolume.Volume = sValue;
                                else
                                {
                                    // Without a heating supply connection, or for another class,
                                    // the new entry gets ID 0.
                                    short connectPoint = 0;
                                    switch (mainVM.CurrentClass.QbaseClass)
                                    {
                                        case WellknownIdentifier.ClassQBaseClassFanCoilUnit:
                                            if (((FanCoilVariant)variant).HeatingSupplyConnectionIds.Count > 0)
                                            {
                                                connectPoint = ((FanCoilVariant)variant).HeatingSupplyConnectionIds[0];
                                            }
                                            break;
                                        case WellknownIdentifier.ClassQBaseClassGeneralVentilationUnit:
                                            if (((GeneralVentilationVariant)variant).HeatingSupplyConnectionIds.Count > 0)
                                            {
                                                connectPoint = ((GeneralVentilationVariant)variant).HeatingSupplyConnectionIds[0];
                                            }
                                            break;
                                    }

                                    MCDatabaseController.Models.OverridedMagiQpd.SystemVolume systemVolumeAtr = new MCDatabaseController.Models.OverridedMagiQpd.SystemVolume();
                                    systemVolumeAtr.ConnectPointSupplyID = connectPoint;
                                    systemVolumeAtr.Volume = sValue;
                                    hnSystemVolume = systemVolumeAtr;
                                }

                            }
                            else
                            {
                                hnSystemVolume = null;
                            }

                        }
                    }

                    //Set system volume array
                    short attrNum = 0;
                    // The new array holds only the matched entries; any other element of the old
                    // array is not copied.
                    if (hnSystemVolume != null)
                        attrNum++;
                    if (dhwSystemVolume != null)
                        attrNum++;
                    object[] newSystemVolumeArray = new object[attrNum];

                    // When both entries exist, the 341–349 entry goes first and the 331–339 entry
                    // second.
                    if (attrNum == 2)
                    {
                        newSystemVolumeArray[0] = dhwSystemVolume;
                        newSystemVolumeArray[1] = hnSystemVolume;
                    }
                    else if (attrNum == 1)
                    {
                        if (hnSystemVolume != null)
                            newSystemVolumeArray[0] = hnSystemVolume;
                        if (dhwSystemVolume != null)
                            newSystemVolumeArray[0] = dhwSystemVolume;
                    }

                    // Written back even when neither entry changed, so an unparsable value can
                    // still reorder or shrink the stored array.
                    variant.Attributes["SystemVolume"].SetValue<object[]>(newSystemVolumeArray);
                }
                else
                {
                    // Same connection lookup as above, needed because there is no array to find an
                    // existing ID in.
                    short connectPoint = 0;
                    switch (mainVM.CurrentClass.QbaseClass)
                    {
                        case WellknownIdentifier.ClassQBaseClassFanCoilUnit:
                            if (((FanCoilVariant)variant).HeatingSupplyConnectionIds.Count > 0)
                            {
                                connectPoint = ((FanCoilVariant)variant).HeatingSupplyConnectionIds[0];
                            }
                            break;
                        case WellknownIdentifier.ClassQBaseClassGeneralVentilationUnit:
                            if (((GeneralVentilationVariant)variant).HeatingSupplyConnectionIds.Count > 0)
                            {
                                connectPoint = ((GeneralVentilationVariant)variant).HeatingSupplyConnectionIds[0];
                            }
                            break;
                    }
                    float sValue;
                    // This path neither trims nor treats empty input specially; text that fails to
                    // parse, or a volume of zero or less, leaves the attribute unset.
                    if (float.TryParse(value.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out sValue))
                    {
                        if (sValue > 0)
                        {
                            object[] newSystemVolume = new object[1];
                            MCDatabaseController.Models.OverridedMagiQpd.SystemVolume systemVolumeAtr = new MCDatabaseController.Models.OverridedMagiQpd.SystemVolume();
                            systemVolumeAtr.ConnectPointSupplyID = connectPoint;
                            systemVolumeAtr.Volume = sValue;

                            newSystemVolume[0] = systemVolumeAtr;
                            variant.Attributes["SystemVolume"].SetValue<object[]>(newSystemVolume);
                        }
                    }
                }
                // Runs after both paths, including ones that stored nothing, so the change state
                // and the binding always refresh.
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("SystemVolume");
            }
        }


        public string ValidateSystemVolume()
        {
            // The validator works on the raw stored array, not on the text shown in the field.
            object[] systemVolumeArray = variant.Attributes["SystemVolume"].GetValue<object[]>();
            string errors = string.Empty;
            double val;

            // The getter yields either empty text or a number it formatted itself, so this check
            // normally passes. It reads SystemVolume twice, which scans the array twice.
            if (SystemVolume != string.Empty && !double.TryParse(SystemVolume.Replace(",", "."), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out val))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }

            // Each message overwrites errors, so only the last one the validator lists is kept,
            // and it also replaces the number-format message.
            MCDatabaseValidator.Validators.SystemVolumeValidator.ValidateHnSystemVolume(systemVolumeArray).SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.Negative:
                        errors = App.LocalStr("Tooltip_Value_Negative");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.NotNumber:
                        errors = App.LocalStr("Tooltip_Input_Number");
                        break;
                    case MCDatabaseValidator.ValidatorEnums.ErrorMessage.Zero:
                        errors = App.LocalStr("Tooltip_Value_Zero");
                        break;
                }
            });

            // Must be stored before ValidateByClass runs, since that method reads only this field.
            systemVolumeValidationErrors = errors;
            return errors;
        }

        /// <summary>
        /// Pushes the error state to the current variant view model, which is cast to
        /// IHnSystemVolumeDevice. Before ValidateSystemVolume has stored a message, no error is reported.
        /// </summary>
        public void ValidateByClass()
        {
            bool hasError = !string.IsNullOrEmpty(systemVolumeValidationErrors);

            var hnSystemVolumeDevice = (Interfaces.IHnSystemVolumeDevice)mainVM.CurrentProductVM.CurrentVariantVM;
            hnSystemVolumeDevice.IsHnSystemVolumeValidationErrors = hasError;
            hnSystemVolumeDevice.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Runs for every property name, while only "SystemVolume" refreshes the stored message;
        /// for other names ValidateByClass re-reports the last stored result.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string errors = string.Empty;

            if (propertyName.Equals("SystemVolume"))
            {
                errors = ValidateSystemVolume();
                // Raising SystemVolume here can lead back into OnValidate; the flag stops that
                // nested call from notifying again.
                if (!isValidationRunning)
                {
                    isValidationRunning = true;
                    NotifyPropertyChanged("SystemVolume");
                    isValidationRunning = false;
                }
            }

            // Placed after the message is stored, so the variant view model sees the result of
            // this pass and not of the previous one.
            ValidateByClass();

            return errors;
        }
    }
}
