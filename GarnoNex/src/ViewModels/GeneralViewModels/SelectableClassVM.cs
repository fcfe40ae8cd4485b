/*
 * Groups named products under a class with a select-all toggle. Setting AllSelected copies the
 * value to every product. CountSelected counts the selected products and recomputes the toggle
 * from them.
 */
using System.Collections.ObjectModel;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class SelectableClassVM : BaseVM
    {
        public string Name
        {
            get { return PropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value); }
        }

        public ObservableCollection<SelectableProductSimpleVM> Products
        {
            get { return PropertyValue(() => Products); }
            set { SetPropertyValue(() => Products, value); }
        }

        private bool allSelected = true;
        /// <summary>
        /// This is true only while AllSelected's setter is looping over the products, and it stops
        /// CountSelected from overwriting allSelected in the middle of the loop.
        /// </summary>
        private bool allSelectionRunning = false;

        public bool AllSelected
        {
            get
            {
                return allSelected;
            }
            set
            {
                allSelectionRunning = true;
                allSelected = value;
                foreach (var p in Products)
                {
                    p.IsSelected = allSelected;
                }
                NotifyPropertyChanged();
                allSelectionRunning = false;
            }
        }

        public int CountSelected()
        {
            int count = 0;
            // This starts as true, so an empty Products list counts 0 and still reports every
            // product as selected.
            bool allSelected = true;
            foreach (var p in Products)
            {
                if (p.IsSelected)
                {
                    count++;
                }
                else
                {
                    allSelected = false;
                }
            }
            // Outside a bulk change, the toggle becomes true only if every product is selected,
            // and it is announced so a bound checkbox follows changes made to single products.
            if (!allSelectionRunning)
            {
                this.allSelected = allSelected;
                NotifyPropertyChanged(nameof(AllSelected));
            }
            return count;
        }

    }
}
