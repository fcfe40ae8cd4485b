// Stand-in for the fan and air device pressure point rules of the outside MCDatabaseValidator library, which can't be had.
using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.ValidatorEnums;

namespace MCDatabaseValidator.Validators
{
    /// <summary>
    /// Rules for flow and pressure points: fan curve points per fan speed and the static pressure
    /// of air device points. -999 marks a value not entered; row errors are keyed by row index.
    /// </summary>
    public static class QvDpPointsValidator
    {
        /// <summary>
        /// Density of air (kg/m³) for the dynamic pressure ρ·v²/2.
        /// </summary>
        private const double AirDensity = 1.2;

        /// <summary>
        /// QVDiegErrorFlowEqualFlow for every point of the given fan speed whose flow equals that
        /// of another point of that fan speed.
        /// </summary>
        public static ValidationItem ValidateFanForEqualFlow(List<QvDpPointsGeneral> points, float fanSpeed)
        {
            var item = new ValidationItem();
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].FanSpeed != fanSpeed || !ValueCheck.IsSet(points[i].Qv))
                {
                    continue;
                }
                for (int j = 0; j < points.Count; j++)
                {
                    if (j != i && points[j].FanSpeed == fanSpeed && points[j].Qv == points[i].Qv)
                    {
                        item.AddRow(i, ErrorMessage.QVDiegErrorFlowEqualFlow);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Every fan speed needs three points with flow and pressure for sizing function 10,
        /// otherwise two; each point of a fan speed with too few gets
        /// QVDiagErrorMissingIsClass10Value or QVDiagErrorMissingOneMinimumValue.
        /// </summary>
        public static ValidationItem ValidateFanForMinimumValuePairs(List<QvDpPointsGeneral> points, int fnc)
        {
            var item = new ValidationItem();
            int needed = fnc == 10 ? 3 : 2;
            ErrorMessage error = fnc == 10 ? ErrorMessage.QVDiagErrorMissingIsClass10Value : ErrorMessage.QVDiagErrorMissingOneMinimumValue;
            for (int i = 0; i < points.Count; i++)
            {
                if (IsEmpty(points[i]))
                {
                    continue;
                }
                float fanSpeed = points[i].FanSpeed;
                if (points.Count(point => point.FanSpeed == fanSpeed && IsComplete(point)) < needed)
                {
                    item.AddRow(i, error);
                }
            }
            return item;
        }

        /// <summary>
        /// Fewer than two fan speeds among the points with flow and pressure puts
        /// QvDpPointsModelOneFanSpeedError on every point that holds any value.
        /// </summary>
        public static ValidationItem ValidateForAtLeastTwoFanSpeeds(List<QvDpPointsGeneral> points)
        {
            var item = new ValidationItem();
            if (points.Where(IsComplete).Select(point => point.FanSpeed).Distinct().Count() < 2)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    if (!IsEmpty(points[i]))
                    {
                        item.AddRow(i, ErrorMessage.QvDpPointsModelOneFanSpeedError);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// For a point given as air velocity (m/s) and static pressure (Pa):
        /// StaticPressureNotBiggerThanDynamicPressure when the static pressure is not larger than
        /// the dynamic pressure ρ·v²/2 of the velocity.
        /// </summary>
        public static ValidationItem ValidateStaticPressureVelocity(QvDpPoints point)
        {
            var item = new ValidationItem();
            if (ValueCheck.IsSet(point.Qv) && ValueCheck.IsSet(point.Dp) && point.Dp <= DynamicPressure(point.Qv))
            {
                item.Add(ErrorMessage.StaticPressureNotBiggerThanDynamicPressure);
            }
            return item;
        }

        /// <summary>
        /// For a point given as air flow (l/s) and static pressure (Pa) of a device with the given
        /// connection (diameter d1 mm, or width d1 and height d2 mm):
        /// StaticPressureNotBiggerThanDynamicPressure when the static pressure is not larger than
        /// the dynamic pressure of the flow's velocity in the connection. Without a connection
        /// size nothing is checked.
        /// </summary>
        public static ValidationItem ValidateStaticPressureFlow(QvDpPoints point, AirDeviceDimData dimData)
        {
            var item = new ValidationItem();
            if (dimData == null || dimData.d1 <= 0 || !ValueCheck.IsSet(point.Qv) || !ValueCheck.IsSet(point.Dp))
            {
                return item;
            }
            double area = dimData.d2 > 0
                ? dimData.d1 / 1000.0 * (dimData.d2 / 1000.0)
                : Math.PI * Math.Pow(dimData.d1 / 2000.0, 2);
            double velocity = point.Qv / 1000.0 / area;
            if (point.Dp <= DynamicPressure(velocity))
            {
                item.Add(ErrorMessage.StaticPressureNotBiggerThanDynamicPressure);
            }
            return item;
        }

        /// <summary>
        /// Dynamic pressure (Pa) of air at the velocity (m/s).
        /// </summary>
        private static double DynamicPressure(double velocity)
        {
            return AirDensity * velocity * velocity / 2;
        }

        /// <summary>
        /// True when the point holds flow and pressure.
        /// </summary>
        private static bool IsComplete(QvDpPointsGeneral point)
        {
            return ValueCheck.IsSet(point.Qv) && ValueCheck.IsSet(point.Dp);
        }

        /// <summary>
        /// True when the point holds none of its four values.
        /// </summary>
        private static bool IsEmpty(QvDpPointsGeneral point)
        {
            return !ValueCheck.IsSet(point.Qv) && !ValueCheck.IsSet(point.Dp) && !ValueCheck.IsSet(point.FanSpeed) && !ValueCheck.IsSet(point.Voltage);
        }
    }
}
