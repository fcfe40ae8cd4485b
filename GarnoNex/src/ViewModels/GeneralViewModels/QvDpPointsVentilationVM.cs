/*
 * Wraps one airflow/pressure-drop row of a ventilation variant for a data grid and validates it.
 * The AirFlow and PressureDrop setters write into the shared QvDpPointsExtension, run the
 * ventilation change check, and ask the variant to refresh non-adjusted sound data when a modified
 * value differs from the last one used. Every PropertyChanged event except IndependentRowError
 * queues ValidationHandler on the main view's dispatcher at idle priority. The handler clears the
 * equal-flow errors of all rows, recomputes the zero/negative and static-pressure errors of this
 * row, and combines each row's messages into IndependentRowError. It then sets the variant's
 * IsQvdpValidationErrors flag if any row has a message and refreshes the summary and button state.
 */
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Models;
using MCDatabaseValidator.Validators;
using System;
using System.ComponentModel;
using System.Windows.Controls;
using QvDpPoints = MCDatabaseController.Models.OverridedMagiQpd.QvDpPoints;
using MCDatabaseValidator.ValidatorEnums;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Utils;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class QvDpPointsVentilationVM : BaseVM, Interfaces.IDataGridValidator
    {
        private QvDpPointsExtension qvdpPointsExtension;
        private CheckVentilationChanges checkVentilationChanges;
        private GeneralVentilationVariantVM generalVentilationVariantVM;

        /// <summary>
        /// These hold the last AirFlow and PressureDrop values that triggered a sound data update,
        /// so setting the same value again does not recalculate.
        /// </summary>
        private string pressureDropCalculated;
        private string airFlowCalculated;

        public QvDpPointsVentilationVM(QvDpPointsExtension qvdpPointsExtension, GeneralVentilationVariantVM generalVentilationVariantVM, CheckVentilationChanges checkVentilationChanges)
        {
            this.qvdpPointsExtension = qvdpPointsExtension;
            this.checkVentilationChanges = checkVentilationChanges;
            this.generalVentilationVariantVM = generalVentilationVariantVM;

            pressureDropCalculated = string.Empty;
            airFlowCalculated = string.Empty;

            PropertyChanged += ValidationEventHandler;
        }

        public QvDpPointsExtension QvDpPointsExtension
        {
            get
            {
                return qvdpPointsExtension;
            }

            set
            {
                qvdpPointsExtension = value;
            }
        }

        public GeneralVentilationVariantVM GeneralVentilationVariantVM
        {
            get
            {
                return generalVentilationVariantVM;
            }

            set
            {
                generalVentilationVariantVM = value;
            }
        }

        /// <summary>
        /// These three error strings are plain properties that raise no notification; they reach
        /// the grid only when ValidationHandler joins them into IndependentRowError.
        /// </summary>
        public string EqualFlowError { get; set; }

        public string ZeroValueError { get; set; }

        public string StaticPressureError { get; set; }

        public string IndependentRowError
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public string AirFlow
        {
            get
            {
                return qvdpPointsExtension.AirFlow;
            }

            set
            {
                // The value is written first so the change check and the comparison below see the
                // new row data.
                qvdpPointsExtension.AirFlow = value;

                if (!checkVentilationChanges.IsDisableChangeChecking)
                {
                    checkVentilationChanges.CheckQvDpPointsChanges();
                }

                // The sound data refresh and the notification happen only when the change check
                // reports the points as modified and the value differs from the one last used. The
                // notification then also queues validation through ValidationEventHandler.
                if (checkVentilationChanges.IsQvDpPointsModified && !AirFlow.Equals(airFlowCalculated))
                {
                    GeneralVentilationVariantVM.UpdateSoundDataNonAdj();
                    NotifyPropertyChanged();
                    airFlowCalculated = AirFlow;
                }
            }
        }

        public string PressureDrop
        {
            get
            {
                // The value is normalized to dots so the comparison with pressureDropCalculated
                // and the empty-string check in ValidateZero work on one form.
                return qvdpPointsExtension.PressureDrop.Replace(",", ".");
            }

            set
            {
                qvdpPointsExtension.PressureDrop = value;

                if (!checkVentilationChanges.IsDisableChangeChecking)
                {
                    checkVentilationChanges.CheckQvDpPointsChanges();
                }

                if (checkVentilationChanges.IsQvDpPointsModified && !PressureDrop.Equals(pressureDropCalculated))
                {
                    GeneralVentilationVariantVM.UpdateSoundDataNonAdj();
                    NotifyPropertyChanged();
                    pressureDropCalculated = PressureDrop;
                }
            }
        }

        /// <summary>
        /// Each field is checked only when the other field of the row is not empty. For example,
        /// validating "AirFlow" while PressureDrop is "" returns an empty string. Zero and negative
        /// messages are appended without a separator, and QvDpPointsExtension must be a CQvDpPoints
        /// for the casts.
        /// </summary>
        public string ValidateZero(string propertyName, QvDpPointsVentilationVM qvdpPointsVentilationVM)
        {
            string errorMessage = string.Empty;
            if (propertyName.Equals(nameof(PressureDrop)) && !qvdpPointsVentilationVM.AirFlow.Equals(string.Empty))
            {
                ValidationItem validation = GeneralValidations.ValidateForZero(((CQvDpPoints)qvdpPointsVentilationVM.QvDpPointsExtension).Dp, string.Empty);
                if (validation.SimpleErrorMessage == ErrorMessage.Zero)
                {
                    errorMessage += App.LocalStr("Tooltip_ValueForPressureCantBeZero");
                }
                validation = GeneralValidations.ValidateForNegativeValue(((CQvDpPoints)qvdpPointsVentilationVM.QvDpPointsExtension).Dp, string.Empty);
                if (validation.SimpleErrorMessage == ErrorMessage.Negative)
                {
                    errorMessage += App.LocalStr("Tooltip_Value_Negative");
                }
            }
            if (propertyName.Equals(nameof(AirFlow)) && !qvdpPointsVentilationVM.PressureDrop.Equals(string.Empty))
            {
                ValidationItem validation = GeneralValidations.ValidateForZero(((CQvDpPoints)qvdpPointsVentilationVM.QvDpPointsExtension).Qv, string.Empty);
                if (validation.SimpleErrorMessage == ErrorMessage.Zero)
                {
                    errorMessage += App.LocalStr("Tooltip_ValueForFlowCantBeZero");
                }
                validation = GeneralValidations.ValidateForNegativeValue(((CQvDpPoints)qvdpPointsVentilationVM.QvDpPointsExtension).Qv, string.Empty);
                if (validation.SimpleErrorMessage == ErrorMessage.Negative)
                {
                    errorMessage += App.LocalStr("Tooltip_Value_Negative");
                }
            }
            return errorMessage;
        }

        /// <summary>
        /// This always overwrites StaticPressureError, leaving it empty for product classes other
        /// than AirDevice or AirDeviceWithIO and when IsStaticPressureDrop is false.
        /// </summary>
        public void ValidateStaticPressure(QvDpPointsVentilationVM qvdpPointsVentilationVM)
        {
            string errorMessage = string.Empty;
            if ((GeneralVentilationVariantVM.GeneralVentilationProduct.ClassID == BaseClassBelvilix.AirDeviceWithIO ||
                GeneralVentilationVariantVM.GeneralVentilationProduct.ClassID == BaseClassBelvilix.AirDevice) &&
                GeneralVentilationVariantVM.IsStaticPressureDrop)
            {
                // The velocity and flow checks are independent, so when both modes are set the
                // message can be appended twice.
                if (GeneralVentilationVariantVM.IsUsingVelocity)
                {
                    ValidationItem validation = QvDpPointsValidator.ValidateStaticPressureVelocity((QvDpPoints)qvdpPointsVentilationVM.QvDpPointsExtension);
                    if (validation.SimpleErrorMessage == ErrorMessage.StaticPressureNotBiggerThanDynamicPressure)
                    {
                        errorMessage += App.LocalStr("StaticPressureMustBeLargerThanDynamic");
                    }
                }
                if (GeneralVentilationVariantVM.IsUsingFlow)
                {
                    // The "as" cast gives null when the AirDeviceDimData attribute holds another
                    // type, and that null is passed on to the validator.
                    var airDeviceDimData = GeneralVentilationVariantVM.GeneralVentilationVariant.Attributes["AirDeviceDimData"].GetValue<object>() as AirDeviceDimData;
                    ValidationItem validation = QvDpPointsValidator.ValidateStaticPressureFlow((QvDpPoints)qvdpPointsVentilationVM.QvDpPointsExtension, airDeviceDimData);
                    if (validation.SimpleErrorMessage == ErrorMessage.StaticPressureNotBiggerThanDynamicPressure)
                    {
                        errorMessage += App.LocalStr("StaticPressureMustBeLargerThanDynamic");
                    }
                }
            }
            StaticPressureError = errorMessage;
        }

        /// <summary>
        /// Runs only when validation is allowed. Equal-flow errors of all rows are reset before
        /// this row's errors are recomputed; every row's combined message is then rewritten.
        /// </summary>
        public void ValidationHandler()
        {
            if (GeneralVentilationVariantVM.IsValidationAllowed)
            {
                // Equal-flow errors of every row are cleared, but only this row's other errors are
                // recomputed below; the other rows keep their previous zero and static-pressure
                // messages.
                foreach(var qvdpPointsVentilationVM in GeneralVentilationVariantVM.QvDpPointsVMs)
                {
                    qvdpPointsVentilationVM.EqualFlowError = string.Empty;
                }

                ValidateQvDp();

                foreach (var qvdpPointsVentilationVM in GeneralVentilationVariantVM.QvDpPointsVMs)
                {
                    string temp = string.Empty;
                    MCCommonUtils.JoinStringsWithCR(ref temp, qvdpPointsVentilationVM.EqualFlowError);
                    MCCommonUtils.JoinStringsWithCR(ref temp, qvdpPointsVentilationVM.ZeroValueError);
                    MCCommonUtils.JoinStringsWithCR(ref temp, qvdpPointsVentilationVM.StaticPressureError);
                    qvdpPointsVentilationVM.IndependentRowError = temp;
                }

                // The flag is reset first and then set only if some row still has a combined
                // message, so it clears itself once every row is valid.
                GeneralVentilationVariantVM.IsQvdpValidationErrors = false;
                foreach (var vm in GeneralVentilationVariantVM.QvDpPointsVMs)
                {
                    if (!string.IsNullOrEmpty(vm.IndependentRowError))
                    {
                        GeneralVentilationVariantVM.IsQvdpValidationErrors = true;
                        break;
                    }
                }

                GeneralVentilationVariantVM.CheckSummaryValidationErrors();
                GeneralVentilationVariantVM.CheckIfVentilationButtonsEnabled();
            }
        }

        private void ValidationEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // IndependentRowError is written by ValidationHandler itself, so its change is ignored
            // here to keep the handler from queuing itself again.
            if (!e.PropertyName.Equals(nameof(IndependentRowError)))
            {
                // BeginInvoke at ApplicationIdle delays validation until the UI is idle, after the
                // change that raised the event has been handled.
                generalVentilationVariantVM.MainVM.MainV.Dispatcher.BeginInvoke(new Action(ValidationHandler), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Builds ZeroValueError from the flow checks and then the pressure checks, joined with
        /// JoinStringsWithCR, and then recomputes StaticPressureError.
        /// </summary>
        private void ValidateQvDp()
        {
            var airFlowErrors = ValidateZero("AirFlow", this);
            var pressureDropErrors = ValidateZero("PressureDrop", this);

            string temp = string.Empty;
            MCCommonUtils.JoinStringsWithCR(ref temp, airFlowErrors);
            MCCommonUtils.JoinStringsWithCR(ref temp, pressureDropErrors);
            ZeroValueError = temp;

            ValidateStaticPressure(this);
        }
    }
}
