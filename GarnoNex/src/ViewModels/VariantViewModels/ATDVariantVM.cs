/*
 * Edits an air terminal device variant. The constructor binds each table's clear and remove
 * commands to the base class's handlers, sets both tabs to the OK style, checks the ventilation
 * buttons, and then clears the recorded changes. It then resolves the product's installation
 * points and starts the copy and remove row buttons disabled. AskForSizingModeConversion judges
 * whether the SM1 and SM2 tables hold data, shows a modal dialog, and converts to SM2 only when
 * the dialog is confirmed. OnVariantChange expands or collapses each data section according to
 * whether that table's first row is filled.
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
  using GarnoNex.ViewModels.ProductViewModels;
  using GarnoNex.Views.GeneralViews;
  using System;
  using System.Runtime.CompilerServices;
  using System.Windows;

  /// <summary>
  /// Variant editor for air terminal devices. It adds throw-length data and an explicit command to
  /// ask for sizing mode conversion.
  /// </summary>
  public class ATDVariantVM : GeneralVentilationVariantVM
  {
    /// <summary>
    /// Set once in the constructor from the product view model and used there to resolve
    /// installation points.
    /// </summary>
    private ATDProductVM atdProductVM;

    public ATDVariantVM(ProductVM productVM,
      AirTerminalDevicesVariant airTerminalDevicesVariant,
      MainVM mainVM) : base(productVM, airTerminalDevicesVariant, mainVM)
    {
      // Assumes the product view model is an ATDProductVM; any other type leaves this null and
      // ResolveInstallationPoints below throws.
      atdProductVM = productVM as ATDProductVM;
      SetVariantViewModels();
      PowerSupplyVM = new PowerSupplyVM(this);
      IsValidationAllowed = true;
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

      ClearQvL02PointsRows = new CRelayCommand(param => ClearQvL02RowsCmdExecute());

      ClearAL02PointsRows = new CRelayCommand(param => ClearAQvL02RowsCmdExecute());

      RemoveAQvL02Row = new CRelayCommand(param => RemoveAL02PointsRowCmdExecute());

      AskForSMConversion = new CRelayCommand(param => AskForSizingModeConversion());

      // Attenuation clear from this command always empties the rows.
      bool emptyRows = true;
      ClearSoundAttenuationAdjRows = new CRelayCommand(param => ClearSoundAttenuationAdjRowsCmdExecute(emptyRows));

      ClearSoundAttenuationNonAdjRow = new CRelayCommand(param => ClearSoundAttenuationNonAdjRowCmdExecute());

      SoundLevelImageText = "Click diagram for getting sound data levels";

      VentilationTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
      ThrowLengthTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");

      // Overall changes are cleared after the button check, so the variant opens with no pending
      // edits recorded from setup.
      CheckIfVentilationButtonsEnabled();
      CheckVentilationChanges.ClearOverallChanges();

      // Situation Type Point Index can change when executing checkChangeCommands
      atdProductVM.ResolveInstallationPoints();

      // These flags are set after every other setup call in the constructor, so the copy and
      // remove buttons start disabled whatever the earlier calls set.
      IsCopyKoctRowEnabled = false;
      IsCopyQvDpLwRowEnabled = false;
      IsRemoveKoctRowEnabled = false;
      IsRemoveQvDpLwRowEnabled = false;
      IsRemoveADpCurvesRowEnabled = false;
      IsRemoveAL02PointsRowEnabled = false;
    }

    #region -- PROPERTIES --
    public CRelayCommand AskForSMConversion { get; set; }
    public SizingModeConversionVM SizingModeConversionVM { get; set; }
    #endregion
    #region -- OTHER METHODS --

    /// <summary>
    /// Returns true only when the user confirms the dialog and the data has been converted to SM2.
    /// The sound table is judged by Lw125 here, where the components editor uses FanSpeed.
    /// </summary>
    public bool AskForSizingModeConversion()
    {
      // && binds tighter than ||, so each table is tested as count > 0 and its first row
      // non-empty. For example, an empty Adjustment in ADpCurvesVMs and no QvDpPointsVMs rows
      // gives false.
      bool hasSM1Data = ADpCurvesVMs.Count > 0 && !ADpCurvesVMs[0].Adjustment.Equals(string.Empty)
            || QvDpPointsVMs.Count > 0 && !QvDpPointsVMs[0].AirFlow.Equals(string.Empty);

      bool hasSM2Data = QvDpLwPointsVMs.Count > 0 && !QvDpLwPointsVMs[0].Lw125.Equals(string.Empty)
        || KoctVMs.Count > 0 && !KoctVMs[0].Lw125.Equals(string.Empty)
        || AdLwPointsVMs.Count > 0 && !AdLwPointsVMs[0].Lw125.Equals(string.Empty)
        || DLwPointsVMs.Count > 0 && !DLwPointsVMs[0].Lw125.Equals(string.Empty);

      // IsFlowDamper is passed on with both flags, so the dialog knows which data exist and what
      // kind of device this is.
      SizingModeConversionVM = new SizingModeConversionVM(hasSM1Data, hasSM2Data, IsFlowDamper);

      SizingModeConversionDialogV dialog = new SizingModeConversionDialogV(SizingModeConversionVM);
      // ShowDialog blocks until the window closes. A DialogResult of null or false is treated as a
      // cancel, and nothing is converted.
      dialog.ShowDialog();

      if (dialog.DialogResult.HasValue && dialog.DialogResult.Value)
      {
        // The conversion reads the choices made in SizingModeConversionVM, which stays assigned
        // after this method returns.
        ChangeToSM2CmdExecute(SizingModeConversionVM);
        return true;
      }

      return false;
    }
    #endregion
    #region -- OVERRIDE --
    /// <summary>
    /// Same section expansion rules as the components editor, without the safety distance section.
    /// </summary>
    public override void OnVariantChange()
    {
      // The base update and the clearing of validation errors run before the expansion flags are
      // set from the new variant's tables.
      base.OnVariantChange();
      ClearValidationErrors();

      // If the variant is neither adjustable nor non-adjustable, IsPressureDataExpanded keeps its
      // previous value. If both flags are true, the non-adjustable check below runs second and its
      // result is the one that stays.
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

      // The sound section is judged by FanSpeed in the first row, whatever the adjustability.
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

      // Attenuation follows the same rule as pressure: AdLwPointsVMs for adjustable variants and
      // DLwPointsVMs for non-adjustable ones, each keyed on Lw125. The value is left unchanged
      // when neither flag is set.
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
    }
    #endregion

    public bool IsSupplyAirDevice
    {
      get
      {
        // Supply air is recognised by the current class's Qbase class number only.
        return MainVM.CurrentClass.QbaseClass == BaseClassBelvilix.AirTerminalDevice;
      }
    }
  }
}
