/*
 * Backs editing of a pipe component variant. It wraps the variant's Dp curve rows and device
 * dimension data in child view models, tracks their validation flags and reflects them in tab and
 * save button styles. The constructor builds the child view models, and
 * InitializeWithOriginalValues rebuilds them after the shared change checker restores stored
 * values. Dp curve row view models receive this instance and the change checker. Validation
 * results reach the UI only when CheckSummaryValidationErrors runs, which ClearValidationErrors
 * and the row clearing command both call. Third-party products also get a
 * ThirdPartyPipingProductVM and default range limits.
 */
namespace GarnoNex.ViewModels.VariantViewModels {
    public class PipeComponentVariantVM : VariantVM, GarnoNex.Interfaces.IHnDeviceDimDataDevice
{
        private GarnoNex.ViewModels.GeneralViewModels.MainVM mainVM;
        /// <summary>
        /// Taken from MainVM.CheckChanges with an as cast, so it is null when that object is not a
        /// CheckPipeComponentChanges; the methods here that use it require that type.
        /// </summary>
        private GarnoNex.ViewModels.GeneralViewModels.CheckPipeComponentChanges checkChanges;

        public PipeComponentVariantVM(GarnoNex.ViewModels.ProductViewModels.ProductVM productVM, GarnoNex.ViewModels.GeneralViewModels.MainVM mainVM, MCDatabaseController.Models.Variants.PipeComponentVariant variant)
            : base((MCDatabaseController.Models.Variant)variant, mainVM)
        {
            this.PipeComponentProduct = productVM.Product;
            this.PipeComponentVariant = variant;
            this.mainVM = mainVM;
            this.checkChanges = this.mainVM.CheckChanges as GarnoNex.ViewModels.GeneralViewModels.CheckPipeComponentChanges;
            this.PowerSupplyVM = new GarnoNex.ViewModels.GeneralViewModels.PowerSupplyVM(this);
            // The collection must exist before SetVariantViewModels, which clears and refills it.
            this.DpCurvesPipeComponentVMs = new System.Collections.ObjectModel.ObservableCollection<GarnoNex.ViewModels.GeneralViewModels.DpCurvesPipeComponentVM>();
            this.SetVariantViewModels();
            this.CheckIfDpCurveButtonsEnabled();
            this.ClearDpCurveRows = new GarnoNex.Utils.CRelayCommand(new System.Action<object>((object param) => this.ClearDpCurveRowsCmdExecute()));
            if (this.mainVM.IsThirdPartyProduct)
            {
                this.ThirdPartyPipingProductVM = new GarnoNex.ViewModels.GeneralViewModels.ThirdPartyPipingProductVM(this, this.mainVM.CheckChanges);
                // Only the blank range limits are filled with defaults.
                if (HnDeviceDimDataVM != null && (HnDeviceDimDataVM.DpMax == "" || HnDeviceDimDataVM.DpMin == "" || HnDeviceDimDataVM.QvMax == "" || HnDeviceDimDataVM.QvMin == ""))
                {
                    if (HnDeviceDimDataVM.QvMin == "") HnDeviceDimDataVM.QvMin = "0.5";
                    if (HnDeviceDimDataVM.QvMax == "") HnDeviceDimDataVM.QvMax = "10";
                    if (HnDeviceDimDataVM.DpMin == "") HnDeviceDimDataVM.DpMin = "1";
                    if (HnDeviceDimDataVM.DpMax == "") HnDeviceDimDataVM.DpMax = "100";
                }
                // Only third-party variants get this class-specific initialization, and only after
                // the range defaults are in place.
                variant.ClassSpecificInitializationOfVariant();
            }
            
        }

        /// <summary>
        /// Plain flags with no change notification, set from outside and read by
        /// CheckSummaryValidationErrors; changing one restyles nothing until that method runs.
        /// </summary>
        public bool IsDpCurvesValidationErrors { get; set; }
        public bool IsHnDeviceDimDataValidationErrors { get; set; }

