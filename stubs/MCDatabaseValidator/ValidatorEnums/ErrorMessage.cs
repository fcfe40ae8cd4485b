// Stand-in for the error codes of the outside MCDatabaseValidator library, which can't be had.
namespace MCDatabaseValidator.ValidatorEnums
{
    /// <summary>
    /// Result codes of the validation rules. Callers name the same result in several spellings;
    /// those spellings are equal values of one code.
    /// </summary>
    public enum ErrorMessage
    {
        /// <summary>No rule is broken.</summary>
        NoError = 0,

        /// <summary>The value is negative.</summary>
        ValueNegative = 1,

        /// <summary>Same as ValueNegative.</summary>
        Negative = ValueNegative,

        /// <summary>Same as ValueNegative.</summary>
        NegativeValue = ValueNegative,

        /// <summary>Same as ValueNegative.</summary>
        NEGATIVE_VALUE = ValueNegative,

        /// <summary>Same as ValueNegative.</summary>
        NEGATIVE_NOT_ALLOWED = ValueNegative,

        /// <summary>Same as ValueNegative.</summary>
        VALUE_NEGATIVE = ValueNegative,

        /// <summary>Same as ValueNegative.</summary>
        ValueCantBeNegative = ValueNegative,

        /// <summary>Same as ValueNegative.</summary>
        PARAMETER_NEGATiVE = ValueNegative,

        /// <summary>The value is zero.</summary>
        ValueZero = 2,

        /// <summary>Same as ValueZero.</summary>
        Zero = ValueZero,

        /// <summary>Same as ValueZero.</summary>
        ZERO_VALUE = ValueZero,

        /// <summary>Same as ValueZero.</summary>
        ZERO_NOT_ALLOWED = ValueZero,

        /// <summary>Same as ValueZero.</summary>
        VALUE_SHOULD_NOT_BE_ZERO = ValueZero,

        /// <summary>Same as ValueZero.</summary>
        ValueCantBeZero = ValueZero,

        /// <summary>Same as ValueZero.</summary>
        ValueCouldNotBeZero = ValueZero,

        /// <summary>Same as ValueZero.</summary>
        PARAMETER_ZERO = ValueZero,

        /// <summary>The smallest and the largest value are equal.</summary>
        ValuesEqual = 3,

        /// <summary>Same as ValuesEqual.</summary>
        ValuesAreEquals = ValuesEqual,

        /// <summary>Same as ValuesEqual.</summary>
        PARAMETERS_EQUAL = ValuesEqual,

        /// <summary>The smallest value is larger than the largest (or the value that has to be smaller is not).</summary>
        MinLargerThanMax = 4,

        /// <summary>Same as MinLargerThanMax.</summary>
        ValueOfMinHasToBeSmaller = MinLargerThanMax,

        /// <summary>Same as MinLargerThanMax.</summary>
        PARAMETER_MINIMUM_LARGER = MinLargerThanMax,

        /// <summary>The value is not a number of the expected kind.</summary>
        NotANumber = 5,

        /// <summary>Same as NotANumber.</summary>
        NotNumber = NotANumber,

        /// <summary>Same as NotANumber.</summary>
        NumberForValueExpected = NotANumber,

        /// <summary>Same as NotANumber.</summary>
        INCORRECT_INPUT_TYPE = NotANumber,

        /// <summary>An attenuation value lies outside -99 to 99 dB.</summary>
        ValueForSoundLevelOutOfRange99 = 6,

        /// <summary>Same as ValueForSoundLevelOutOfRange99.</summary>
        QVDP_LW_99_VALUE_FOR_SOUND_LEVEL_OUT_OF_RANGE = ValueForSoundLevelOutOfRange99,

        /// <summary>A sound power level lies outside 0 to 200 dB.</summary>
        ValueForSoundLevelOutOfRange200 = 7,

        /// <summary>A sound level does not rise although the flow (or pressure) rises.</summary>
        LwValuesMustIncrease11 = 8,

        /// <summary>The smallest fan speed of the pressure data has no sound data.</summary>
        MinFanSpeedValueMissing39 = 9,

