using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using System.Collections.Generic;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class TemplateSelectionVM : BaseVM
    {
        private Product product;
        private List<SelectableVariantVM> variants;
        private bool allSelected = true;

        public string ProductName { get => product.Name; }
        public List<SelectableVariantVM> Variants { get => variants; set => variants = value; }
        public bool IsTechnicalDataSelected
        {
            get => PropertyValue<bool>(); set => SetPropertyValue(value);
        }
        public bool AllSelected
        {
            get => allSelected;
            set
            {
                // The setter ignores the incoming value and flips the current state, so every
                // assignment acts as a toggle, even one that assigns the same value twice.
                allSelected = !allSelected;
                // Selecting or clearing all also applies to technical data, keeping the header
                // checkbox in step with every option below it.
                foreach (SelectableVariantVM variant in Variants)
                {
                    variant.IsSelected = allSelected;
                }
                IsTechnicalDataSelected = allSelected; 
            }
        }

        public TemplateSelectionVM(Product product)
        {
            this.product = product;
            this.variants = new List<SelectableVariantVM>();

            // Only S Mode 2 products list their variants; for other products the list stays empty,
            // so IsNoVariants is true and only technical data can be chosen.
            if(!product.IsNotSModeTwo())
            {
                product.Variants.ForEach(variant => variants.Add(new SelectableVariantVM(true, variant.Name)));
            }
            else
            {
                /* Not S Mode 2: We only have the option for Technical Data. No variants are needed. */
            }
     
            // Technical data starts selected to match allSelected, which also starts true.
            IsTechnicalDataSelected = true;
        }

        public bool IsNoVariants
        {
            get
            {
                return variants.Count == 0;
            }
        }
    }
}