        public MCDatabaseController.Models.Product PipeComponentProduct { get; set; }
        public MCDatabaseController.Models.Variants.PipeComponentVariant PipeComponentVariant { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<GarnoNex.ViewModels.GeneralViewModels.DpCurvesPipeComponentVM> DpCurvesPipeComponentVMs { get { return this.PropertyValue(() => this.DpCurvesPipeComponentVMs); } set { this.SetPropertyValue(() => this.DpCurvesPipeComponentVMs, value); } }
        public GarnoNex.ViewModels.GeneralViewModels.HnDeviceDimDataVM HnDeviceDimDataVM { get { return this.PropertyValue(() => this.HnDeviceDimDataVM); } set { this.SetPropertyValue(() => this.HnDeviceDimDataVM, value); } }

        public bool IsClearDpCurveRowEnabled { get { return this.PropertyValue(() => this.IsClearDpCurveRowEnabled); } set { this.SetPropertyValue(() => this.IsClearDpCurveRowEnabled, value); } }
        /// <summary>
        /// False only for an OtherPipeComponentVariantVM whose product is Combined2Valves or
        /// Combined3Valves, and true in every other case, the other subclasses included. The cast
        /// assumes such a view model's product is an OtherPipeComponentProduct.
        /// </summary>
        public bool IsTechnicalDataTabVisible
        {
            get
            {
                if (this is OtherPipeComponentVariantVM)
                {
                    return ((MCDatabaseController.Models.Products.OtherPipeComponentProduct)this.PipeComponentProduct).DeviceType != MCDatabaseController.Models.Products.OtherPipeComponentProduct.ComponentDeviceType.Combined2Valves && ((MCDatabaseController.Models.Products.OtherPipeComponentProduct)this.PipeComponentProduct).DeviceType != MCDatabaseController.Models.Products.OtherPipeComponentProduct.ComponentDeviceType.Combined3Valves;
                }
                return true;
            }
        }

        public GarnoNex.ViewModels.GeneralViewModels.ThirdPartyPipingProductVM ThirdPartyPipingProductVM { get;  set; }

        /// <summary>
        /// Follows MainVM's flag, not the product's IsThirdPartyProduct(), which
        /// InitializeWithOriginalValues uses.
        /// </summary>
        public override bool IsThirdPartyPipingProductConnectorDataVisible
        {
            get
            {
                return this.mainVM.IsThirdPartyProduct;
            }
        }

        public bool IsPowerTabVisible { get => true; }
        public GarnoNex.ViewModels.GeneralViewModels.PowerSupplyVM PowerSupplyVM { get; set; }
        public GarnoNex.Utils.CRelayCommand ClearDpCurveRows { get; set; }

        /// <summary>
        /// Order matters: stored values are restored and change flags cleared first, then change
        /// checking is turned back on and the child view models are rebuilt so they wrap the
        /// restored data. The diagram is redrawn and validation flags are cleared before the
        /// current state is stored again as the new baseline for change tracking.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();
            this.checkChanges.IsDisableChangeChecking = false;
            this.SetVariantViewModels();
            this.MainVM.DiagramControl.DrawDiagram(this);
            this.ClearValidationErrors();
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
            this.CheckIfDpCurveButtonsEnabled();
            PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();
            // Here the third-party test uses the product model, while the constructor created
            // ThirdPartyPipingProductVM based on MainVM's flag.
            if (this.PipeComponentProduct.IsThirdPartyProduct())
            {
                this.ThirdPartyPipingProductVM.ReturnOriginalValues();
            }
        }

        /// <summary>
        /// Runs up to three checks in order, and each can overwrite ValidationErrors,
        /// checkChanges.IsValid and the save button style, so the last one to run wins; IsTabErrors
        /// stays true once set. Example: the second tab is selected and has Dp curve errors, so the
        /// error state is set. If the third tab is not selected and IsPowerTabValidationErrors is
        /// false, the power block is skipped. With no weight error, IsTabErrors keeps that error
        /// state.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            this.IsTabErrors = false;
            this.IsErrorsOutsideTabs = IsWeightNegativeError;

            if (this.IsSecondTabSelected)
            {
                if (this.IsHnDeviceDimDataValidationErrors || this.IsDpCurvesValidationErrors)
                {
                    this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    this.checkChanges.IsValid = false;
                    this.PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                    this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
                    this.IsTabErrors = true;
                }
                else
                {
                    this.ValidationErrors = string.Empty;
                    this.checkChanges.IsValid = true;
                    this.PressureTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                    this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
                }
            }
            // Power errors are applied even when the power tab is not the selected one.
            if (this.IsThirdTabSelected || this.IsPowerTabValidationErrors)
            {
                if (this.IsPowerTabValidationErrors)
                {
                    this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    this.checkChanges.IsValid = false;
                    this.PowerTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorTab");
                    this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
                    this.IsTabErrors = true;
                }
                else
                {
                    this.ValidationErrors = string.Empty;
                    this.checkChanges.IsValid = true;
                    this.PowerTabDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationOkTab");
                    this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
                }
            }

            // A negative weight forces the invalid state whatever the tabs reported; otherwise the
            // valid state is restored only when no tab set IsTabErrors.
            if (this.IsErrorsOutsideTabs)
            {
                this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                this.checkChanges.IsValid = false;
                this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("ValidationErrorButton");
            }
            else
            {
                if (!this.IsTabErrors) //Resets the value if the flag isn't set by the other tabs
                {
                    this.ValidationErrors = string.Empty;
                    this.MainVM.SaveButtonDynamicStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource("PMButton");
                    this.checkChanges.IsValid = true;
                }
            }
        }

        /// <summary>
        /// Looks only at the first row, enabling the clear button when its Dp or Qv text is
        /// non-empty; a null or empty collection leaves IsClearDpCurveRowEnabled unchanged.
        /// </summary>
        public void CheckIfDpCurveButtonsEnabled()
        {
            if (this.DpCurvesPipeComponentVMs != null)
            {
                if (this.DpCurvesPipeComponentVMs.Count > 0)
                {
                    if (this.DpCurvesPipeComponentVMs[0].Dp != string.Empty || this.DpCurvesPipeComponentVMs[0].Qv != string.Empty)
                    {
                        this.IsClearDpCurveRowEnabled = true;
                    }
                    else
                    {
                        this.IsClearDpCurveRowEnabled = false;
                    }
                }
            }
        }