        /// <summary>The largest fan speed of the pressure data has no sound data.</summary>
        MaxFanSpeedValueMissing40 = 10,

        /// <summary>The smallest adjustment of the pressure curves has no sound data.</summary>
        MinAdjustmentValueMissing15 = 11,

        /// <summary>The largest adjustment of the pressure curves has no sound data.</summary>
        MaxAdjustmentValueMissing16 = 12,

        /// <summary>An adjustment (fan speed) is missing from the table it has to be in.</summary>
        ADJUSTMENT_VALUE_MISSING = 13,

        /// <summary>Fewer than two rows hold both flow and pressure.</summary>
        NEED_ATLEAST_2_VALUE_PAIRS = 14,

        /// <summary>Two rows of the same adjustment hold the same flow.</summary>
        TWO_EQUAL_FLOW_VALUES_NOT_ALLOWED = 15,

        /// <summary>A flow has fewer than two pressure values.</summary>
        TWO_PRESSURE_LOSS_VALUES_REQUIRED = 16,

        /// <summary>A flow has two equal pressure values.</summary>
        PRESSURE_LOSS_VALUES_CANNOT_BE_EQUAL = 17,

        /// <summary>The lowest flow of the rows is not the device's smallest flow.</summary>
        QV_MIN_VALUE_SHOULD_BE_LOWEST_FLOW = 18,

        /// <summary>The highest flow of the rows is not the device's largest flow.</summary>
        QV_MAX_VALUE_SHOULD_BE_HIGHEST_FLOW = 19,

        /// <summary>Two points of the same fan speed hold the same flow.</summary>
        QVDiegErrorFlowEqualFlow = 20,

        /// <summary>A fan speed of a sizing function 10 fan has fewer than three points.</summary>
        QVDiagErrorMissingIsClass10Value = 21,

        /// <summary>A fan speed has fewer than two points.</summary>
        QVDiagErrorMissingOneMinimumValue = 22,

        /// <summary>The points hold fewer than two fan speeds.</summary>
        QvDpPointsModelOneFanSpeedError = 23,

        /// <summary>The static pressure is not larger than the dynamic pressure of the flow.</summary>
        StaticPressureNotBiggerThanDynamicPressure = 24,

        /// <summary>Two rows hold the same adjustment (fan speed).</summary>
        EqualFanSpeedNotAllowed = 25,

        /// <summary>A row holds some of its values but not all.</summary>
        GeneralVentilation_IncompleteValues = 26,

        /// <summary>An adjustment has a single row where at least two are needed.</summary>
        GeneralVentilation_TwoEqualAdjustmentValueNeeded = 27,

        /// <summary>An adjustment has more than one row where one is allowed.</summary>
        GeneralVentilation_TooManyAdjustmentRows = 28,

        /// <summary>An adjustment is smaller than the one in the row before.</summary>
        GeneralVentilation_AdjustmentInRowsIsNotInIncreasingOrder = 29,

        /// <summary>The rows of an adjustment are not next to each other.</summary>
        GeneralVentilation_AdjustmentInRowsIsNotGroupedLogically = 30,

        /// <summary>The adjustment groups are not in ascending order.</summary>
        GeneralVentilation_KvalueIsNotAscending = 31,

        /// <summary>The throw length does not rise although the flow rises.</summary>
        GeneralVentilation_L02IsNotIncreasingWithQv = 32,

        /// <summary>The flow does not rise from row to row (or with the adjustment).</summary>
        GeneralVentilation_QvIsNotIncreasingWithKvalue = 33,

        /// <summary>Fewer than two adjustments hold complete rows.</summary>
        GeneralVentilation_TooFewValuesInRows = 34,

        /// <summary>Fewer than two adjustments hold complete rows (exponent form).</summary>
        GeneralVentilation_TooFewValuesInWithExponentRows = 35,

        /// <summary>No row holds a complete throw length.</summary>
        GeneralVentilation_TooFewThrowLengthValuesInRows = 36,

        /// <summary>Fewer than two rows hold a complete throw length (exponent form).</summary>
        GeneralVentilation_TooFewThrowLengthValuesInWithExponentRows = 37
    }
}
