/*
 * Edits and validates one system-volume figure held in the variant's "SystemVolume" attribute, an
 * object array of SystemVolume entries. The getter shows the volume of the entry whose
 * ConnectPointSupplyID lies in 341–349. The setter rebuilds the array: it keeps any entry in
 * 331–339 and replaces, creates or drops the 341–349 entry, then runs change checking and
 * notifies. OnValidate calls ValidateSystemVolume, which stores its message in a field that
 * ValidateByClass then reads to set the current variant view model's error flag, so the validation
 * has to run first. The product type comes from mainVM.CurrentClass, and only two types are
 * treated as having a supply connection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using GarnoNex.Interfaces;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.Utils;
using MCDatabaseValidator.Validators;
using MCDatabaseValidator.ValidatorEnums;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CnSystemVolumeVM : BaseVM
    {
        /// <summary>
        /// Supplies the current class's product type and, in ValidateByClass, the current variant
        /// view model.
        /// </summary>
        private MainVM mainVM;
        /// <summary>
        /// Holds the SystemVolume attribute. For the two supported product types it is cast to
        /// FanCoilVariant or GeneralVentilationVariant to read the cooling supply connection ids.
        /// </summary>
        private Variant variant;
        /// <summary>
        /// Guards OnValidate against re-entry while it raises its own SystemVolume notification.
        /// </summary>
        private bool isValidationRunning;

        private CheckChanges checkChanges;

        public CnSystemVolumeVM(MainVM mainVM, Variant variant, CheckChanges checkChanges)
        {
            this.mainVM = mainVM;
            this.variant = variant;
            this.checkChanges = checkChanges;
        }

        #region Fieldes
        /// <summary>
        /// Last message from ValidateSystemVolume, where empty means no error. ValidateByClass
        /// reads it, so it keeps its old value until validation runs again.
        /// </summary>
        private string systemVolumeValidationErrors;
        #endregion







        #region Properties
        /// <summary>
        /// True only for fan coil water chilled or general ventilation classes whose variant has at
        /// least one cooling supply connection id. The casts assume the variant's runtime type
        /// matches the product type; otherwise they throw InvalidCastException.
        /// </summary>
        public bool HasSupplyConnection
        {
            get
            {
                switch (mainVM.CurrentClass.QbaseClass)
                {
                    case MCDatabaseController.Enums.ProductType.FAN_COIL_WATER_CHILLED:
                        if (((FanCoilVariant)variant).CoolingSupplyConnectionIds.Count > 0)
                            return true;
                        break;
                    case MCDatabaseController.Enums.ProductType.GENERAL_VENTILATION:
                        if (((GeneralVentilationVariant)variant).CoolingSupplyConnectionIds.Count > 0)
                            return true;
                        break;
                    default:
                        return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the first cooling supply connection id, e.g. a first id of 5 gives "Water Volume
        /// 5". No ids, or any other product type, gives "(No connection)".
        /// </summary>
        public string SystemVolumeLabel
        {
            get
            {
                switch (mainVM.CurrentClass.QbaseClass)
                {
                    case MCDatabaseController.Enums.ProductType.FAN_COIL_WATER_CHILLED:
                        if (((FanCoilVariant)variant).CoolingSupplyConnectionIds.Count > 0)
                            return string.Format("Water Volume {0}", ((FanCoilVariant)variant).CoolingSupplyConnectionIds[0]);
                        return "(No connection)";
                    case MCDatabaseController.Enums.ProductType.GENERAL_VENTILATION:
                        if (((GeneralVentilationVariant)variant).CoolingSupplyConnectionIds.Count > 0)
                            return string.Format("Water Volume {0}", ((GeneralVentilationVariant)variant).CoolingSupplyConnectionIds[0]);
                        return "(No connection)";
                    default:
                        return "(No connection)";
                }
            }
        }

        /// <summary>
        /// Shows the stored volume as text with a dot as decimal separator, or an empty string when
        /// no entry applies.
        /// </summary>
        public string SystemVolume
        {
            get
            {
                object[] val = variant.Attributes["SystemVolume"].GetValue<object[]>();
                if (val != null)
                {
                    if (val is object[] objs)
                    {
                        // An array with more than two entries is shown as empty.
                        if (objs.Length > 2)
                        {
                            return string.Empty;
                        }
                        for (int i = 0; i < objs.Length; i++)
                        {
                            // Only entries with ConnectPointSupplyID from 341 to 349 count, and
                            // the first such entry with a positive volume wins, so zero or
                            // negative volumes show as empty.
                            if (objs[i] is SystemVolume systemVolume && (systemVolume.ConnectPointSupplyID > 340 && systemVolume.ConnectPointSupplyID < 350))
                            {
                                if (systemVolume.Volume > 0)
                                {
                                    // Shows up to eight decimals with trailing zeros dropped, e.g.
                                    // 2.5 gives "2.5". The format follows the current culture, so
                                    // a comma separator is turned into a dot, e.g. "0,75" becomes
                                    // "0.75".
                                    return string.Format("{0:0.########}", systemVolume.Volume).Replace(",", ".");
                                }
                            }
                        }
                    }
                }
                return string.Empty;
            }
            // Rebuilds the whole attribute array from the parsed text, so the 331–339 entry is
            // looked up first to carry it over.
            set
            {
                object[] att = variant.Attributes["SystemVolume"].GetValue<object[]>();
                if (att != null)
                {
                    SystemVolume valueSV = null;
                    SystemVolume systemVol = null;
                    // Every entry is scanned; if several fall in the same range, the last one
                    // found is kept.
                    for (int i = 0; i < att.Length; i++)
                    {
                        if (att[i] is SystemVolume systemVolume)
                        {
                            if (systemVolume.ConnectPointSupplyID > 340 && systemVolume.ConnectPointSupplyID < 350)
                                systemVol = systemVolume;
                            if (systemVolume.ConnectPointSupplyID > 330 && systemVolume.ConnectPointSupplyID < 340)
                                valueSV = systemVolume;
                        }
                    }
                    // Blank or whitespace input removes the 341–349 entry.
                    if (string.IsNullOrEmpty(value.Trim()))
                    {
                        systemVol = null;
                    }
                    else
                    {
                        // Accepts a comma or a dot as decimal separator, e.g. "3,5" parses to 3.5.
                        // Text that does not parse leaves systemVol as found, so the array is
                        // written back with the same entries.
                        if (float.TryParse(value.Trim().Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float result))
                        {
                            // Zero or negative values remove the entry instead of storing it.
                            if (result > 0)
                            {
                                if (systemVol != null)
                                    systemVol.Volume = result;
                                else
                                {
                                    // A new entry takes the first cooling supply connection id as
                                    // its ConnectPointSupplyID, or 0 when there is none or the
                                    // product type is neither of the two handled.
                                    short connectPoint = 0;
                                    switch (mainVM.CurrentClass.QbaseClass)
                                    {
                                        case MCDatabaseController.Enums.ProductType.FAN_COIL_WATER_CHILLED:
                                            if (((FanCoilVariant)variant).CoolingSupplyConnectionIds.Count > 0)
                                            {
                                                connectPoint = ((FanCoilVariant)variant).CoolingSupplyConnectionIds[0];
                                            }
                                            break;
                                        case MCDatabaseController.Enums.ProductType.GENERAL_VENTILATION:
                                            if (((GeneralVentilationVariant)variant).CoolingSupplyConnectionIds.Count > 0)
                                            {
                                                connectPoint = ((GeneralVentilationVariant)variant).CoolingSupplyConnectionIds[0];
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                    SystemVolume newSystemVol = new SystemVolume()
                                    {
                                        ConnectPointSupplyID = connectPoint,
                                        Volume = result
                                    };
                                    systemVol = newSystemVol;
                                }
                            }
                            else
                            {
                                systemVol = null;
                            }
                        }
                    }
                    // The array length equals the number of surviving entries, 0 to 2, with the
                    // 341–349 entry first when both exist. For example, clearing the volume while
                    // a 331–339 entry exists leaves a one-element array holding only that entry.
                    short numOfValuesForAtt = 0;
                    if (systemVol != null) numOfValuesForAtt++;
                    if (valueSV != null) numOfValuesForAtt++;
                    object[] attrArr = new object[numOfValuesForAtt];
                    if (numOfValuesForAtt == 2)
                    {
                        attrArr[0] = systemVol;
                        attrArr[1] = valueSV;
                    }
                    else if (numOfValuesForAtt == 1)
                    {
                        if (valueSV != null)
                        {
                            attrArr[0] = valueSV;
                        }
                        if (systemVol != null)
                        {
                            attrArr[0] = systemVol;
                        }
                    }
                    variant.Attributes["SystemVolume"].SetValue(attrArr);
                }
                else
                {
                    // With no existing array, only a positive parsed value creates one; any other
                    // input leaves the attribute untouched.
                    short connectPoint = 0;
                    switch (mainVM.CurrentClass.QbaseClass)
                    {
                        case MCDatabaseController.Enums.ProductType.FAN_COIL_WATER_CHILLED:
                            if (((FanCoilVariant)variant).CoolingSupplyConnectionIds.Count > 0)
                            {
                                connectPoint = ((FanCoilVariant)variant).CoolingSupplyConnectionIds[0];

                            }
                            break;
                        case MCDatabaseController.Enums.ProductType.GENERAL_VENTILATION:
                            if (((GeneralVentilationVariant)variant).CoolingSupplyConnectionIds.Count > 0)
                            {
                                connectPoint = ((GeneralVentilationVariant)variant).CoolingSupplyConnectionIds[0];

                            }
                            break;
                        default:
                            break;
                    }
                    if (float.TryParse(value.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out float result))
                    {
                        if (result > 0)
                        {

                            SystemVolume systemVol = new SystemVolume()
                            {
                                ConnectPointSupplyID = connectPoint,
                                Volume = result
                            };
                            object[] attrArr = { systemVol };
                            variant.Attributes["SystemVolume"].SetValue(attrArr);
                        }
                    }
                }
                // Change checking is skipped while CheckChanges has it disabled, but the
                // notification is always raised.
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("SystemVolume");
            }
        }

        #endregion

        #region Public method
        /// <summary>
        /// Function is used to Validate System Volume Values.
        /// </summary>
        public string ValidateSystemVolume()
        {
            object[] attrList = variant.Attributes["SystemVolume"].GetValue<object[]>();

            // Each later check overwrites errors, so only the last matching message is returned,
            // e.g. a validator ZERO_NOT_ALLOWED replaces the number-format message.
            string errors = string.Empty;

            // Non-empty text that does not parse as a number sets the number-format message.
            if (SystemVolume != string.Empty && !double.TryParse(SystemVolume.Replace(",", "."), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out double parsedVolume))
            {
                errors = App.LocalStr("Tooltip_Input_Number");
            }

            // The raw attribute array, which may be null, goes to SystemVolumeValidator. Only
            // three of its error kinds map to messages; any others leave errors as it was.
            var validatorResults = SystemVolumeValidator.ValidateCnSystemVolume(attrList);

            validatorResults.SimpleErrorMessageList.ForEach(result =>
            {
                switch (result)
                {
                    case ErrorMessage.NEGATIVE_NOT_ALLOWED:
                        errors = App.LocalStr("Tooltip_Value_Negative");
                        break;
                    case ErrorMessage.INCORRECT_INPUT_TYPE:
                        errors = App.LocalStr("Tooltip_Input_Number");
                        break;
                    case ErrorMessage.ZERO_NOT_ALLOWED:
                        errors = App.LocalStr("Tooltip_Value_Zero");
                        break;
                }
            });

            // Stored for ValidateByClass, which runs after this in OnValidate.
            systemVolumeValidationErrors = errors;

            return errors;
        }
        #endregion
        #region Private method
        /// <summary>
        /// Before ValidateSystemVolume has stored a message, no error is reported.
        /// </summary>
        public void ValidateByClass()
        {
            bool isError = !string.IsNullOrEmpty(systemVolumeValidationErrors);
            // The cast to ICnSystemVolumeDevice throws InvalidCastException for other view model
            // types. The device then gets its flag set and recomputes its summary errors.
            ICnSystemVolumeDevice device = (ICnSystemVolumeDevice)mainVM.CurrentProductVM.CurrentVariantVM;
            device.IsCnSystemVolumeValidationErrors = isError;

            device.CheckSummaryValidationErrors();
        }
        #endregion

        /// <summary>
        /// The SystemVolume check runs only for that property name, but the device error flag is
        /// updated for every property, using the last stored message.
        /// </summary>
        protected override string OnValidate(string propertyName)
        {
            string error = string.Empty;


            if (propertyName.Equals("SystemVolume"))
            {
                error = ValidateSystemVolume();
                // If the notification below leads back into OnValidate, this flag stops the nested
                // call from notifying again, so the chain ends after one level.
                if (!isValidationRunning)
                {
                    isValidationRunning = true;
                    // For checking overall validation error when user modify the value
                    NotifyPropertyChanged("SystemVolume");
                    isValidationRunning = false;
                }
            }
            //Validate for IsCnSystemVolumeValidationErrors
            ValidateByClass();

            return error;
        }
    }
}
