/*
 * Holds bindable flags for a sizing mode conversion. Three flags describe the data present:
 * pressure, sound and flow damper. Three more say which data to copy. Two pairs choose between
 * velocity and flow, and between a normal and a constant-Qv damper. Every value is read and stored
 * through PropertyValue and SetPropertyValue.
 */
using GarnoNex.Utils;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class SizingModeConversionVM : BaseVM
    {

        /// <summary>
        /// The three data flags come from the arguments, and velocity and a normal damper are
        /// preselected. The copy flags, IsUsingFlow and IsConstantQvDamper are not assigned here.
        /// </summary>
        public SizingModeConversionVM(bool isPressureData, bool isSoundData, bool isFlowDamper)
        {
            IsPressureData = isPressureData;
            IsSoundData = isSoundData;
            IsFlowDamper = isFlowDamper;
            IsUsingVelocity = true;
            IsNormalDamper = true;
        }

        #region Properties

        public bool IsCopyPressureData
        {
            get { return PropertyValue(() => IsCopyPressureData); }
            set { SetPropertyValue(() => IsCopyPressureData, value); }
        }

        public bool IsCopySoundData
        {
            get { return PropertyValue(() => IsCopySoundData); }
            set { SetPropertyValue(() => IsCopySoundData, value); }
        }

        public bool IsCopySafetyDistanceData
        {
            get { return PropertyValue(() => IsCopySafetyDistanceData); }
            set { SetPropertyValue(() => IsCopySafetyDistanceData, value); }
        }

        public bool IsPressureData
        {
            get { return PropertyValue(() => IsPressureData); }
            set { SetPropertyValue(() => IsPressureData, value); }
        }

        public bool IsSoundData
        {
            get { return PropertyValue(() => IsSoundData); }
            set { SetPropertyValue(() => IsSoundData, value); }
        }

        public bool IsFlowDamper
        {
            get { return PropertyValue(() => IsFlowDamper); }
            set { SetPropertyValue(() => IsFlowDamper, value); }
        }

        /// <summary>
        /// IsUsingVelocity and IsUsingFlow are separate properties; in this class, setting one does
        /// not change the other, and the same holds for the two damper flags.
        /// </summary>
        public bool IsUsingVelocity
        {
            get { return PropertyValue(() => IsUsingVelocity); }
            set { SetPropertyValue(() => IsUsingVelocity, value); }
        }

        public bool IsUsingFlow
        {
            get { return PropertyValue(() => IsUsingFlow); }
            set { SetPropertyValue(() => IsUsingFlow, value); }
        }

        public bool IsNormalDamper
        {
            get { return PropertyValue(() => IsNormalDamper); }
            set { SetPropertyValue(() => IsNormalDamper, value); }
        }

        public bool IsConstantQvDamper
        {
            get { return PropertyValue(() => IsConstantQvDamper); }
            set { SetPropertyValue(() => IsConstantQvDamper, value); }
        }

        #endregion

    }
}
