using System;
using System.Windows;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// A fan coil: a ventilation device with heating and cooling water circuits. Besides the
    /// ventilation tables of every ventilation device it edits the pressure drop curves, the
    /// device data and the system volumes of its water circuits, and its electrical connection.
    /// </summary>
    public class FanCoilVariantVM : GeneralVentilationVariantVM, IHnDeviceDimDataDevice, ICnDeviceDimDataDevice,
        IHnSystemVolumeDevice, ICnSystemVolumeDevice
    {
        /// <summary>
        /// Builds the tables of the variant, the commands of its tab buttons and the power supply
        /// data; the values written while building are not counted as changes.
        /// </summary>
        public FanCoilVariantVM(ProductVM productVM, FanCoilVariant fanCoilVariant, MainVM mainVM)
            : base(productVM, fanCoilVariant, mainVM)
        {
            SetVariantViewModels();
            PowerSupplyVM = new PowerSupplyVM(this);
            IsValidationAllowed = true;

            ClearADpCurvesRows = new CRelayCommand(param => ClearADpCurvesRowsCmdExecute());
            ClearQvDpRows = new CRelayCommand(param => ClearQvDpRowsCmdExecute());
            ClearHnDpCurveRows = new CRelayCommand(param => ClearHnDpCurveRowsCmdExecute());
            ClearCnDpCurveRows = new CRelayCommand(param => ClearCnDpCurveRowsCmdExecute());
            RemoveADpCurvesRow = new CRelayCommand(param => RemoveADpCurvesRowCmdExecute());
            ClearQvDpLwRows = new CRelayCommand(param => ClearQvDpLwRowsCmdExecute());
            RemoveKoctRow = new CRelayCommand(param => RemoveKoctRowCmdExecute());
            ClearKoctRows = new CRelayCommand(param => ClearKoctRowsCmdExecute());
            ClearSoundAttenuationAdjRows = new CRelayCommand(param => ClearSoundAttenuationAdjRowsCmdExecute(true));
            ClearSoundAttenuationNonAdjRow = new CRelayCommand(param => ClearSoundAttenuationNonAdjRowCmdExecute());

            SoundLevelImageText = "Click diagram for getting sound data levels";
            VentilationTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
            ThrowLengthTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
            CheckIfVentilationButtonsEnabled();
            CheckIfDpCurveButtonsEnabled();

            CheckVentilationChanges?.ClearOverallChanges();
            IsCopyKoctRowEnabled = false;
            IsCopyQvDpLwRowEnabled = false;
            IsRemoveKoctRowEnabled = false;
            IsRemoveQvDpLwRowEnabled = false;
            IsRemoveADpCurvesRowEnabled = false;
        }

        /// <summary>
        /// The fan coil variant.
        /// </summary>
        public FanCoilVariant FanCoilVariant
        {
            get => Variant as FanCoilVariant;
            set => Variant = value;
        }

        /// <summary>
        /// Enables the Clear buttons of the heating and cooling pressure drop curves when their
        /// first row holds a value.
        /// </summary>
        public void CheckIfDpCurveButtonsEnabled()
        {
            CheckIfPipingButtonsEnabled();
        }

        /// <summary>
        /// The tables of another variant: the circuits it has are shown and their buttons set.
        /// </summary>
        public override void OnVariantChange()
        {
            base.OnVariantChange();
            CheckIfDpCurveButtonsEnabled();
            NotifyPropertyChanged(nameof(IsHeating));
            NotifyPropertyChanged(nameof(IsCooling));
        }

        /// <summary>
        /// The original values are back: the circuits' tables and buttons show them.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            base.InitializeWithOriginalValues();
            CheckIfDpCurveButtonsEnabled();
            NotifyPropertyChanged(nameof(IsHeating));
            NotifyPropertyChanged(nameof(IsCooling));
        }
    }
}
