/*
 * Extends the general ventilation variant view model for component products, wiring up the
 * commands that clear or remove rows in the pressure, sound, Koct and attenuation tables, plus the
 * power supply view model. The constructor builds everything, resets change tracking and starts
 * the copy and remove buttons disabled. IsShareSameData reads the current product's sizing-mode
 * check and, when set to false, opens a conversion dialog that may convert the variant through
 * ChangeToSM2CmdExecute. OnVariantChange runs the base variant switch and then decides which data
 * sections start expanded by looking at the first row of each table.
 */
namespace GarnoNex.ViewModels.VariantViewModels
{
  using MCDatabaseController;
  using MCDatabaseController.Models;
  using MCDatabaseController.Models.OverridedMagiQpd;
  using MCDatabaseController.Models.Products;
  using MCDatabaseController.Models.Variants;
  using MCDatabaseController.QbaseHandlers;
  using GarnoNex.Utils;
  using GarnoNex.ViewModels.GeneralViewModels;
  using GarnoNex.Views.GeneralViews;
  using System;
  using System.Runtime.CompilerServices;
  using System.Windows;

  // ReSharper disable ExplicitCallerInfoArgument

  public class ComponentsVariantVM : GeneralVentilationVariantVM
  {
    /// <summary>
    /// Setup runs in stages: variant view models first, then the power supply view model and
    /// commands, then button states. Change tracking is cleared after setup, and the five
    /// copy/remove flags are forced to false whatever CheckIfVentilationButtonsEnabled set just
    /// before.
    /// </summary>
    public ComponentsVariantVM(
        ProductViewModels.ProductVM productVM,
        ComponentsVariant componentsVariant,
        MainVM mainVM) : base(productVM, componentsVariant, mainVM)
    {
      SetVariantViewModels();
      PowerSupplyVM = new PowerSupplyVM(this);
      IsValidationAllowed = true;

      // Each command ignores its binding parameter and calls the matching CmdExecute method.
      ClearADpCurvesRows = new CRelayCommand(param => ClearADpCurvesRowsCmdExecute());

      ClearQvDpRows = new CRelayCommand(param => ClearQvDpRowsCmdExecute());

      ClearHnDpCurveRows = new CRelayCommand(param => ClearHnDpCurveRowsCmdExecute());

      ClearCnDpCurveRows = new CRelayCommand(param => ClearCnDpCurveRowsCmdExecute());

      RemoveADpCurvesRow = new CRelayCommand(param => RemoveADpCurvesRowCmdExecute());

      RemoveDpCurveRow = new CRelayCommand(param => RemoveDpCurveRowCmdExecute());

      RemoveQvDpLwRow = new CRelayCommand(param => RemoveQvDpLwRowCmdExecute());

      ClearQvDpLwRows = new CRelayCommand(param => ClearQvDpLwRowsCmdExecute());

      RemoveKoctRow = new CRelayCommand(param => RemoveKoctRowCmdExecute());

      ClearKoctRows = new CRelayCommand(param => ClearKoctRowsCmdExecute());

      // Unlike the other commands, this one passes an argument (true) to its execute method.
      ClearSoundAttenuationAdjRows = new CRelayCommand(param =>
         ClearSoundAttenuationAdjRowsCmdExecute(true));

      ClearSoundAttenuationNonAdjRow = new CRelayCommand(param => ClearSoundAttenuationNonAdjRowCmdExecute());
      SoundLevelImageText = "Click diagram for getting sound data levels";

      VentilationTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");

      CheckIfVentilationButtonsEnabled();
      CheckVentilationChanges.ClearOverallChanges();
      IsCopyKoctRowEnabled = false;
      IsCopyQvDpLwRowEnabled = false;
      IsRemoveKoctRowEnabled = false;
      IsRemoveQvDpLwRowEnabled = false;
      IsRemoveADpCurvesRowEnabled = false;

      // InitializeThirdPartyVariantFuncCode runs only when the product's IsThirdPartyProduct check
      // is true, after all other setup.
      if (productVM.Product.IsThirdPartyProduct())
      {
        InitializeThirdPartyVariantFuncCode();
      }
      
    }

    #region -- PROPERTIES --