        /// <summary>
        /// Each call replaces HnDeviceDimDataVM with a new instance over the current Variant and
        /// rebuilds every Dp curve row view model.
        /// </summary>
        public void SetVariantViewModels()
        {
            this.HnDeviceDimDataVM = new GarnoNex.ViewModels.GeneralViewModels.HnDeviceDimDataVM(this.mainVM, this.Variant, this.mainVM.CheckChanges);
            this.SetDpCurvesPipeComponentVMs();
        }

        /// <summary>
        /// Copies only the first row's Dp and Qv, as floats, into a new DpCurve and stores it
        /// through the "DpCurve" attribute view model. Later rows are not written, and at least one
        /// row must exist.
        /// </summary>
        public void UpdateVariantDpCurve()
        {
            var qpdAttributeViewModel = this.AttributeVMs["DpCurve"];
            var dpCurve = new MCDatabaseController.Models.OverridedMagiQpd.DpCurve();
            dpCurve.Dp = this.DpCurvesPipeComponentVMs[0].ADpCurvesPiping.DpAsFloat;
            dpCurve.Qv = this.DpCurvesPipeComponentVMs[0].ADpCurvesPiping.QvAsFloat;
            qpdAttributeViewModel.SetValue<object>(dpCurve, false);
        }

        /// <summary>
        /// Resets all three validation flags and then recomputes the summary, so the UI returns to
        /// the valid state unless IsWeightNegativeError is set.
        /// </summary>
        public void ClearValidationErrors()
        {
            this.IsHnDeviceDimDataValidationErrors = false;
            this.IsDpCurvesValidationErrors = false;
            this.IsPowerTabValidationErrors = false;
            this.CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Keeps the view model list in step with the variant's ADpCurvesPipings, leaving one row
        /// view model per model row and at least one row. When the model has no rows, one is built
        /// with 1, -999, -999 and the variant's diameter and added to both lists.
        /// </summary>
        protected void SetDpCurvesPipeComponentVMs()
        {
            this.DpCurvesPipeComponentVMs.Clear();
            if (this.PipeComponentVariant.ADpCurvesPipings.Count == 0)
            {
                MCDatabaseController.Models.OverridedMagiQpd.ADpCurvesPiping aDpCurvePiping = new MCDatabaseController.Models.OverridedMagiQpd.ADpCurvesPiping(1, -999, -999, this.PipeComponentVariant.GetDiameter());
                this.PipeComponentVariant.ADpCurvesPipings.Add(aDpCurvePiping);
                GarnoNex.ViewModels.GeneralViewModels.DpCurvesPipeComponentVM dpCurvesPipeComponentVM = new GarnoNex.ViewModels.GeneralViewModels.DpCurvesPipeComponentVM(aDpCurvePiping, this, this.checkChanges);
                this.DpCurvesPipeComponentVMs.Add(dpCurvesPipeComponentVM);
            }
            else
            {
                foreach (var aDpCurvesPiping in PipeComponentVariant.ADpCurvesPipings)
                {
                    GarnoNex.ViewModels.GeneralViewModels.DpCurvesPipeComponentVM dpCurvesPipeComponentVM = new GarnoNex.ViewModels.GeneralViewModels.DpCurvesPipeComponentVM(aDpCurvesPiping, this, this.checkChanges);
                    this.DpCurvesPipeComponentVMs.Add(dpCurvesPipeComponentVM);
                }
            }
            this.NotifyPropertyChanged("DpCurvesPipeComponentVMs");
        }

        /// <summary>
        /// Removes the stored DpCurve value and every row, then leaves one row built with 1, -999,
        /// -999 and the variant's diameter. That row is wrapped in a view model only, so the
        /// variant's ADpCurvesPipings list stays empty here. Change tracking, the error flag, the
        /// summary and the button state are then refreshed in that order.
        /// </summary>
        protected void ClearDpCurveRowsCmdExecute()
        {
            this.PipeComponentVariant.Attributes["DpCurve"].SetValue<object>(null);
            this.DpCurvesPipeComponentVMs.Clear();
            ((MCDatabaseController.Models.Variants.PipeComponentVariant)this.Variant).ADpCurvesPipings.Clear();

            GarnoNex.ViewModels.GeneralViewModels.DpCurvesPipeComponentVM dpCurvesPipeComponentVM = new GarnoNex.ViewModels.GeneralViewModels.DpCurvesPipeComponentVM( new MCDatabaseController.Models.OverridedMagiQpd.ADpCurvesPiping(1, -999, -999, this.PipeComponentVariant.GetDiameter()),  this, this.checkChanges);
            this.DpCurvesPipeComponentVMs.Add(dpCurvesPipeComponentVM);
            this.checkChanges.CheckAttributeChanges(); //To get qpd changes tracking
            this.IsDpCurvesValidationErrors = false;
            this.CheckSummaryValidationErrors();
            this.CheckIfDpCurveButtonsEnabled();
        }

}
}
