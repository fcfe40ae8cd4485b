/*
 * Wraps an existing product view model as a checklist of its variants' names, each starting
 * selected, with a toggle that sets every entry at once. It shares the wrapped view model's
 * Product and uses the MainVM singleton.
 */
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System.Collections.ObjectModel;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class SelectableProductVM : ProductVM
    {
        private bool allSelected = true;
        public SelectableProductVM(ProductVM productVM) : base(productVM.Product, MainVM.Instance)
        {
            ObservableCollection<SelectableVariantVM> variants = new ObservableCollection<SelectableVariantVM>();
            Name = productVM.Product.Name;
            // The checklist is built after ReadProduct is given this same Product instance, so any
            // variants it loads into it are listed.
            QbaseController.Current.ReadProduct(productVM.Product.ClassID, productVM.Product.ID, productVM.Product);
            productVM.Product.Variants.ForEach(x => variants.Add(new SelectableVariantVM(true, x.Name)));
            Variants = variants;
        }
        public string Name { get => this.PropertyValue(() => this.Name); set => this.SetPropertyValue(() => this.Name, value); }
        public ObservableCollection<SelectableVariantVM> Variants { get => this.PropertyValue(() => this.Variants); set => this.SetPropertyValue(() => this.Variants, value); }
        public bool AllSelected { get => this.allSelected ; set {
                // The setter ignores the incoming value and flips the flag. It pushes the result
                // to every variant without raising a change notification for AllSelected.
                this.allSelected = !this.allSelected;
                foreach (var variant in Variants)
                {
                    variant.IsSelected = allSelected;
                }
            } }
    }
}
