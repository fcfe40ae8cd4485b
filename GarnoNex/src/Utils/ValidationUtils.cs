/*
 * Maps the error codes that validation rules leave on a ValidationItem to localized tooltip texts.
 * GetValidationError gathers every code the item holds and drops NoError and repeats. It then
 * sends each code through GetErrorText, which picks the string-dictionary key from the table and
 * asks App.LocalStr for the text. Callers such as the curve rows of ADpCurvesVM pass a rule's
 * result straight in and get an empty string when nothing is wrong.
 */
using System.Collections.Generic;
using System.Linq;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace GarnoNex.Utils
{
    /// <summary>
    /// Turns the results of the validation rules into the interface texts shown to the user.
    /// </summary>
    public static class ValidationUtils
    {
        /// <summary>
        /// The interface text of each error, by the string dictionary's key.
        /// </summary>
        private static readonly Dictionary<ErrorMessage, string> errorTextKeys = new Dictionary<ErrorMessage, string>
        {
            { ErrorMessage.ValueNegative, "Tooltip_Value_Negative" },
            { ErrorMessage.ValueZero, "Tooltip_Value_Zero" },
            { ErrorMessage.ValuesEqual, "Tooltip_Values_Equal" },
            { ErrorMessage.MinLargerThanMax, "Tooltip_Min_Larger_Than_Max" },
            { ErrorMessage.NotANumber, "Tooltip_Input_Number" },
            { ErrorMessage.ValueForSoundLevelOutOfRange99, "Tooltip_ValueForSoundLevelOutOfRange99" },
            { ErrorMessage.ValueForSoundLevelOutOfRange200, "Tooltip_ValueForSoundLevelOutOfRange200" },
            { ErrorMessage.LwValuesMustIncrease11, "Tooltip_LwValuesMustIncrease" },
            { ErrorMessage.MinFanSpeedValueMissing39, "Tooltip_MinFanSpeedValueMissing" },
            { ErrorMessage.MaxFanSpeedValueMissing40, "Tooltip_MaxFanSpeedValueMissing" },
            { ErrorMessage.MinAdjustmentValueMissing15, "Tooltip_MinAdjustmentValueMissing" },
            { ErrorMessage.MaxAdjustmentValueMissing16, "Tooltip_MaxAdjustmentValueMissing" },
            { ErrorMessage.ADJUSTMENT_VALUE_MISSING, "Tooltip_AdjustmentValueMissing" },
            { ErrorMessage.NEED_ATLEAST_2_VALUE_PAIRS, "Tooltip_AtLeastTwoValuePairsNeeded" },
            { ErrorMessage.TWO_EQUAL_FLOW_VALUES_NOT_ALLOWED, "Tooltip_TwoEqualFlowValuesAreNotAllowed" },
            { ErrorMessage.TWO_PRESSURE_LOSS_VALUES_REQUIRED, "Tooltip_TwoPressureLossPointsRequired" },
            { ErrorMessage.PRESSURE_LOSS_VALUES_CANNOT_BE_EQUAL, "Tooltip_PressureLossValuesCannotBeEqual" },
            { ErrorMessage.QV_MIN_VALUE_SHOULD_BE_LOWEST_FLOW, "Tooltip_LowestFlowMustEqualQvMin" },
            { ErrorMessage.QV_MAX_VALUE_SHOULD_BE_HIGHEST_FLOW, "Tooltip_HighestFlowMustEqualQvMax" },
            { ErrorMessage.QVDiegErrorFlowEqualFlow, "Tooltip_TwoEqualFlowValuesAreNotAllowed" },
            { ErrorMessage.QVDiagErrorMissingIsClass10Value, "Tooltip_AtLeastThreeValuePairsNeeded" },
            { ErrorMessage.QVDiagErrorMissingOneMinimumValue, "Tooltip_AtLeastTwoValuePairsNeeded" },
            { ErrorMessage.QvDpPointsModelOneFanSpeedError, "Tooltip_AtLeastTwoFanSpeedValuesNeeded" },
            { ErrorMessage.StaticPressureNotBiggerThanDynamicPressure, "Tooltip_ValidationErrors" },
            { ErrorMessage.EqualFanSpeedNotAllowed, "Tooltip_TwoEqualAdjustmentValuesAreNotAllowed" },
            { ErrorMessage.GeneralVentilation_IncompleteValues, "Tooltip_IncompleteRowValues" },
            { ErrorMessage.GeneralVentilation_TwoEqualAdjustmentValueNeeded, "Tooltip_AtLeastTwoEqualAdjustmentValuesAreRequired" },
            { ErrorMessage.GeneralVentilation_TooManyAdjustmentRows, "Tooltip_TwoEqualAdjustmentValuesAreNotAllowed" },
            { ErrorMessage.GeneralVentilation_AdjustmentInRowsIsNotInIncreasingOrder, "Tooltip_AdjustmentsAreNotConsistentlyIncreasing" },
            { ErrorMessage.GeneralVentilation_AdjustmentInRowsIsNotGroupedLogically, "Tooltip_AdjustmentsAreNotProperlyGrouped" },
            { ErrorMessage.GeneralVentilation_KvalueIsNotAscending, "Tooltip_KValueIsNotIncreasingAcrossAdjustmentGroups" },
            { ErrorMessage.GeneralVentilation_L02IsNotIncreasingWithQv, "Tooltip_L02IsNotIncreasingWithQv" },
            { ErrorMessage.GeneralVentilation_QvIsNotIncreasingWithKvalue, "Tooltip_QvIsNotIncreasingWithKvalue" },
            { ErrorMessage.GeneralVentilation_TooFewValuesInRows, "Tooltip_AtLeastTwoNonEqualAdjustmentValuesNeeded" },
            { ErrorMessage.GeneralVentilation_TooFewValuesInWithExponentRows, "Tooltip_AtLeastTwoNonEqualAdjustmentValuesNeeded" },
            { ErrorMessage.GeneralVentilation_TooFewThrowLengthValuesInRows, "Tooltip_AtLeastOneThrowLengthNeeded" },
            { ErrorMessage.GeneralVentilation_TooFewThrowLengthValuesInWithExponentRows, "Tooltip_AtLeastTwoThrowLengthNeeded" }
        };

        /// <summary>
        /// The texts of the errors the validation found, one per line and each once (errors of the
        /// value first, then those of its rows); empty when it found none.
        /// </summary>
        public static string GetValidationError(this ValidationItem validationItem)
        {
            // Built up by reference below, and stays empty unless an error text is joined in.
            string result = string.Empty;
            // A null item counts as valid, so callers can pass a rule's result without checking it
            // first. When HasErrors is false, the codes in the lists are not looked at.
            if (validationItem == null || !validationItem.HasErrors)
            {
                return result;
            }

            // The codes come from the simple list first, then the row dictionary's values, then
            // the float-value dictionary's values. The dictionary keys, which say which row or
            // value failed, are dropped. Distinct compares codes, not texts, so two codes that
            // share a key give the same line twice. For example, TWO_EQUAL_FLOW_VALUES_NOT_ALLOWED
            // and QVDiegErrorFlowEqualFlow both map to Tooltip_TwoEqualFlowValuesAreNotAllowed.
            IEnumerable<ErrorMessage> errors = validationItem.SimpleErrorMessageList
                .Concat(validationItem.RowErrorMessageDictionary.Values)
                .Concat(validationItem.FloatValueErrorMessageDictionary.Values)
                .Where(error => error != ErrorMessage.NoError)
                .Distinct();
            // The query is lazy and runs only here, so each distinct code is looked up as the loop
            // reaches it.
            foreach (ErrorMessage error in errors)
            {
                // Each text is joined onto result in turn, giving one line per code.
                MCCommonUtils.JoinStringsWithCR(ref result, GetErrorText(error));
            }
            return result;
        }

        /// <summary>
        /// The interface text of one error.
        /// </summary>
        private static string GetErrorText(ErrorMessage error)
        {
            // Filled by TryGetValue and ignored when the lookup fails.
            string key;
            // Any code missing from the table falls back to the general Tooltip_ValidationErrors
            // text instead of throwing. This is the same text
            // StaticPressureNotBiggerThanDynamicPressure maps to.
            return App.LocalStr(errorTextKeys.TryGetValue(error, out key) ? key : "Tooltip_ValidationErrors");
        }
    }
}
