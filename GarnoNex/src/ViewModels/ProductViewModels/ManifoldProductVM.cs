/*
 * Binds a manifold product's valve type and valve position to paired radio-button booleans and
 * applies the side effects of a valve type change. Setting a boolean to true writes the enum
 * through ValveType or ValvePosition and notifies its partner, so the other button clears.
 * Changing an existing valve type while change checking is enabled first asks for confirmation.
 * After that, OnManifoldValveTypeChange rewrites the product's pressure-loss curves and dimension
 * data, refreshes the current variant view model, saves through MainVM and redraws the diagram.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using GarnoNex.Views.GeneralViews;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Utils;
using System.Collections.Generic;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class ManifoldProductVM : ProductVM
    {
        #region Constructors
        public ManifoldProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {
            // Null for any other product type. OnManifoldValveTypeChange and
            // IsTwoWayManifoldWithBalancingValve read attributes through it, while the other
            // members cast Product directly.
            ManifoldProduct = product as ManifoldProduct;
        }
        #endregion

        #region Properties

        public ManifoldProduct ManifoldProduct { get; set; }

        public ManifoldProduct.ValveTypes ValveType
        {
            get { return ((ManifoldProduct)Product).ValveType; }
            set
            {
                if (ValveType != value)
                {
                    // The dialog and the curve rewrite happen only when change checking is enabled
                    // and a valve type other than NONE is already set. Otherwise, as on a first
                    // assignment, the value is stored without asking. A cancelled dialog keeps the
                    // old type.
                    if (!CheckChanges.IsDisableChangeChecking && ValveType != ManifoldProduct.ValveTypes.NONE)
                    {
                        ConfirmRemoveDialogV confirmRemoveDialog = new ConfirmRemoveDialogV(ConfirmQuestion.CHANGE_VALVE, true);
                        MainVM.PositionDialog(confirmRemoveDialog);
                        confirmRemoveDialog.ShowDialog();
                        if (confirmRemoveDialog.DialogResult != null && confirmRemoveDialog.DialogResult.Value)
                        {
                            ((ManifoldProduct)Product).ValveType = value;
                            // The product is updated before OnManifoldValveTypeChange runs,
                            // because that method switches on the ValveType getter, which reads
                            // the product.
                            this.SetPropertyValue(() => ValveType, value);
                            OnManifoldValveTypeChange();
                        }
                    }
                    else
                    {
                        ((ManifoldProduct)Product).ValveType = value;
                        this.SetPropertyValue(() => ValveType, value);
                    }
                }
            }
        }

        public ManifoldProduct.ValvePositions ValvePosition
        {
            get { return ((ManifoldProduct)Product).ValvePosition; }
            set
            {
                ((ManifoldProduct)Product).ValvePosition = value;
                if (!CheckChanges.IsDisableChangeChecking)
                {
                    CheckChanges.CheckAttributeChanges();
                }
            }
        }

        public bool IsStopValve
        {
            get { return ValveType == ManifoldProduct.ValveTypes.STOP; }
            set
            {
                // Writing false only raises the notification. A true value goes through the
                // ValveType setter, so the confirmation dialog can still reject it, and the getter
                // then keeps reporting the old type.
                this.SetPropertyValue(() => IsStopValve, value);
                if (value)
                {
                    ValveType = ManifoldProduct.ValveTypes.STOP;
                    this.NotifyPropertyChanged(() => IsBalancingValve);
                }
            }
        }

        public bool IsBalancingValve
        {
            get { return ValveType == ManifoldProduct.ValveTypes.BALANCING; }
            set
            {
                this.SetPropertyValue(() => IsBalancingValve, value);
                if (value)
                {
                    ValveType = ManifoldProduct.ValveTypes.BALANCING;
                    this.NotifyPropertyChanged(() => IsStopValve);
                }
            }
        }

        public bool IsValvePositionReturn
        {
            get { return ValvePosition == ManifoldProduct.ValvePositions.RETURN; }
            set
            {
                // Same pairing as the valve type buttons, but without a dialog.
                this.SetPropertyValue(() => IsValvePositionReturn, value);
                if (value)
                {
                    ValvePosition = ManifoldProduct.ValvePositions.RETURN;
                    this.NotifyPropertyChanged(() => IsValvePositionSupply);
                }
            }
        }

        public bool IsValvePositionSupply
        {
            get { return ValvePosition == ManifoldProduct.ValvePositions.SUPPLY; }
            set
            {
                this.SetPropertyValue(() => IsValvePositionSupply, value);
                if (value)
                {
                    ValvePosition = ManifoldProduct.ValvePositions.SUPPLY;
                    this.NotifyPropertyChanged(() => IsValvePositionReturn);
                }
            }
        }

        public bool IsTwoWayManifoldWithBalancingValve
        {
            // The getter always recomputes from the product, so a value passed to the setter is
            // not what the getter later returns; OnManifoldValveTypeChange assigns the property to
            // itself after a type change.
            get { return ManifoldProduct.IsTwoWayManifold() && ValveType == ManifoldProduct.ValveTypes.BALANCING; }
            set { this.SetPropertyValue(() => IsTwoWayManifoldWithBalancingValve, value); }
        }



        #endregion

        #region Methods

        /// <summary>
        /// Returns 1 without making changes when the product class ID is not the one handled here.
        /// Returns -1 after logging an error when a required attribute is missing, and 0 after
        /// updating, saving and redrawing.
        /// </summary>
        public int OnManifoldValveTypeChange()
        {
            if (Product.ClassID != 4607304U)
                return 1;

            ManifoldVariantVM currentVariantVM = (ManifoldVariantVM)CurrentVariantVM;

            ProductAttribute branchPressureLossAttr, dpCurvesManifoldArray, deviceDimDataAttr;

            ManifoldProduct.TryGetAttribute(MCCommonUtils.GetName(() => ManifoldProduct.BranchPressureLossInstance), out branchPressureLossAttr);
            ManifoldProduct.TryGetAttribute(MCCommonUtils.GetName(() => ManifoldProduct.DpCurvesManifoldArray), out dpCurvesManifoldArray);
            ManifoldProduct.TryGetAttribute(MCCommonUtils.GetName(() => ManifoldProduct.HvacHmGTDeviceDimData), out deviceDimDataAttr);

            //These attributes should never be null,but just in case: 
            if (branchPressureLossAttr == null || dpCurvesManifoldArray == null || deviceDimDataAttr == null)
            {
                MainVM.ErrorH.AddError(new PException("Some attributes are missing for manifold"));
                return -1;
            }

            // Func is set on this object below, so each valve type leaves its own code in the
            // dimension data: 10 for STOP and 20 for BALANCING.
            HnDeviceDimData hvacHmGTDeviceDimData = (HnDeviceDimData)deviceDimDataAttr.GetValue<object>();

            switch (ValveType)
            {
                case ManifoldProduct.ValveTypes.STOP:
                    // Stop valve: the manifold curve gets a single DpCurve with Qv and Dp of -999,
                    // branch losses are set to null, and the piping curve list is emptied before
                    // the variant view models are rebuilt.
                    dpCurvesManifoldArray.SetValue<object>(new DpCurve()
                    {
                        Qv = -999,
                        Dp = -999
                    });
                    branchPressureLossAttr.SetValue<object[]>(null);
                    ((ManifoldProduct)Product).ADpCurvesPipingList.Clear();
                    if (currentVariantVM != null)
                        currentVariantVM.SetVariantViewModels();
                    hvacHmGTDeviceDimData.Func = 10;
                    if (currentVariantVM != null)
                        currentVariantVM.CheckIfDpCurveButtonsEnabled();
                    break;
                case ManifoldProduct.ValveTypes.BALANCING:
                    // Balancing valve: branch losses start empty and the manifold curve is cleared
                    // before the list is rebuilt from branchPressureLossAttr.
                    List<ADpCurves> pipes = new List<ADpCurves>();
                    branchPressureLossAttr.SetValue<object[]>(pipes.ToArray());
                    dpCurvesManifoldArray.SetValue<object>(null);
                    ((ManifoldProduct)Product).ADpCurvesManifoldArrayToList(branchPressureLossAttr);
                    if (currentVariantVM != null)
                        currentVariantVM.SetVariantViewModels();
                    // After the rebuild, the ADp curve buttons are checked rather than the Dp
                    // curve buttons used for STOP.
                    hvacHmGTDeviceDimData.Func = 20;
                    if (currentVariantVM != null)
                        currentVariantVM.CheckIfADpCurvesButtonsEnabled();
                    break;
            }
            IsTwoWayManifoldWithBalancingValve = IsTwoWayManifoldWithBalancingValve;

            // The save runs for either valve type; the diagram redraws only when MainVM's current
            // product has a selected variant.
            MainVM.SaveChangesCmdExecute(99);
            if (MainVM.CurrentProductVM.CurrentVariantVM != null)
                MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
            return 0;
        }

        /// <summary>
        /// Reassigns true to whichever position is already set. This reruns its setter, so
        /// ValvePosition is written, the change check runs and the partner button is notified.
        /// Nothing happens when neither position matches.
        /// </summary>
        public void SetSupplyReturn()
        {
            if (IsValvePositionSupply)
            {
                IsValvePositionSupply = true;
            }
            if (IsValvePositionReturn)
            {
                IsValvePositionReturn = true;
            }
        }
        #endregion
    }
}
