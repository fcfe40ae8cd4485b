// Stand-in for the system volume rules of the outside MCDatabaseValidator library, which can't be had.
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for the water volumes of a device, held as SystemVolume entries keyed by supply
    /// connection point: cooling points are 341 to 349, heating points 331 to 339. An entry that
    /// is not a SystemVolume is an input of the wrong type.
    /// </summary>
    public static class SystemVolumeValidator
    {
        /// <summary>
        /// Checks the volumes of the cooling connection points.
        /// </summary>
        public static ValidationItem ValidateCnSystemVolume(object[] systemVolumes)
        {
            return Validate(systemVolumes, 341, 349);
        }

        /// <summary>
        /// Checks the volumes of the heating connection points.
        /// </summary>
        public static ValidationItem ValidateHnSystemVolume(object[] systemVolumes)
        {
            return Validate(systemVolumes, 331, 339);
        }

        /// <summary>
        /// NotANumber for a foreign entry or a volume that isn't a number, ValueNegative for a
        /// negative volume, ValueZero for a zero volume.
        /// </summary>
        private static ValidationItem Validate(object[] systemVolumes, short firstPoint, short lastPoint)
        {
            var item = new ValidationItem();
            if (systemVolumes == null)
            {
                return item;
            }
            foreach (object entry in systemVolumes)
            {
                if (!(entry is SystemVolume systemVolume))
                {
                    item.Add(ErrorMessage.NotANumber);
                    continue;
                }
                if (systemVolume.ConnectPointSupplyID < firstPoint || systemVolume.ConnectPointSupplyID > lastPoint)
                {
                    continue;
                }
                if (float.IsNaN(systemVolume.Volume) || float.IsInfinity(systemVolume.Volume))
                {
                    item.Add(ErrorMessage.NotANumber);
                }
                else if (systemVolume.Volume < 0)
                {
                    item.Add(ErrorMessage.ValueNegative);
                }
                else if (systemVolume.Volume == 0)
                {
                    item.Add(ErrorMessage.ValueZero);
                }
            }
            return item;
        }
    }
}
