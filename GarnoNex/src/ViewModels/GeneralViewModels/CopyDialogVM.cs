using GarnoNex.Models;
using GarnoNex.Utils.Models;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// The choices of the copy dialog that CopyManager reads: which variants go along, whether the
    /// copy goes to another class (and, for a balancing valve, with which valve type and
    /// interpolation), and whether the technical data is copied.
    /// </summary>
    public class CopyDialogVM : BaseVM
    {
        #region Fields
        /// <summary>
        /// The hydronic component classes whose products can be copied into one another.
        /// </summary>
        private static readonly uint[] crossCopyClasses =
        {
            5461576u, 5724232u, 6248008u, CDataInfo.Filter.ClassID, CDataInfo.BalancingValve.ClassID
        };
        #endregion Fields

        #region Constructors
        /// <summary>
        /// A copy of the product of this variant, in its own class, with only this variant and its
        /// technical data.
        /// </summary>
        public CopyDialogVM(Variant variant)
            : this(variant.ClassID, true, new List<SelectableVariantVM> { new SelectableVariantVM(true, variant.Name) })
        {
        }

        /// <summary>
        /// The dialog for copying the product (isSingleProduct) or the selected products of the
        /// product's class; every variant starts selected.
        /// </summary>
        public CopyDialogVM(ProductVM productVM, bool isSingleProduct)
            : this(productVM.Product.ClassID, isSingleProduct, productVM.Product.Variants.Select(variant => new SelectableVariantVM(true, variant.Name)).ToList())
        {
        }

        private CopyDialogVM(uint classId, bool isSingleProduct, List<SelectableVariantVM> variants)
        {
            IsSingleProduct = isSingleProduct;
            Variants = variants;
            IsTechnicalDataSelected = true;

            // The source class always heads the list; a class of the cross-copy family lists the
            // other members of the family that the program shows.
            CopyDestinations = new Dictionary<string, uint>();
            IEnumerable<uint> destinations = crossCopyClasses.Contains(classId)
                ? new[] { classId }.Concat(crossCopyClasses.Where(id => id != classId))
                : new[] { classId };
            List<ProductClass> classes = MainVM.Instance.Disciplines.SelectMany(d => d.Categories).SelectMany(c => c.Classes).ToList();
            foreach (uint destination in destinations)
            {
                ProductClass productClass = classes.FirstOrDefault(c => c.QbaseClass == destination);
                if (productClass != null && !CopyDestinations.ContainsKey(productClass.ShortText))
                {
                    CopyDestinations.Add(productClass.ShortText, destination);
                }
            }
            SelectedDestinationClass = classId;

            DeviceTypes = new ObservableCollection<RadioButtonListItem>(Enum.GetValues(typeof(BalancingValveProduct.ValveType)).Cast<Enum>()
                .Select(valveType => new RadioButtonListItem(valveType.ToString(), null, valveType)));
            SelectedDeviceType = DeviceTypes.FirstOrDefault();
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// True when one product is copied; the variants then come from Variants.
        /// </summary>
        public bool IsSingleProduct { get; }

        /// <summary>
        /// The variants of the product, each chosen to go along with the copy or not.
        /// </summary>
        public List<SelectableVariantVM> Variants { get; }

        /// <summary>
        /// The classes the copy can go to, by their shown name; the first is the source class.
        /// </summary>
        public Dictionary<string, uint> CopyDestinations { get; }

        /// <summary>
        /// True when the class has other classes to copy to.
        /// </summary>
        public bool IsCrossCopyPossible => CopyDestinations.Count > 1;

        /// <summary>
        /// True when the copy goes to SelectedDestinationClass instead of the source class.
        /// </summary>
        public bool IsCrossCopyAllowed
        {
            get => PropertyValue(() => IsCrossCopyAllowed);
            set
            {
                SetPropertyValue(() => IsCrossCopyAllowed, value);
                NotifyPropertyChanged(nameof(IsBalancingValveDestination));
            }
        }

        public uint SelectedDestinationClass
        {
            get => PropertyValue(() => SelectedDestinationClass);
            set
            {
                SetPropertyValue(() => SelectedDestinationClass, value);
                NotifyPropertyChanged(nameof(IsBalancingValveDestination));
            }
        }

        /// <summary>
        /// True when the copy goes to the balancing valve class, which needs a valve type.
        /// </summary>
        public bool IsBalancingValveDestination => IsCrossCopyAllowed && SelectedDestinationClass == CDataInfo.BalancingValve.ClassID;

        /// <summary>
        /// The valve types a balancing valve copy can get.
        /// </summary>
        public ObservableCollection<RadioButtonListItem> DeviceTypes { get; }

        public RadioButtonListItem SelectedDeviceType
        {
            get => PropertyValue(() => SelectedDeviceType);
            set => SetPropertyValue(() => SelectedDeviceType, value);
        }

        /// <summary>
        /// For a balancing valve copy: whether the valve's settings may be interpolated.
        /// </summary>
        public bool IsInterpolationAllowed
        {
            get => PropertyValue(() => IsInterpolationAllowed);
            set => SetPropertyValue(() => IsInterpolationAllowed, value);
        }

        /// <summary>
        /// True when the technical data is copied too.
        /// </summary>
        public bool IsTechnicalDataSelected
        {
            get => PropertyValue(() => IsTechnicalDataSelected);
            set => SetPropertyValue(() => IsTechnicalDataSelected, value);
        }
        #endregion Properties
    }
}
