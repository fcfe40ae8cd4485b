/*
 * Lets the UI edit a pump product's type and save it together with the affected attributes. The
 * edited type lives in a field that is loaded lazily from the product on first read and reset from
 * the product during initialization. Setting the type marks CheckChanges.IsPumpTypeModified when
 * it differs from the stored type. SavePumpType writes the field back to the product; when either
 * the old or the new type is Undefined, it first asks for confirmation, reloads the product and
 * also saves the variants' curve and point attributes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Views;
using GarnoNex.Views.GeneralViews;
using MCDatabaseController;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using Product = MCDatabaseController.Models.Product;

namespace GarnoNex.ViewModels.ProductViewModels
{
    class PumpProductVM : ProductVM
    {
        private PumpProduct pumpProduct;
        private PumpType pumpType;
 
        #region Constructor
        public PumpProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
            // The as-cast leaves pumpProduct null when the product is not a PumpProduct;
            // ResetPumpType guards against that with a null-conditional.
            pumpProduct = product as PumpProduct;
            // NoInitialValue marks the field as not yet loaded, so the first PumpType read copies
            // the product's type.
            pumpType = PumpType.NoInitialValue;
        }
        #endregion

        #region Pump Type
        public PumpType PumpType {
            get {
                if (this.pumpType == PumpType.NoInitialValue)
                {
                    this.pumpType = this.pumpProduct.PumpType;
                }

                return this.pumpType;
            }

            set {
                // An unchanged value returns early, which leaves IsPumpTypeModified and the
                // notifications untouched.
                if (value == this.pumpType)
                {
                    return;
                }

                this.pumpType = value;
                // The flag compares the field with the product's stored type, so setting the type
                // back to its saved value clears the modification mark.
                CheckChanges.IsPumpTypeModified = this.pumpType != this.pumpProduct.PumpType;
                this.NotifyPropertyChanged("PumpType");
            }
        }

        public void ResetPumpType()
        {
            if (this.pumpProduct?.PumpType != null)
            {
              // Assigns through the setter: if the field differs, it is replaced and
              // IsPumpTypeModified becomes false; if it already matches, nothing happens.
              this.PumpType = this.pumpProduct.PumpType;
            }
        }

        public bool SavePumpType()
        {
            // If either side is Undefined, the save needs confirmation; a declined dialog, or
            // disabled change checking, falls through to return false without saving.
            if ((this.pumpType == PumpType.Undefined) || (this.pumpProduct.PumpType == PumpType.Undefined))
            {
                if (this.ConfirmPumpTypeChange(false))
                {
                    // The product is re-read before the new type is assigned, so the saves that
                    // follow start from reloaded data that carries the edited type.
                    this.MainVM.QbController.ReadProduct(this.pumpProduct.ClassID, this.pumpProduct.ID, (Product)this.pumpProduct, true);
                    this.pumpProduct.PumpType = this.pumpType;
                    this.MainVM.QbController.SaveAttribute((BaseElement)this.Product, new List<string>()
                    {
                       "HnDeviceDimData"
                    });
                    foreach (Variant variant in this.Product.Variants)
                        this.MainVM.QbController.SaveAttribute((BaseElement)variant, new List<string>()
                        {
                          "HnDeviceDimData",
                          "aDpCurves",
                          "QvDpPointsPump",
                          "QvDpPoints"
                        });
                    return true;
                }
            }
            else
            {
                this.pumpProduct.PumpType = this.pumpType;
                this.MainVM.QbController.SaveAttribute((BaseElement)this.Product, new List<string>()
                {
                    "HnDeviceDimData"
                });
                foreach (Variant variant in this.Product.Variants)
                    this.MainVM.QbController.SaveAttribute((BaseElement)variant, new List<string>()
                    {
                        "HnDeviceDimData"
                    });
                return true;
            }
            return false;
        }
        #endregion

        public bool UsesOldDiagram { 
            get {
                return false;
            } 
        }

        public bool UsesNewDiagram { 
            get {
                return true;
            } 
        }

        public bool IsPumpTypeSelectionEnabled {
            get {
                return true; 
            
            } 
        }

        public bool ConfirmPumpTypeChange(bool deleteData = false)
        {
            bool confirmed = false;
            // With change checking disabled, the method returns false without scanning, so the
            // Undefined path of SavePumpType saves nothing.
            if (!CheckChanges.IsDisableChangeChecking)
            {
                bool hasDimData = false;
                foreach (BaseElement variant in Product.Variants)
                {
                    // The scan stops at the first variant with non-null HnDeviceDimData; if no
                    // variant has it, including when there are no variants at all, confirmation is
                    // granted without a dialog.
                    if (variant.Attributes["HnDeviceDimData"].GetValue<object>() != null)
                    {
                        hasDimData = true;
                        break;
                    }
                }
                if (hasDimData)
                {
                    ConfirmRemoveDialogV confirmRemoveDialogV = new ConfirmRemoveDialogV(ConfirmQuestion.CHANGE_PUMP, true);
                    MainVM.PositionDialog(confirmRemoveDialogV);
                    confirmRemoveDialogV.ShowDialog();
                    bool? dialogResult = confirmRemoveDialogV.DialogResult;
                    // Only an explicit true DialogResult confirms; false or null keeps confirmed
                    // false.
                    if (dialogResult.HasValue && dialogResult.GetValueOrDefault())
                    {
                        confirmed = true;
                    }
                }
                else
                {
                    confirmed = true;
                }
            }
            return confirmed;
        }

        public override void InitializeIncludedViewModels()
        {
            // The pump type is synced from the product before the base class initializes its
            // included view models.
            this.ResetPumpType();
            base.InitializeIncludedViewModels();
        }
    }
}