    /// <summary>
    /// The getter is derived from the current product's sizing mode, not stored, so the value
    /// reported to the combo box always follows the product.
    /// </summary>
    public bool IsShareSameData
    {
      get
      {
        if (MainVM.CurrentProductVM.Product.IsSizingMode3Or4Or5())
        {
          return true;
        }
        else
        {
          return false;
        }
      }
      set
      {
        // Only assigning false does anything; assigning true is ignored because the getter does
        // not depend on a stored value.
        if (!value)
        {
          // && binds tighter than ||, so a table counts only when it has a first row whose field
          // is non-empty. Example: ADpCurvesVMs empty and QvDpPointsVMs[0].AirFlow equal to "12"
          // gives hasSM1Data true.
          bool hasSM1Data = ADpCurvesVMs.Count > 0 && !ADpCurvesVMs[0].Adjustment.Equals(string.Empty)
            || QvDpPointsVMs.Count > 0 && !QvDpPointsVMs[0].AirFlow.Equals(string.Empty);

          bool hasSM2Data = QvDpLwPointsVMs.Count > 0 && !QvDpLwPointsVMs[0].FanSpeed.Equals(string.Empty)
            || KoctVMs.Count > 0 && !KoctVMs[0].Lw125.Equals(string.Empty)
            || AdLwPointsVMs.Count > 0 && !AdLwPointsVMs[0].Lw125.Equals(string.Empty)
            || DLwPointsVMs.Count > 0 && !DLwPointsVMs[0].Lw125.Equals(string.Empty);

          // Both data flags and IsFlowDamper go to the dialog's view model, which is held in
          // SizingModeConversionVM only while the modal dialog is open.
          SizingModeConversionVM = new SizingModeConversionVM(hasSM1Data, hasSM2Data, IsFlowDamper);

          SizingModeConversionDialogV dialog = new SizingModeConversionDialogV(SizingModeConversionVM);
          dialog.ShowDialog();

          // DialogResult is a nullable bool, so only an explicit true runs the conversion;
          // cancelling or closing the dialog skips ChangeToSM2CmdExecute.
          if (dialog.DialogResult.HasValue && dialog.DialogResult.Value)
          {
            ChangeToSM2CmdExecute(SizingModeConversionVM);
          }

          //Refresh combo box check mark
          NotifyPropertyChanged("IsShareSameData");
          // Reset after the dialog closes so the next request starts with a fresh conversion view
          // model.
          SizingModeConversionVM = null;
        }
      }
    }
    public SizingModeConversionVM SizingModeConversionVM { get; set; }

    #endregion
    #region -- OVERRIDE METHODS --

    /// <summary>
    /// The base switch runs first, then old validation errors are cleared, and each section's
    /// expanded flag is set from whether its first row holds data.
    /// </summary>
    public override void OnVariantChange()
    {
      base.OnVariantChange();
      ClearValidationErrors();

      // Pressure data is judged from ADpCurvesVMs for adjustable variants and from QvDpPointsVMs
      // for non-adjustable ones; if neither flag is set, IsPressureDataExpanded keeps its earlier
      // value.
      if (IsAdjustable)
      {
        if (ADpCurvesVMs.Count > 0 && !ADpCurvesVMs[0].Adjustment.Equals(string.Empty))
        {
          IsPressureDataExpanded = true;
        }
        else
        {
          IsPressureDataExpanded = false;
        }
      }

      if (IsNonAdjustable)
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

      if (QvDpLwPointsVMs.Count > 0 && !QvDpLwPointsVMs[0].FanSpeed.Equals(string.Empty))
      {
        IsSoundDataExpanded = true;
      }
      else
      {
        IsSoundDataExpanded = false;
      }

      if (KoctVMs.Count > 0 && !KoctVMs[0].Lw125.Equals(string.Empty))
      {
        IsKoctDataExpanded = true;
      }
      else
      {
        IsKoctDataExpanded = false;
      }

      // Attenuation follows the same split: AdLwPointsVMs for adjustable variants, DLwPointsVMs
      // for non-adjustable ones, judged by the Lw125 field.
      if (IsAdjustable)
      {
        if (AdLwPointsVMs.Count > 0 && !AdLwPointsVMs[0].Lw125.Equals(string.Empty))
        {
          IsAttenuationDataExpanded = true;
        }
        else
        {
          IsAttenuationDataExpanded = false;
        }
      }

      if (IsNonAdjustable)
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

      // Negating the all-empty chain expands the section as soon as any one of the twelve
      // rectangular or round distances is non-empty; for example, only DisToATRound filled still
      // expands it.
      if (!(SafetyDistanceRectVM.DisFromBendRec.Equals(string.Empty) &&
            SafetyDistanceRectVM.DisToBendRec.Equals(string.Empty) &&
            SafetyDistanceRectVM.DisFromBranchRec.Equals(string.Empty) &&
            SafetyDistanceRectVM.DisToBranchRec.Equals(string.Empty) &&
            SafetyDistanceRectVM.DisToATRec.Equals(string.Empty) &&
            SafetyDistanceRectVM.DisToOtherCompRec.Equals(string.Empty) &&

            SafetyDistanceRoundVM.DisFromBendRound.Equals(string.Empty) &&
            SafetyDistanceRoundVM.DisToBendRound.Equals(string.Empty) &&
            SafetyDistanceRoundVM.DisFromBranchRound.Equals(string.Empty) &&
            SafetyDistanceRoundVM.DisToBranchRound.Equals(string.Empty) &&
            SafetyDistanceRoundVM.DisToATRound.Equals(string.Empty) &&
            SafetyDistanceRoundVM.DisToOtherCompRound.Equals(string.Empty)))
      {
        IsProductSafetyDistanceDataExpanded = true;
      }
      else
      {
        IsProductSafetyDistanceDataExpanded = false;
      }
    }
    #endregion
  }
}
