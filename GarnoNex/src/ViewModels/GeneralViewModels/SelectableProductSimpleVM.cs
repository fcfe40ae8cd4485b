/*
 * Holds one selectable product with its display name and notifies an Update3DSelectionVM to
 * recount whenever the selection changes.
 */
using MCDatabaseController.Models;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class SelectableProductSimpleVM : BaseVM
    {
        private Update3DSelectionVM update3DSelectionVm;

        public SelectableProductSimpleVM(bool selected, string name, Product product, Update3DSelectionVM update3DSelectionVm)
        {
            // IsSelected is set before update3DSelectionVm is stored, so the initial value
            // triggers no recount.
            IsSelected = selected;
            Name = name;
            Product = product;
            this.update3DSelectionVm = update3DSelectionVm;
        }

        public bool IsSelected
        {
            get { return PropertyValue(() => IsSelected); }
            set 
            { 
                SetPropertyValue(() => IsSelected, value);
                // The null-conditional call lets an instance work without a selection counter.
                update3DSelectionVm?.CountSelected();
            }
        }

        public Product Product { get; set; }

        public string Name { get; set; }

        public string ClassName { get; set; }
    }
}
