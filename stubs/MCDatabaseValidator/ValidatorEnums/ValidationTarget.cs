// Stand-in for the validation targets of the outside MCDatabaseValidator library, which can't be had.
namespace MCDatabaseValidator.ValidatorEnums
{
    /// <summary>
    /// Which value or table a validation is run for.
    /// </summary>
    public enum ValidationTarget
    {
        /// <summary>Flow of a single flow and pressure-drop point.</summary>
        qv,

        /// <summary>Pressure drop of a single flow and pressure-drop point.</summary>
        dp,

        /// <summary>Flow of a water side flow and pressure-drop point.</summary>
        HN_DP_QV,

        /// <summary>Pressure drop of a water side flow and pressure-drop point.</summary>
        HN_DP_DP,

        /// <summary>Sound rows of an air device, ordered by flow.</summary>
        QvDpLwPointsVentilation,

        /// <summary>Sound rows of an air device, ordered by pressure.</summary>
        QvDpLwPointsVentilationPressure
    }
}
