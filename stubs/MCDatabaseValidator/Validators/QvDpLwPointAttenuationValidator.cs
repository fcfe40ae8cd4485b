// Stand-in for the sound attenuation rules of the outside MCDatabaseValidator library, which can't be had.
using System.Collections.Generic;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for sound attenuation rows (attenuation per octave band in the band levels).
    /// </summary>
    public static class QvDpLwPointAttenuationValidator
    {
        /// <summary>
        /// ValueForSoundLevelOutOfRange99, keyed by row index, for every row with an entered band
        /// value outside -99 to 99 dB.
        /// </summary>
        public static ValidationItem ValidateForSoundLevelOutOfRange(List<QvDpLwPointsGeneral> rows)
        {
            return QvDpLwPointsValidator.ValidateBandRange(rows, -99, 99, ErrorMessage.ValueForSoundLevelOutOfRange99);
        }
    }
}
