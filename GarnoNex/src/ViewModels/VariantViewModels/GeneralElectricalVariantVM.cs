/*
 * Exposes a general electrical variant to the view, reading and writing the IP class through the
 * variant's "IPClass" attribute via ElectricalProductVM.ConvertIPClass. Each write reruns the
 * shared change checker unless checking is disabled. A reset restores the original values from
 * that checker and then stores a fresh baseline.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class GeneralElectricalVariantVM : VariantVM
    {
        /// <summary>
        /// This is the MainVM.CheckChanges instance captured at construction; the IPClass setter
        /// reaches the same checker through MainVM instead.
        /// </summary>
        private CheckChanges checkChanges;

        public GeneralElectricalVariantVM(GeneralElectricalVariant electricalVariant, MainVM mainVM) : base(electricalVariant, mainVM)
        {
            this.checkChanges = mainVM.CheckChanges;
        }

        public GeneralElectricalVariant ElectricalVariant
        {
            get { return Variant as GeneralElectricalVariant; }
            set { Variant = value; }
        }

        public string IPClass
        {
            get
            {
                if (Variant.Attributes.ContainsKey("IPClass"))
                {
                    return ElectricalProductVM.ConvertIPClass(Variant.Attributes["IPClass"].GetValue<string>());
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // When the variant has no IPClass attribute, the value is dropped but the change
                // notice still fires, so the view re-reads an empty string.
                if (Variant.Attributes.ContainsKey("IPClass"))
                {
                    Variant.Attributes["IPClass"].SetValue(ElectricalProductVM.ConvertIPClass(value));

                    if (!MainVM.CheckChanges.IsDisableChangeChecking)
                    {
                        MainVM.CheckChanges.CheckAttributeChanges();
                    }
                }
                NotifyPropertyChanged(nameof(IPClass));
            }
        }

        public bool IsIPClassEnabled
        {
            get { return true; }
        }

        public override void InitializeWithOriginalValues()
        {
            checkChanges.ReturnToOriginalValues();

            checkChanges.ClearOverallChanges();

            checkChanges.IsDisableChangeChecking = false;

            // The baseline is stored only after reverting and clearing, so later comparisons start
            // from the restored values.
            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();

            NotifyPropertyChanged(nameof(IPClass));
        }
    }
}
