/*
 * One selectable entry in a radio-button list. When it becomes selected it tells its owner, which
 * can then update the other entries.
 */
using GarnoNex.Interfaces;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using System;

namespace GarnoNex.Utils.Models
{
    public class RadioButtonListItem : BaseVM
    {
        private IRadioButtonSelection product;

        public RadioButtonListItem(string name, IRadioButtonSelection product, Enum itemEnum = null)
        {
            Name = name;
            ItemEnum = itemEnum;
            this.product = product;
        }

        public bool IsSelected
        {
            get => PropertyValue<bool>(() => IsSelected);
            set
            {
                SetPropertyValue(() => IsSelected, value);
                // Only selecting notifies the owner; clearing the flag just stores the value.
                if (product != null & value)
                    product.UpdateSelection(this);
            }
        }

        /// <summary>
        /// Requires the owner to be a ProductVM.
        /// </summary>
        public bool IsOnlyOneVariant => ((ProductVM)product).Product.Variants.Count == 1;

        public string Name { get; set; }

        public Enum ItemEnum { get; set; }
    }
}
