/*
 * A view model for one climate beam variant: it wraps a ClimateBeamsVariant and exposes its
 * data-entry rows, commands and tab and expander state to the view. The constructor builds the
 * child view models, wires one command per clear or remove action and sets the initial tab styles
 * and button flags. OnVariantChange then opens or collapses each data expander based only on the
 * first row of the matching collection. IsNonPassiveClimateBeam reports whether dimension data
 * exists, and reading it can move the tab selection.
 */
#region

using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.Views;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Variants;

#endregion

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class ClimateBeamsVariantVM : GeneralVentilationVariantVM, IHnDeviceDimDataDevice,
        ICnDeviceDimDataDevice,
        IHnSystemVolumeDevice,
        ICnSystemVolumeDevice
    {
        #region public methods

        public ClimateBeamsVariantVM(ProductVM productVM, ClimateBeamsVariant climateBeamsVariant, MainVM mainVM) :
            base(productVM, climateBeamsVariant, mainVM)
        {
            // Child view models are set up here, before PowerSupplyVM, the commands and the button
            // checks that follow.
            SetVariantViewModels();
            PowerSupplyVM = new PowerSupplyVM(this);
            IsValidationAllowed = true;
            // Each command ignores its parameter and calls the matching handler with no arguments.
            ClearADpCurvesRows =
                new CRelayCommand(new Action<object>((param) => ClearADpCurvesRowsCmdExecute()));
            ClearQvDpRows =
                new CRelayCommand(new Action<object>((param) => ClearQvDpRowsCmdExecute()));
            ClearHnDpCurveRows =
                new CRelayCommand(new Action<object>((param) => ClearHnDpCurveRowsCmdExecute()));
            ClearCnDpCurveRows =
                new CRelayCommand(new Action<object>((param) => ClearCnDpCurveRowsCmdExecute()));
            RemoveADpCurvesRow =
                new CRelayCommand(new Action<object>((param) => RemoveADpCurvesRowCmdExecute()));
            RemoveQvDpLwRow =
                new CRelayCommand(new Action<object>((param) => RemoveQvDpLwRowCmdExecute()));
            ClearQvDpLwRows =
                new CRelayCommand(new Action<object>((param) => ClearQvDpLwRowsCmdExecute()));
            ClearQvL02PointsRows =
                new CRelayCommand(new Action<object>((param) => ClearQvL02RowsCmdExecute()));
            ClearAL02PointsRows =
                new CRelayCommand(new Action<object>((param) => ClearAQvL02RowsCmdExecute()));
            RemoveAQvL02Row =
                new CRelayCommand(new Action<object>((param) => RemoveAL02PointsRowCmdExecute()));
            RemoveKoctRow =
                new CRelayCommand(new Action<object>((param) => RemoveKoctRowCmdExecute()));
            ClearKoctRows =
                new CRelayCommand(new Action<object>((param) => ClearKoctRowsCmdExecute()));
            // This handler alone takes an argument, and this command always passes true.
            ClearSoundAttenuationAdjRows =
                new CRelayCommand(new Action<object>((param) => ClearSoundAttenuationAdjRowsCmdExecute(true)));
            ClearSoundAttenuationNonAdjRow =
                new CRelayCommand(new Action<object>((param) => ClearSoundAttenuationNonAdjRowCmdExecute()));

            SoundLevelImageText = "Click diagram for getting sound data levels";
            // FindResource throws if no resource has this key, so both tab styles need the key in
            // the application resources.
            VentilationTabDynamicStyle = (Style) Application.Current.FindResource("ValidationOkTab");
            ThrowLengthTabDynamicStyle = (Style) Application.Current.FindResource("ValidationOkTab");
            CheckIfVentilationButtonsEnabled();
            CheckIfPipingButtonsEnabled();

            // The change tracker is cleared after the constructor's other setup steps, so it
            // starts empty once construction finishes.
            CheckVentilationChanges.ClearOverallChanges();
            // These five flags are set after the two button checks, so they always end up false
            // when construction finishes.
            IsCopyKoctRowEnabled = false;
            IsCopyQvDpLwRowEnabled = false;
            IsRemoveKoctRowEnabled = false;
            IsRemoveQvDpLwRowEnabled = false;
            IsRemoveADpCurvesRowEnabled = false;
        }

        public override void InitializeWithOriginalValues()
        {
            base.InitializeWithOriginalValues();
            // Change notifications are raised after the base reset, so views bound to the two
            // exponent properties read them again.
            NotifyPropertyChanged("QpdHnDpExponent");
            NotifyPropertyChanged("QpdCnDpExponent");
        }

        
            public override void OnVariantChange()
            {
                // Call the base class's OnVariantChange method to ensure base behavior is preserved.
                base.OnVariantChange();
                ClearValidationErrors();
                // Check and set the pressure data expander
                if (IsAdjustable) // Adjustable device
                {
                    // Only the first row is tested. For example, if row 0 has an empty Adjustment,
                    // the expander collapses even when later rows hold data.
                    if (ADpCurvesVMs.Count > 0 && !ADpCurvesVMs[0].Adjustment.Equals(string.Empty))
                    {
                        IsPressureDataExpanded = true;
                    }
                    else
                    {
                        IsPressureDataExpanded = false;
                    }
                }

                // If neither flag is set, the pressure expander keeps its previous state. If both
                // are set, this block runs second and its result wins.
                if (IsNonAdjustable) // FixedFlow device
                {
                    if (QvDpPointsVMs.Count > 0 && !QvDpPointsVMs[0].AirFlow.Equals(string.Empty))
                    {
                        IsPressureDataExpanded = true;
                    }
                    else
                    {
                        IsPressureDataExpanded = false;
                    }
                }

                // Check and set the sound data expander
                if (QvDpLwPointsVMs.Count > 0 && !QvDpLwPointsVMs[0].FanSpeed.Equals(string.Empty))
                {
                    IsSoundDataExpanded = true;
                }
                else
                {
                    IsSoundDataExpanded = false;
                }

                // Check and set the KOCT data expander
                if (KoctVMs.Count > 0 && !KoctVMs[0].Lw125.Equals(string.Empty))
                {
                    IsKoctDataExpanded = true;
                }
                else
                {
                    IsKoctDataExpanded = false;
                }

                // Check and set the attenuation data expander
                if (IsAdjustable) // Adjustable device
                {
                    // Adjustable devices take attenuation data from AdLwPointsVMs. Non-adjustable
                    // devices use DLwPointsVMs below, with the same precedence as for pressure.
                    if (AdLwPointsVMs.Count > 0 && !AdLwPointsVMs[0].Lw125.Equals(string.Empty))
                    {
                        IsAttenuationDataExpanded = true;
                    }
                    else
                    {
                        IsAttenuationDataExpanded = false;
                    }
                }

                if (IsNonAdjustable) // Non-adjustable device
                {
                    if (DLwPointsVMs.Count > 0 && !DLwPointsVMs[0].Lw125.Equals(string.Empty))
                    {
                        IsAttenuationDataExpanded = true;
                    }
                    else
                    {
                        IsAttenuationDataExpanded = false;
                    }
                }
            }


        
            public bool IsNonPassiveClimateBeam
            {
                get
                {
                    // The beam counts as passive when AirDeviceDimDataVM is null or its
                    // AirDeviceDimData is null.
                    bool MagiCNonSysPassiveClimateBeams = AirDeviceDimDataVM?.AirDeviceDimData == null;
                    //If we change from the active to the passive climate beam and currently we are in the fifth page / tab
                    // we have to switch to the dimensions tab because a passive climate beam has no fifth tab.
                    if (MagiCNonSysPassiveClimateBeams && IsFifthTabSelected)
                    {
                        // Reading this getter has a side effect: a binding that reads it can
                        // change the selected tab.
                        IsDimensionsTabSelected = true;
                    }

                    // The result is true only when dimension data is present.
                    return !MagiCNonSysPassiveClimateBeams;
                }
            }

        #endregion
    }
}
