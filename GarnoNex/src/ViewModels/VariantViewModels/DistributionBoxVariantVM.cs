/*
 * Drives the distribution box variant editor: it maps the product's selected width, height and
 * length onto a list of dimension names, holds the non-adjustable sound attenuation rows, and
 * reports validation state for the tab and the save button. The constructor builds the variant
 * from a template, fills QmodelParams, then creates attribute, dimension and attenuation view
 * models in that order. A placeholder string stands for selections that match no dimension name;
 * the setters ignore it, and the IsNotMapped getter removes it from the list once the product has
 * no invalid mappings. Change tracking goes through MainVM's CheckChanges, which
 * InitializeWithOriginalValues rolls back and re-baselines.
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
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Windows;

  public class DistributionBoxVariantVM : VariantVM
  {
    /// <summary>
    /// Placeholder shown in the width, height and length combo boxes when a stored selection is not
    /// among the dimension names.
    /// </summary>
    private readonly string _nonValidMapping = "???";
    /// <summary>
    /// Shortcut to MainVM.CheckChanges, shared with the attenuation row view models created in
    /// SetDLwPointsVMs.
    /// </summary>
    private CheckChanges checkChanges;
    public DistributionBoxVariantVM(
      ProductViewModels.ProductVM productVM,
      MainVM mainVM) : base(null, mainVM)
    {
      // The as cast yields null when the product is not a distribution box, which is why the two
      // calls below use ?.
      DistributionBoxProduct = productVM.Product as DistributionBoxProduct;

      //Create a shortcut to the current MainVM's checkChanges
      checkChanges = mainVM.CheckChanges;
      IsValidationAllowed = true;

      VariantFactory factory = new VariantFactory();
      Variant = factory.GetVariantTemplate(4342852u, DistributionBoxProduct, null);

      // The list holds every dimension name, plus the placeholder only when the product reports
      // invalid mappings, so the combo boxes can display the placeholder for an unmatched
      // selection.
      var qmodelParamsList = new ObservableCollection<string>();
      DistributionBoxProduct?.Dimensions.ForEach(d => qmodelParamsList.Add(d.Name));
      if (DistributionBoxProduct?.HasInvalidMappings() == true)
      {
        qmodelParamsList.Add(_nonValidMapping);
      }
      QmodelParams = qmodelParamsList;
      SetAttributeVMs();
      // The variant takes the product's Dimensions before SetDimensionVMs runs, so the dimension
      // view models are built from the product's dimensions.
      Variant.Dimensions = productVM.Product.Dimensions;
      SetDimensionVMs();

      // The collection must exist before SetDLwPointsVMs, which clears it first.
      DLwPointsVMs = new ObservableCollection<DbdLwPointsAttenuationVM>();
      SetDLwPointsVMs();

      ClearSoundAttenuationNonAdjRow = new CRelayCommand(param => ClearSoundAttenuationNonAdjRowCmdExecute());

      VentilationTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
    }

    public Style VentilationTabDynamicStyle
    {

      get { return this.PropertyValue(() => VentilationTabDynamicStyle); }

      set { this.SetPropertyValue(() => VentilationTabDynamicStyle, value); }

    }

    /// <summary>
    /// Reading this property has a side effect: once the product has no invalid mappings, the
    /// placeholder is removed from QmodelParams, so the combo boxes stop offering it.
    /// </summary>
    public bool IsNotMapped
    {
      get
      {
        if (DistributionBoxProduct.HasInvalidMappings())
        {
          return true;
        }
        else
        {
          QmodelParams.Remove(_nonValidMapping);
          return false;
        }
      }
    }
    #region -- PROPERTIES -- 

    public bool IsClearSoundAttenuationNonAjdRowEnabled
    {
      get { return this.PropertyValue(() => IsClearSoundAttenuationNonAjdRowEnabled); }
      set { this.SetPropertyValue(() => IsClearSoundAttenuationNonAjdRowEnabled, value); }
    }


    public bool IsAttenuationValidationErrors { get; set; }

    /// <summary>
    /// ViewModels of Distribution Box Product's Attenuation
    /// </summary>
    public ObservableCollection<DbdLwPointsAttenuationVM> DLwPointsVMs
    {
      get { return this.PropertyValue(() => DLwPointsVMs); }
      set { this.SetPropertyValue(() => DLwPointsVMs, value); }
    }


    public DistributionBoxProduct DistributionBoxProduct { get; set; }

    /// <summary>
    /// The getter returns the stored width only if it is one of QmodelParams; otherwise it returns
    /// the placeholder. For example, a stored "W" with QmodelParams {"L","H"} reads as the
    /// placeholder. Choosing the placeholder in the setter is ignored, so it never overwrites the
    /// product value.
    /// </summary>
    public string SelectedWidth
    {
      get => TryGetMapping(DistributionBoxProduct.SelectedWidth);
      set
      {
        if (value == _nonValidMapping)
          return;
        DistributionBoxProduct.SelectedWidth = value;
        MappingAttributeUpdated();
      }
    }

    public string SelectedHeight
    {
      get => TryGetMapping(DistributionBoxProduct.SelectedHeight);
      set
      {
        if (value == _nonValidMapping)
          return;
        DistributionBoxProduct.SelectedHeight = value;
        MappingAttributeUpdated();
      }
    }

    public string SelectedLength
    {
      get => TryGetMapping(DistributionBoxProduct.SelectedLength);
      set
      {
        if (value == _nonValidMapping)
          return;
        DistributionBoxProduct.SelectedLength = value;
        MappingAttributeUpdated();
      }
    }

    /// <summary>
    /// Re-runs attribute change detection and raises IsNotMapped, whose getter drops the
    /// placeholder once all mappings are valid.
    /// </summary>
    private void MappingAttributeUpdated()
    {
      MainVM.CheckChanges.CheckAttributeChanges();
      NotifyPropertyChanged("IsNotMapped");
    }

    private string TryGetMapping(string productProperty)
    {
      if (QmodelParams.Any(p => p == productProperty))
      {
        return productProperty;
      }
      else
      {
        return _nonValidMapping;
      }
    }

    public ObservableCollection<string> QmodelParams { get; set; }
    #endregion
    #region -- BINDING COMMANDS --
    public CRelayCommand ClearSoundAttenuationNonAdjRow { get; set; }

    #endregion
    #region -- OTHER METHODS --

    /// <summary>
    /// Rebuilds the row view models from DLwList. An empty list is routed to
    /// ClearSoundAttenuationNonAdjRowCmdExecute, which adds one placeholder row and calls back
    /// here; the second pass finds one entry, so the recursion stops.
    /// </summary>
    public void SetDLwPointsVMs()
    {
      DLwPointsVMs.Clear();
      if (DistributionBoxProduct.DLwList.Count == 0)
      {
        ClearSoundAttenuationNonAdjRowCmdExecute();
      }
      else
      {
        // DLwList data exists and will be added into the DLwPointsVMs

        foreach (QvDpLwPointsGeneral qvDpLwPointsGeneral in DistributionBoxProduct.DLwList)
        {
          DbdLwPointsAttenuationVM dLwPointsAttenuationVM = new DbdLwPointsAttenuationVM(qvDpLwPointsGeneral, this, checkChanges);
          DLwPointsVMs.Add(dLwPointsAttenuationVM);
        }
      }
      // This checks the Clear Attenuation row button enabling state
      CheckIfAttenuationNonAdjButtonsEnabled();
    }


    /// <summary>
    /// Change checking is switched off while values are reverted so the rollback is not recorded as
    /// user changes. Afterwards the current product and variant values are stored as the new
    /// originals, the three selections are refreshed, and the first light variant is selected,
    /// which expects VariantLightVMs to hold at least one entry.
    /// </summary>
    public override void InitializeWithOriginalValues()
    {
      checkChanges.IsDisableChangeChecking = true;

      // -- NEEDED BASE (GENERAL TAB) VALUES  --
      checkChanges.ReturnToOriginalValues();
      // Clear the global MagiCreate.ViewModels.GeneralViewModels.CheckChanges
      checkChanges.ClearOverallChanges();
      checkChanges.IsDisableChangeChecking = false;

      checkChanges.StoreOriginalProductValues();
      checkChanges.StoreOriginalVariantValues();
      NotifyPropertyChanged("SelectedLength");
      NotifyPropertyChanged("SelectedHeight");
      NotifyPropertyChanged("SelectedWidth");

      MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
      checkChanges.IsDisableChangeChecking = false;
    }

    #endregion
    #region -- CRelyaCommand Methods --

    /// <summary>
    /// Resets the attenuation table to a single row whose first value is 0 and whose other values
    /// are all -999, the value CheckIfAttenuationNonAdjButtonsEnabled treats as an empty cell.
    /// </summary>
    public void ClearSoundAttenuationNonAdjRowCmdExecute()
    {
      DistributionBoxProduct.DLwList.Clear();
      DLwPointsVMs.Clear();
      QvDpLwPointsGeneral qvDpLwPointsGeneral = new QvDpLwPointsGeneral(
        0f,
        -999L,
        -999f,
        -999f,
        -999L,
        -999L,
        -999L,
        -999L,
        -999L,
        -999L,
        -999L,
        -999L
      );
      DistributionBoxProduct.DLwList.Add(qvDpLwPointsGeneral);
      // This checks the Clear Attenuation row button enabling state
      CheckIfAttenuationNonAdjButtonsEnabled();
      SetDLwPointsVMs();
      // SetDLwPointsVMs has just produced exactly one row, so index 0 is the placeholder row being
      // checked for changes.
      DLwPointsVMs[0].CheckQvDpLwChanges();
    }
    #endregion
    /// <summary>
    /// Combines attenuation errors, which matter for the second tab, with the negative-weight error
    /// outside the tabs. The outside-tab branch runs last, so it can override the tab branch. For
    /// example, with the second tab selected, no attenuation errors but a negative weight, the tab
    /// turns OK while the save button still shows the error style and IsValid ends false.
    /// </summary>
    public override void CheckSummaryValidationErrors()
    {
      IsTabErrors = IsAttenuationValidationErrors;
      // Attenuation Table Sound data validation error check

      IsErrorsOutsideTabs = IsWeightNegativeError;

      if (checkChanges != null)
      {
        if (IsSecondTabSelected)
        {
          if (IsAttenuationValidationErrors)
          {
            ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
            checkChanges.IsValid = false;
            VentilationTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
            MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            IsTabErrors = true;
          }
          else
          {
            ValidationErrors = string.Empty;
            checkChanges.IsValid = true;
            VentilationTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
            MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
          }
        }

        if (IsErrorsOutsideTabs)
        {
          ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
          checkChanges.IsValid = false;
          MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
        }
        else
        {
          // The error state is cleared only when the tab has no errors either; IsTabErrors is set
          // from the attenuation flag even when the second tab is not selected.
          if (!IsTabErrors)
          {
            ValidationErrors = string.Empty;
            MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
            checkChanges.IsValid = true;
          }
        }

      }
    }

    /// <summary>
    /// Enables the clear button only if any of the eight band values in the first row differs from
    /// -999. When the collection is null or empty, the flag keeps its previous value.
    /// </summary>
    public void CheckIfAttenuationNonAdjButtonsEnabled()
    {
      if (DLwPointsVMs != null && DLwPointsVMs.Count > 0)
      {
        // If row is not empty then remove button enables
        // -999.. is empty row
        IsClearSoundAttenuationNonAjdRowEnabled = false;

        if (DLwPointsVMs[0].QvDpLwPointsGeneral.Lw63AsLong != -999 || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw125AsLong != -999 || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw250AsLong != -999
          || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw500AsLong != -999 || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw1000AsLong != -999 || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw2000AsLong != -999
          || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw4000AsLong != -999 || DLwPointsVMs[0].QvDpLwPointsGeneral.Lw8000AsLong != -999)
        {
          IsClearSoundAttenuationNonAjdRowEnabled = true;
        }
        else
        {
          IsClearSoundAttenuationNonAjdRowEnabled = false;
        }
      }
    }
  }
}
