// Part of the stand-in for the outside MCDatabaseValidator library, which can't be had.
namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// The codes of MCDatabaseValidator.ValidatorEnums under the short qualifier ValidatorEnums,
    /// for callers that write ValidatorEnums.ErrorMessage.X or ValidatorEnums.ValidationTarget.X
    /// having imported only MCDatabaseValidator and MCDatabaseValidator.Validators. Each member is
    /// the very code of the enum, so it compares and switches with the enum's values.
    /// </summary>
    public static class ValidatorEnums
    {
        /// <summary>
        /// Codes of MCDatabaseValidator.ValidatorEnums.ErrorMessage.
        /// </summary>
        public static class ErrorMessage
        {
            /// <summary>The value is zero.</summary>
            public const global::MCDatabaseValidator.ValidatorEnums.ErrorMessage ZERO_VALUE = global::MCDatabaseValidator.ValidatorEnums.ErrorMessage.ZERO_VALUE;

            /// <summary>The value is negative.</summary>
            public const global::MCDatabaseValidator.ValidatorEnums.ErrorMessage NEGATIVE_VALUE = global::MCDatabaseValidator.ValidatorEnums.ErrorMessage.NEGATIVE_VALUE;
        }

        /// <summary>
        /// Targets of MCDatabaseValidator.ValidatorEnums.ValidationTarget.
        /// </summary>
        public static class ValidationTarget
        {
            /// <summary>Flow of a water side flow and pressure-drop point.</summary>
            public const global::MCDatabaseValidator.ValidatorEnums.ValidationTarget HN_DP_QV = global::MCDatabaseValidator.ValidatorEnums.ValidationTarget.HN_DP_QV;

            /// <summary>Pressure drop of a water side flow and pressure-drop point.</summary>
            public const global::MCDatabaseValidator.ValidatorEnums.ValidationTarget HN_DP_DP = global::MCDatabaseValidator.ValidatorEnums.ValidationTarget.HN_DP_DP;
        }
    }
}
