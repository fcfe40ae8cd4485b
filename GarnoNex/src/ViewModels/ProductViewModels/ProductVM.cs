using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace GarnoNex.ViewModels.ProductViewModels
{
    /// <summary>
    /// A product of the database as the views show it: its attributes, descriptions and web links
    /// as view models, its variants as a list (VariantLightVMs) with the view model of each
    /// (VariantVMs), and the variant open for editing.
    /// </summary>
    /// <remarks>
    /// MainVM fills VariantLightVMs and VariantVMs side by side (PopulateVariantVms): the view model
    /// at an index of VariantVMs belongs to the list entry at the same index. A product that is not
    /// in sizing mode 2 is edited as one variant, whose list entry holds the product itself.
    /// Choosing a list entry (CurrentVariantLightVM) opens its variant view model
    /// (CurrentVariantVM).
    /// </remarks>
    public class ProductVM : BaseVM
    {
        #region Fields

        private readonly MainVM mainVM;

        private List<MaterialVM> defaultMaterialsFromQmodel;

        private ObservableCollection<SelectableVariantVM> variants;

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the product (which may be read only lightly so far) and builds its included view
        /// models.
        /// </summary>
        public ProductVM(Product product, MainVM mainVM)
        {
            this.mainVM = mainVM;
            Product = product;
            VariantVMs = new ObservableCollection<VariantVM>();
            VariantLightVMs = new ObservableCollection<VariantLightVM>();
            InitializeIncludedViewModels();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The product.
        /// </summary>
        public Product Product
        {
            get => PropertyValue(() => Product);
            set => SetPropertyValue(() => Product, value);
        }

        /// <summary>
        /// The main view model.
        /// </summary>
        public MainVM MainVM => mainVM;

        /// <summary>
        /// The change checker of the class being edited (MainVM's).
        /// </summary>
        public CheckChanges CheckChanges => mainVM.CheckChanges;

        /// <summary>
        /// The product's id.
        /// </summary>
        public string ID => Product.ID;

        /// <summary>
        /// The product's attributes as view models, by attribute name.
        /// </summary>
        public Dictionary<string, ProductAttributeVM> AttributeVMs
        {
            get => PropertyValue(() => AttributeVMs);
            set => SetPropertyValue(() => AttributeVMs, value);
        }

        /// <summary>
        /// The product's descriptions, one per language.
        /// </summary>
        public ObservableCollection<LocalizedDescriptionVM> LocalizedDescriptionVMs
        {
            get => PropertyValue(() => LocalizedDescriptionVMs);
            set => SetPropertyValue(() => LocalizedDescriptionVMs, value);
        }

        /// <summary>
        /// The product's codes and web links, one per market area.
        /// </summary>
        public ObservableCollection<MarketAreaWebLinkVM> MarketAreaWebLinkVMs
        {
            get => PropertyValue(() => MarketAreaWebLinkVMs);
            set => SetPropertyValue(() => MarketAreaWebLinkVMs, value);
        }

        /// <summary>
        /// The product's code as the product list shows it (attribute ProductCodeALL).
        /// </summary>
        public string ListHeader
        {
            get => AttributeVMs.TryGetValue("ProductCodeALL", out ProductAttributeVM code) ? code.GetValue<string>() : Product.Name;
            set
            {
                if (AttributeVMs.TryGetValue("ProductCodeALL", out ProductAttributeVM code))
                {
                    code.SetValue(value);
                }
                NotifyPropertyChanged(nameof(ListHeader));
            }
        }

        /// <summary>
        /// The variants in the product's variant list.
        /// </summary>
        public ObservableCollection<VariantLightVM> VariantLightVMs
        {
            get => PropertyValue(() => VariantLightVMs);
            set => SetPropertyValue(() => VariantLightVMs, value);
        }

        /// <summary>
        /// The variants' view models, in the order of VariantLightVMs.
        /// </summary>
        public ObservableCollection<VariantVM> VariantVMs
        {
            get => PropertyValue(() => VariantVMs);
            set => SetPropertyValue(() => VariantVMs, value);
        }

        /// <summary>
        /// The variant chosen in the list; setting it opens its view model (CurrentVariantVM) for
        /// editing, null closes it and shows the product.
        /// </summary>
        public VariantLightVM CurrentVariantLightVM
        {
            get => PropertyValue(() => CurrentVariantLightVM);
            set
            {
                SetPropertyValue(() => CurrentVariantLightVM, value);
                OpenCurrentVariant();
                NotifyPropertyChanged(nameof(CurrentVariantVM));
            }
        }

        /// <summary>
        /// The view model of the variant chosen in the list, or null.
        /// </summary>
        public VariantVM CurrentVariantVM
        {
            get
            {
                int index = CurrentVariantLightVM != null ? VariantLightVMs.IndexOf(CurrentVariantLightVM) : -1;
                return index >= 0 && index < VariantVMs.Count ? VariantVMs[index] : null;
            }
        }

        /// <summary>
        /// The product's variants for choosing some of them (copying), all chosen at first.
        /// </summary>
        public ObservableCollection<SelectableVariantVM> Variants
        {
            get
            {
                if (variants == null)
                {
                    variants = new ObservableCollection<SelectableVariantVM>(Product.Variants.Select(variant => new SelectableVariantVM(true, variant.Name)));
                }
                return variants;
            }
        }

        /// <summary>
        /// The materials of the product's 3D model as the model defines them, read once.
        /// </summary>
        public List<MaterialVM> DefaultMaterialsFromQmodel
        {
            get
            {
                if (defaultMaterialsFromQmodel == null)
                {
                    defaultMaterialsFromQmodel = GeometryViewControl.ReadQmodelMaterials(Product, mainVM.QbController)
                        .Select(material => new MaterialVM(material, CheckChanges))
                        .ToList();
                }
                return defaultMaterialsFromQmodel;
            }
        }

        /// <summary>
        /// The product's picture in the product list.
        /// </summary>
        public BitmapImage ThumbnailImage
        {
            get => PropertyValue(() => ThumbnailImage);
            set => SetPropertyValue(() => ThumbnailImage, value);
        }

        /// <summary>
        /// Whether the product is selected in the product list.
        /// </summary>
        public bool IsSelected
        {
            get => PropertyValue(() => IsSelected);
            set => SetPropertyValue(() => IsSelected, value);
        }

        /// <summary>
        /// The caption of the code shown beside the product (the product's or the variant's).
        /// </summary>
        public string ProductVariantLabel
        {
            get => PropertyValue(() => ProductVariantLabel);
            set => SetPropertyValue(() => ProductVariantLabel, value);
        }

        /// <summary>
        /// The code shown beside the product: the chosen variant's article code.
        /// </summary>
        public string ProductVariantCode
        {
            get => PropertyValue(() => ProductVariantCode);
            set => SetPropertyValue(() => ProductVariantCode, value);
        }

        /// <summary>
        /// Whether the product may be edited.
        /// </summary>
        public bool IsEditEnabled => Product.IsEditEnabled;

        /// <summary>
        /// Whether the product comes from another maker's data (third party).
        /// </summary>
        public bool IsThirdPartyProduct => Product.IsThirdPartyProduct();

        /// <summary>
        /// Whether the product is a third party product with rectangular duct connections.
        /// </summary>
        public bool IsRectangularThirdPartyProduct => IsThirdPartyProduct && Product.IsRectangleDuct;

        #endregion

        #region Methods

        /// <summary>
        /// Builds the view models of the product's attributes, descriptions and web links from the
        /// product as read so far. Subclasses add their own and call this first.
        /// </summary>
        public virtual void InitializeIncludedViewModels()
        {
            AttributeVMs = Product.Attributes.Values.ToDictionary(
                attribute => attribute.AttributeName,
                attribute => new ProductAttributeVM(attribute, CheckChanges, mainVM) { AttributeID = attribute.AttributeID, AttributeName = attribute.AttributeName });
            LocalizedDescriptionVMs = new ObservableCollection<LocalizedDescriptionVM>(
                (Product.LocalizedDescriptions ?? new List<LocalizedDescription>()).Select(description => new LocalizedDescriptionVM(description, CheckChanges)));
            MarketAreaWebLinkVMs = new ObservableCollection<MarketAreaWebLinkVM>(
                (Product.MarketAreaWebLinks ?? new List<MarketAreaWebLink>()).Select(webLink => new MarketAreaWebLinkVM(webLink, CheckChanges)));
            variants = null;
            defaultMaterialsFromQmodel = null;
            NotifyPropertyChanged(nameof(ListHeader));
            NotifyPropertyChanged(nameof(Variants));
        }

        /// <summary>
        /// Runs after the product has been chosen, read in full and its view models built.
        /// </summary>
        public virtual void AfterProductSelectedAndLoaded()
        {
            NotifyProperties();
        }

        /// <summary>
        /// Tells the views that every property may have changed.
        /// </summary>
        public void NotifyProperties()
        {
            NotifyPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Sets the attribute through its view model (so the change is checked) when the product
        /// has it.
        /// </summary>
        public void TrySetAttributeVMValue<T>(string attributeName, T value)
        {
            if (AttributeVMs.TryGetValue(attributeName, out ProductAttributeVM attributeVM))
            {
                attributeVM.SetValue(value, true);
            }
        }

        /// <summary>
        /// The attribute's value, or null when the product lacks the attribute or it has no value.
        /// </summary>
        public T? GetNullableAttributeVMValue<T>(string attributeName) where T : struct
        {
            if (AttributeVMs.TryGetValue(attributeName, out ProductAttributeVM attributeVM) && attributeVM.GetValue<object>() != null)
            {
                return attributeVM.GetValue<T>();
            }
            return null;
        }

        /// <summary>
        /// Gives every variant of the product the material colours of the variant being edited
        /// and stores them; the edited variant keeps them as a pending change.
        /// </summary>
        public void SetMaterialsToAllVariants()
        {
            VariantVM currentVariantVM = CurrentVariantVM;
            if (currentVariantVM == null)
            {
                return;
            }

            foreach (Variant variant in Product.Variants.Where(variant => variant != currentVariantVM.Variant))
            {
                if (variant.TryGetAttribute(VariantVM.MaterialsAttributeName, out ProductAttribute materials))
                {
                    materials.SetValue(MaterialVM.ConvertVmToProperties(currentVariantVM.MaterialVMs).Cast<CqmdMaterialProperties>().ToArray());
                    mainVM.QbController.SaveAttribute(variant, new List<string> { VariantVM.MaterialsAttributeName });
                }
            }
            CheckChanges.CheckMaterialChanges();
        }

        /// <summary>
        /// Opens the view model of the chosen list entry (made by MainVM beside the entry) and
        /// shows it; with no entry chosen the product is shown.
        /// </summary>
        private void OpenCurrentVariant()
        {
            if (CurrentVariantLightVM == null || !VariantLightVMs.Contains(CurrentVariantLightVM))
            {
                mainVM.ViewLoader?.LoadModellingView(false);
                return;
            }

            VariantVM variantVM = CurrentVariantVM;
            CheckChanges.IsDisableChangeChecking = true;
            variantVM.OnVariantChange();
            CheckChanges.StoreOriginalProductValues();
            CheckChanges.StoreOriginalVariantValues();
            CheckChanges.ClearOverallChanges();
            CheckChanges.IsDisableChangeChecking = false;
            mainVM.ViewLoader?.LoadModellingView(true);
            mainVM.Vari3DGeometryV?.Product3DGeometryVM.GeometryViewControl.Display(Product, variantVM.Variant, mainVM.QbController, false);
            mainVM.Vari3DGeometryServiceAreaV?.Product3DGeometryVM.GeometryViewControl.Display(Product, variantVM.Variant, mainVM.QbController, false);
            mainVM.DiagramControl?.DrawDiagram(variantVM);
            variantVM.SelectStartingTab(-1);
            variantVM.CheckSummaryValidationErrors();
        }

        #endregion
    }
}
