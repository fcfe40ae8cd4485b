using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.QbaseHandlers;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// This View Model class gets as parameter the product that creates and checks the selected variant.
    /// </summary>
    public class SubstationVariantVM : VariantVM
    {
        private MainVM mainVM;
        private CheckChanges checkChanges;
        private ProductVM productVM;

        /// <summary>
        ///  Initializes a new instance of the <see cref="SubstationVariantVM"/> class.
        /// </summary>
        /// <param name="productVM">The product VM</param>
        /// <param name="mainVM">The main VM</param>
        public SubstationVariantVM(ProductVM productVM, MainVM mainVM)
            : base(null, mainVM)
        {          
            checkChanges = mainVM.CheckChanges;
            this.mainVM = mainVM;
            this.productVM = productVM;
            this.SubstationProduct = (SubstationProduct)productVM.Product;                    

            this.ClearDpCurve = new CRelayCommand(param => this.ClearSubstationDpCurveCmdExecute());
            // The command parameter is unboxed directly as short. A boxed int or a string from the
            // view throws InvalidCastException, so bindings must pass a short.
            this.ClearQpdPipeConnectionInfo = new CRelayCommand(param => this.ClearSubstationQpdPipeConnectionInfoCmdExecute((short)param));

            VariantFactory variantFactory = new VariantFactory();

            // Add a new Variant
            this.Variant = variantFactory.GetVariantTemplate(5460808u, this.SubstationProduct, null);

            this.SetAttributeVMs();
            this.Variant.Dimensions = this.SubstationProduct.Dimensions;
            this.SetDimensionVMs();
            this.PowerSupplyVM = new PowerSupplyVM(this);

            // This creates WnDpCurveVM. CheckIfClearAvailable dereferences it, so this call must
            // come first.
            this.SetVariantViewModels();

            // Check if the product has DP curve data, so if "Clear table" should be enabled/disabled
            this.CheckIfClearAvailable();

            // The pipe connection collections are filled only for the ConnId19 device type. For
            // other types they stay null, and the validation code checks for that.
            if (IsConnId19)
            {
                var qmdMappedPipeConnects = new Dictionary<int, (string name, string description)>();

                // To get translated names of connection ids for Pipe connection to QMD mapping tab and Pipe connection to QMD technical data
                productVM.Product.GetMappedParameterNamesOfQmdConnectors(ref qmdMappedPipeConnects);

                var catalogPipeConnections = new List<QpdPipeConnectionInfo>();

                // A null attribute leaves both pipe connection collections unset.
                if (SubstationProduct.Attributes["qpdPipeConnectionInfo"].Value != null)
                {
                    // Get technical data
                    var catalogPipeConnects = FillPipeConnectorsForTechnicalData(((object[])SubstationProduct.Attributes["qpdPipeConnectionInfo"].Value));
                    var qmdPipeConInfoVms = new ObservableCollection<QpdPipeConnectionInfoVM>();

                    foreach (var conInfo in catalogPipeConnects)
                    {
                        var localName = string.Empty;

                        try
                        {
                            // Does product sizing data contain translations?
                            localName = qmdMappedPipeConnects.Where(n => n.Key == conInfo.ConnId).FirstOrDefault().Value.name;
                        }
                        catch (Exception)
                        {
                            // If the lookup throws, the id text is used, which leaves the title
                            // unchanged after the Replace below.
                            localName = conInfo.ConnId.ToString();
                        }

                        qmdPipeConInfoVms.Add(new QpdPipeConnectionInfoVM(checkChanges, this)
                        {
                            ConnID = conInfo.ConnId,
                            DN = conInfo.Dn,
                            FunctionID = conInfo.FunctionId,
                            SubItemID = conInfo.SubItemId,
                            QvRef = conInfo.QvRef.ToString(),
                            DpRef = conInfo.DpRef.ToString(),
                            ConnTitle = MCCommonUtils.IsNullOrEmpty(localName) ? conInfo.ConnTitle : conInfo.ConnTitle.Replace(conInfo.ConnId.ToString(), localName)
                        });
                    }

                    this.PipeConnectionsForTechnicalData = qmdPipeConInfoVms;

                    // The same attribute array is read again, this time unfiltered, to build the
                    // mapping list. Only the range check below limits it.
                    foreach (QpdPipeConnectionInfo cqpd in ((object[])SubstationProduct.Attributes["qpdPipeConnectionInfo"].Value))
                    {
                        // Only connection ids strictly between 300 and 330 go to the mapping list.
                        // The bounds are exclusive, so 301 to 329 pass and 300 and 330 do not.
                        if (300 < ((CqpdPipeConnectionInfo)cqpd).connId && ((CqpdPipeConnectionInfo)cqpd).connId < 330)
                        {
                            catalogPipeConnections.Add(cqpd);
                        }
                    }
                    var pipeConnects = FillPipeConnectorsForMapping(catalogPipeConnections.ToArray());

                    var qmdPipeConnectors = new ObservableCollection<QpdPipeConnectionInfoVM>();

                    foreach (var conInfo in pipeConnects)
                    {
                        var localName = string.Empty;

                        try
                        {
                            // Does product sizing data contain translations?
                            localName = qmdMappedPipeConnects.Where(n => n.Key == conInfo.ConnId).FirstOrDefault().Value.name;                            
                        }
                        catch (Exception)
                        {
                            localName = conInfo.ConnId.ToString();
                        }

                        qmdPipeConnectors.Add(new QpdPipeConnectionInfoVM(checkChanges, this)
                        {
                            ConnIdLabel = MCCommonUtils.IsNullOrEmpty(localName) ? conInfo.ConnId.ToString() : localName,                            
                            ConnID = conInfo.ConnId,
                            DN = conInfo.Dn,
                            FunctionID = conInfo.FunctionId,
                            SubItemID = conInfo.SubItemId,
                            QvRef = conInfo.QvRef.ToString(),
                            DpRef = conInfo.DpRef.ToString()
                        });
                    }
                    this.PipeConnectionsForMapping = qmdPipeConnectors;
                }                
            }
        }

        /// <summary>
        /// Fills QPD pipe connections for mapping.
        /// </summary>
        /// <param name="qpdPipeConnectionInfos">Pipe connections as array</param>
        /// <returns>Pipe connections as ObservableCollection</returns>
        private ObservableCollection<PipeConnection> FillPipeConnectorsForMapping(QpdPipeConnectionInfo[] qpdPipeConnectionInfos)
        {
            ObservableCollection<PipeConnection> pipeConnections = new ObservableCollection<PipeConnection>();

            foreach (QpdPipeConnectionInfo conInfo in qpdPipeConnectionInfos)
            {
                PipeConnection pipeConnection = new PipeConnection();
                pipeConnection.ConnId = ((CqpdPipeConnectionInfo)conInfo).connId;
                pipeConnection.Dn = ((CqpdPipeConnectionInfo)conInfo).dn;
                pipeConnection.DpRef = ((CqpdPipeConnectionInfo)conInfo).dpRef;
                pipeConnection.FunctionId = ((CqpdPipeConnectionInfo)conInfo).functionId;
                pipeConnection.QvRef = ((CqpdPipeConnectionInfo)conInfo).qvRef;
                pipeConnection.Reserved1 = ((CqpdPipeConnectionInfo)conInfo).reserved1;
                pipeConnection.Reserved2 = ((CqpdPipeConnectionInfo)conInfo).reserved2;
                pipeConnection.SubItemId = ((CqpdPipeConnectionInfo)conInfo).subItemId;
                pipeConnections.Add(pipeConnection);
            }

            return pipeConnections;
        }

        /// <summary>
        /// Fills pipe connections for technical data.
        /// </summary>
        /// <param name="qpdPipeConnectionInfos">Pipe connections as array</param>
        /// <returns>Pipe connections as ObservableCollection</returns>
        private ObservableCollection<PipeConnection> FillPipeConnectorsForTechnicalData(object[] qpdPipeConnectionInfos)
        {
            ObservableCollection<PipeConnection> pipeConnections = new ObservableCollection<PipeConnection>();

            // The foreach casts each element of the object array to QpdPipeConnectionInfo. Any
            // element of another type throws InvalidCastException here.
            foreach (QpdPipeConnectionInfo conInfo in qpdPipeConnectionInfos)
            {
                // Ignore pressure points
                if (0 < ((CqpdPipeConnectionInfo)conInfo).subItemId && ((CqpdPipeConnectionInfo)conInfo).subItemId < 100) { continue; }

                // Ignore other data
                if (300 >= ((CqpdPipeConnectionInfo)conInfo).connId || 330 <= ((CqpdPipeConnectionInfo)conInfo).connId) { continue; }

                // An empty title means no rule below matched, and line 224 then drops the entry.
                var connTitle = string.Empty;
                // The title rules run in order and do not stop at the first match, so a later
                // match overwrites an earlier one. The ranges and function ids differ between
                // rules, so at most one of them matches. For example, sub-item 300 with function
                // 40 gives the cooling title "…(connId)".
                if (((CqpdPipeConnectionInfo)conInfo).subItemId == 300)
                {
                    if (((CqpdPipeConnectionInfo)conInfo).functionId == 40 || ((CqpdPipeConnectionInfo)conInfo).functionId == 41)
                    {
                        connTitle = string.Format("{0} ({1})", App.LocalStr("PipeConInfo_CoolingSupplyInlet"), ((CqpdPipeConnectionInfo)conInfo).connId);
                    }
                }
                // With sub-item ids 301 to 329, function 43 gives the heating title. Function 44
                // in the same range is handled by the next rule.
                if (300 < ((CqpdPipeConnectionInfo)conInfo).subItemId && ((CqpdPipeConnectionInfo)conInfo).subItemId < 330)
                {
                    if (((CqpdPipeConnectionInfo)conInfo).functionId == 43)
                    {
                        connTitle = string.Format("{0} ({1})", App.LocalStr("PipeConInfo_HeatingSupplyInlet"), ((CqpdPipeConnectionInfo)conInfo).connId);
                    }
                }
                if (300 < ((CqpdPipeConnectionInfo)conInfo).subItemId && ((CqpdPipeConnectionInfo)conInfo).subItemId < 330)
                {
                    if (((CqpdPipeConnectionInfo)conInfo).functionId == 44)
                    {
                        connTitle = string.Format("{0} ({1})", App.LocalStr("PipeConInfo_CirculationSupplyInlet"), ((CqpdPipeConnectionInfo)conInfo).connId);
                    }
                }
                // Sub-item ids 101 to 129 with functions 10, 12 or 14 get the hydronic title.
                // Sub-item ids 201 to 229 with functions 20, 22 or 24 get the same title.
                if (100 < ((CqpdPipeConnectionInfo)conInfo).subItemId && ((CqpdPipeConnectionInfo)conInfo).subItemId < 130)
                {
                    if (((CqpdPipeConnectionInfo)conInfo).functionId == 10 || ((CqpdPipeConnectionInfo)conInfo).functionId == 12 ||
                        ((CqpdPipeConnectionInfo)conInfo).functionId == 14)
                    {
                        connTitle = string.Format("{0} ({1})", App.LocalStr("PipeConInfo_HydronicSupplyInlet"), ((CqpdPipeConnectionInfo)conInfo).connId);
                    }
                }
                if (200 < ((CqpdPipeConnectionInfo)conInfo).subItemId && ((CqpdPipeConnectionInfo)conInfo).subItemId < 230)
                {
                    if (((CqpdPipeConnectionInfo)conInfo).functionId == 20 || ((CqpdPipeConnectionInfo)conInfo).functionId == 22 ||
                        ((CqpdPipeConnectionInfo)conInfo).functionId == 24)
                    {
                        connTitle = string.Format("{0} ({1})", App.LocalStr("PipeConInfo_HydronicSupplyInlet"), ((CqpdPipeConnectionInfo)conInfo).connId);
                    }
                }
                // Entries that match no title rule never reach the technical data list, so that
                // list can be shorter than the attribute array.
                if (connTitle == string.Empty) { continue; }

                PipeConnection pipeConnection = new PipeConnection();
                pipeConnection.ConnTitle = connTitle;
                pipeConnection.ConnId = ((CqpdPipeConnectionInfo)conInfo).connId;
                pipeConnection.Dn = ((CqpdPipeConnectionInfo)conInfo).dn;
                pipeConnection.DpRef = ((CqpdPipeConnectionInfo)conInfo).dpRef;
                pipeConnection.FunctionId = ((CqpdPipeConnectionInfo)conInfo).functionId;
                pipeConnection.QvRef = ((CqpdPipeConnectionInfo)conInfo).qvRef;
                pipeConnection.Reserved1 = ((CqpdPipeConnectionInfo)conInfo).reserved1;
                pipeConnection.Reserved2 = ((CqpdPipeConnectionInfo)conInfo).reserved2;
                pipeConnection.SubItemId = ((CqpdPipeConnectionInfo)conInfo).subItemId;
                pipeConnections.Add(pipeConnection);
            }

            return pipeConnections;
        }

        /// <summary>
        /// Gets or sets the Substation product.
        /// </summary>
        /// <value>
        /// The Substation product.
        /// </value>
        public SubstationProduct SubstationProduct { get; set; }

        /// <summary>
        /// Gets or sets the list header (article code).
        /// </summary>
        public override string ListHeader
        {
            // The header is the article code attribute of this variant.
            get { return AttributeVMs["ProductCodeALL"].GetValue<string>(); }
            set 
            {                
                // The new value is also written to the product view model, so the product-level
                // article code stays equal to the variant header.
                AttributeVMs["ProductCodeALL"].SetValue<string>(value, false);
                this.NotifyPropertyChanged("ListHeader");                
                productVM.AttributeVMs["ProductCodeALL"].SetValue<string>(value, false);
            }
        }

        /// <summary>
        /// Gets a value indicating whether edit (modify) is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if edit (modify) enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEditEnabled
        {
            get { return this.productVM.IsEditEnabled; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether clear is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if clear enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsClearEnabled
        {
            get { return this.PropertyValue(() => this.IsClearEnabled); }
            set { this.SetPropertyValue(() => this.IsClearEnabled, value); }
        }       

        /// <summary>
        /// Gets or sets the wn DP curve view model.
        /// </summary>
        /// <value>
        /// The wn DP curve view model.
        /// </value>
        public WnDpCurveVM WnDpCurveVM
        {
            get { return this.PropertyValue(() => this.WnDpCurveVM); }
            set { this.SetPropertyValue(() => this.WnDpCurveVM, value); }
        }

        /// <summary>
        /// Gets or sets the QPD pipe connection info view model for mapping.
        /// </summary>
        /// <value>
        /// The QPD pipe connection info view model for mapping.
        /// </value>
        public ObservableCollection<QpdPipeConnectionInfoVM> PipeConnectionsForMapping
        {
            get { return this.PropertyValue(() => this.PipeConnectionsForMapping); }
            set 
            { 
                this.SetPropertyValue(() => this.PipeConnectionsForMapping, value);
                // A change notification is raised explicitly after SetPropertyValue, so bindings
                // refresh even when the same collection instance is assigned again.
                this.NotifyPropertyChanged("PipeConnectionsForMapping");
            }
        }

        /// <summary>
        /// Gets or sets the QPD pipe connection info view model for technical data.
        /// </summary>
        /// <value>
        /// The QPD pipe connection info view model for technical data.
        /// </value>
        public ObservableCollection<QpdPipeConnectionInfoVM> PipeConnectionsForTechnicalData
        {
            get { return this.PropertyValue(() => this.PipeConnectionsForTechnicalData); }
            set
            {
                this.SetPropertyValue(() => this.PipeConnectionsForTechnicalData, value);
                this.NotifyPropertyChanged("PipeConnectionsForTechnicalData");
            }
        }

        /// <summary>
        /// Gets or sets the QPD pipe connection info view model.
        /// </summary>
        /// <value>
        /// The QPD pipe connection info view model.
        /// </value>
        public ObservableCollection<QpdPipeConnectionInfoVM> PipeConnections
        {
            get { return this.PropertyValue(() => this.PipeConnections); }
            set
            {
                this.SetPropertyValue(() => this.PipeConnections, value);               
                this.NotifyPropertyChanged("PipeConnections");
            }
        }

        public PowerSupplyVM PowerSupplyVM { get; set; }

        public bool IsWater
        {
            get { return this.SubstationProduct.IsWater; }
        }

        public bool IsConnId19
        {
            get { return this.SubstationProduct.SubstationDeviceType == SubstationProduct.DeviceType.ConnId19; }
        }

        public bool IsConnId19FeatureEnabled
        {
            // This flag requires both the ConnId19 device type and the application setting, while
            // IsConnId19 checks only the device type.
            get { return this.SubstationProduct.SubstationDeviceType == SubstationProduct.DeviceType.ConnId19 && Properties.Settings.Default.IsConnId19Enabled; }
        }

        public bool IsDpCurvesValidationErrors { get; set; }
        public bool IsSubItemValidationErrors { get; set; }

        /// <summary>
        /// Gets or sets the clear DP curve command.
        /// </summary>
        /// <value>
        /// The clear DP curve command.
        /// </value>
        public CRelayCommand ClearDpCurve { get; set; }

        /// <summary>
        /// Gets or sets the clear QPD pipe connection info command.
        /// </summary>
        /// <value>
        /// The clear QPD pipe connection info command.
        /// </value>
        public CRelayCommand ClearQpdPipeConnectionInfo { get; set; }

        /// <summary>
        /// Initializes the values stored in this Variant View Model instance.
        /// </summary>
        /// <remarks>
        /// All properties of this class that have data stored in them are actually wrappers
        /// around the properties and fields of the Control classes. In case of issues the data of
        /// those classes might not correspond the data of this instance.
        /// To fix this issue, all the View Model classes inherited from Variant View Model need to also override
        /// this class with their own implementation which might differ from this one.
        /// </remarks>
        public override void InitializeWithOriginalValues()
        {
            // Change checking is switched off while values are restored, so the revert itself is
            // not recorded as a user change.
            this.checkChanges.IsDisableChangeChecking = true;
            this.checkChanges.ClearOverallChanges();
            this.checkChanges.ReturnToOriginalValues();
            this.checkChanges.IsDisableChangeChecking = false;
            // The curve view model is rebuilt so it reads the restored attribute values.
            this.SetVariantViewModels();

            // This selects the first variant entry and assumes VariantLightVMs is not empty.
            this.MainVM.CurrentProductVM.CurrentVariantLightVM = this.MainVM.CurrentProductVM.VariantLightVMs[0];

            // The originals are stored again after the revert, so later change comparisons start
            // from the restored state.
            this.checkChanges.StoreOriginalProductValues();
            this.checkChanges.StoreOriginalVariantValues();
            this.checkChanges.CheckAttributeChanges();

            // When revert button changes the values of the Control classes of the electrical connection tab, 
            // the quantity calculations must be notified
            this.PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();
        }

        /// <summary>
        /// Used to show a certain tab of the pop-up window to the user.
        /// </summary>
        /// <param name="nextTab">The index of the tab that will be selected.</param>
        /// <remarks>
        /// The 'nextTab' parameter can be '-1' which means that the first tab that is found
        /// to have validation errors will be selected or, if there are no validation errors, the
        /// summary tab will be selected.
        /// The 'nextTab' parameter can also be of another value which means that the tab with the corresponding
        /// index will be selected.
        /// </remarks>
        public override void SelectStartingTab(int nextTab)
        {
            base.SelectStartingTab(nextTab);
            // When the ConnId19 feature is off and the product is not water, the second tab is not
            // used. If it is selected, the dimensions tab is shown instead.
            if (!this.IsConnId19FeatureEnabled && !this.IsWater)
            {
                if ((this.IsSecondTabSelected))
                {
                    this.IsDimensionsTabSelected = true;
                }
            }
        }

        /// <summary>
        /// This is Selected Variant changed event handler.
        /// </summary>
        public override void OnVariantChange()
        {
            base.OnVariantChange();
            this.SetVariantViewModels();
        }

        /// <summary>
        /// Checks the summary validation errors.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            // The error flags are reset on every run. Only the blocks below set them again.
            this.IsTabErrors = false;
            this.IsErrorsOutsideTabs = this.IsWeightNegativeError;

            // Each block handles only the selected tab and overwrites ValidationErrors, IsValid
            // and the save button style. IsTabErrors is the only value that persists across
            // blocks, and the final block decides the outcome.
            if (this.IsDimensionsTabSelected)
            {
                IsSubItemValidationErrors = false;
                if (PipeConnectionsForMapping != null)
                    foreach (var conInfo in PipeConnectionsForMapping)
                    {
                        // Any non-empty sub-item message on a mapping row marks the dimensions tab
                        // as invalid.
                        if (conInfo.SubItemValidationErrors != string.Empty)
                            IsSubItemValidationErrors = true;
                    }

                if (IsSubItemValidationErrors)
                {
                    // The collected messages are gathered here, but the tooltip shows only the
                    // generic localized text.
                    var validationErrors = string.Empty;
                    if (PipeConnectionsForMapping != null)
                        foreach (var conInfo in PipeConnectionsForMapping)
                        {
                            validationErrors += conInfo.SubItemValidationErrors;
                        }

                    this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    this.checkChanges.IsValid = false;
                    this.DimensionTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                    this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                    this.IsTabErrors = true;
                }
                else
                {
                    this.ValidationErrors = string.Empty;
                    this.checkChanges.IsValid = true;
                    this.DimensionTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                    this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                }
            }

            if (this.IsSecondTabSelected)
            {
                if (IsDpCurvesValidationErrors)
                {
                    this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    this.checkChanges.IsValid = false;
                    this.PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                    this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
                    this.IsTabErrors = true;
                }
                else
                { 
                    this.ValidationErrors = string.Empty;
                    this.checkChanges.IsValid = true;
                    this.PressureTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                    this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                }
            }

            if (this.IsThirdTabSelected || this.IsPowerTabValidationErrors)
            {
                if (this.IsPowerTabValidationErrors)
                {
                    this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                    this.checkChanges.IsValid = false;
                    this.PowerTabDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorTab");
                    this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");                    
                    this.IsTabErrors = true;
                }
                else
                {
                    this.ValidationErrors = string.Empty;
                    this.checkChanges.IsValid = true;
                    this.PowerTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
                    this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                }
            }

            // Errors outside the tabs override any tab result and disable saving. Otherwise the
            // state is reset to valid only when no tab reported errors.
            if (this.IsErrorsOutsideTabs)
            {
                this.ValidationErrors = App.LocalStr("Tooltip_ValidationErrors");
                this.checkChanges.IsValid = false;
                this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("ValidationErrorButton");
            }
            else if (!this.IsTabErrors)
            {
                this.ValidationErrors = string.Empty;
                this.MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource("PMButton");
                this.checkChanges.IsValid = true;
            }

        }

        /// <summary>
        /// Check whether the "Clear Table" button should be enabled or not
        /// </summary>
        public void CheckIfClearAvailable()
        {
            // Clearing is enabled when either Dp or Qv holds text. Both properties must be
            // non-null here, because Equals is called on them.
            if (WnDpCurveVM.Dp.Equals(string.Empty) && WnDpCurveVM.Qv.Equals(string.Empty))
            {
                this.IsClearEnabled = false;
                
            }
            else
                this.IsClearEnabled = true;
        }

        /// <summary>
        /// Sets the variant view models.
        /// </summary>
        private void SetVariantViewModels()
        {
            var wnDpCurveVM = new WnDpCurveVM(this, mainVM.CheckChanges);
            this.WnDpCurveVM = wnDpCurveVM;            
        }

        /// <summary>
        /// Execution of clear DP curve command.
        /// </summary>
        private void ClearSubstationDpCurveCmdExecute()
        {
            // Both the curve attribute and the device dimension data are cleared before a new
            // curve view model is built from the now-empty attributes.
            this.SubstationProduct.Attributes["WnDpCurve"].SetValue<object>(null);
            this.SubstationProduct.Attributes["WnDeviceDimData"].SetValue<object>(null);
            var wnDpCurveVM = new WnDpCurveVM(this, checkChanges);
            this.WnDpCurveVM = wnDpCurveVM;
            this.CheckIfClearAvailable();
            // Running the change check after the clear marks the variant as modified.
            this.checkChanges.CheckAttributeChanges();
        }

        /// <summary>
        /// Execution of clear QPD pipe connection info command.
        /// </summary>
        private void ClearSubstationQpdPipeConnectionInfoCmdExecute(short connId)
        {
            // If the attribute is null, nothing is cleared, but the clear state and changes are
            // still rechecked.
            if (this.SubstationProduct.Attributes["qpdPipeConnectionInfo"].Value != null)
            {
                ((CqpdPipeConnectionInfo)((QpdPipeConnectionInfo[])this.SubstationProduct.Attributes["qpdPipeConnectionInfo"].Value).Where(
                    p => ((CqpdPipeConnectionInfo)p).connId == connId).FirstOrDefault()).dpRef = 0;
                ((CqpdPipeConnectionInfo)((QpdPipeConnectionInfo[])this.SubstationProduct.Attributes["qpdPipeConnectionInfo"].Value).Where(
                    p => ((CqpdPipeConnectionInfo)p).connId == connId).FirstOrDefault()).qvRef = 0;

                // The matching technical data row is updated to the string "0", so the view shows
                // the cleared references without being rebuilt.
                this.PipeConnectionsForTechnicalData.Where(
                    p => p.ConnID == connId).FirstOrDefault().DpRef = "0";
                this.PipeConnectionsForTechnicalData.Where(
                    p => p.ConnID == connId).FirstOrDefault().QvRef = "0";
            }

            this.CheckIfClearAvailable();
            this.checkChanges.CheckAttributeChanges();
        }
    }
}
