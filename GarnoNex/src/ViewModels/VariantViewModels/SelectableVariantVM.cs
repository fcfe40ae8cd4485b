using System;
using System.Linq.Expressions;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class SelectableVariantVM : BaseVM
    {
        public SelectableVariantVM(bool selected, string name)
        {
            IsSelected = selected;
            Name = name;
        }

        /// <summary>
        /// Gets or sets whether the variant is selected
        /// <para>
        /// <inheritdoc cref="SetPropertyValue{T}(Expression{Func{T}}, T)"/>
        /// </para>
        /// </summary>
        public bool IsSelected
        {
            get => PropertyValue(() => IsSelected);
            // The lambda names the property for the BaseVM store, so renaming IsSelected needs no
            // string changes.
            set => SetPropertyValue(() => IsSelected, value);
        }

        /// <summary>
        /// Gets or sets the name of the variant
        /// </summary>
        public string Name { get; set; }
    }
}
