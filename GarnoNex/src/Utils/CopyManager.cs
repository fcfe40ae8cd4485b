/*
 * Copies a product or a single variant in the database and mirrors the result in the main view
 * model's lists. CopySingleProduct reads the source, drops variants left unselected in the copy
 * dialog, and clones the product, optionally into another class with chosen datasets skipped. It
 * then applies class-specific fix-ups, gives the copy a unique product code, creates and saves it,
 * and returns its view model. CopySingleVariant either routes through CopySingleProduct or, for
 * SModeTwo products, clones the current variant inside the same product under a numbered code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.QbaseHandlers;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using Dataset = MCDatabaseController.Dataset;
using UtilsCommonUtils = MCDatabaseController.Utils.CommonUtils;

namespace GarnoNex.Utils
{
    public class CopyManager
    {
        private static CopyManager instance;
        /// <summary>
        /// Taken from MainVM.Instance once in the constructor, so every copy made by this instance
        /// works against the main view model present at that moment.
        /// </summary>
        private MainVM mainVm;

        public CopyManager()
        {
            mainVm = MainVM.Instance;
        }

        public static CopyManager Instance
        {
            get { return instance ?? (instance = new CopyManager()); }
        }

        /// <summary>
        /// Returns null when productVM or copyDialogVM is null; otherwise returns the view model of
        /// the newly created product, whichever class it was created in.
        /// </summary>
        public ProductVM CopySingleProduct(ProductVM productVM, CopyDialogVM copyDialogVM)
        {
            if (productVM != null)
            {
                mainVm.QbController.ReadProduct(productVM.Product.ClassID!, productVM.Product.ID!, productVM.Product, true);
                // Kept before cloning because every later same-class or cross-class decision
                // compares against it.
                uint originalClassID = productVM.Product.ClassID!;
                if (copyDialogVM != null)
                {
                    // Variant filtering is skipped only when cross-copy is allowed but no
                    // destination class is chosen (SelectedDestinationClass is 0).
                    if (!copyDialogVM.IsCrossCopyAllowed || copyDialogVM.SelectedDestinationClass != 0)
                    {
                        List<Variant> variantsToRemove = new List<Variant>();
                        // For a multi-product cross-copy the product's own variant view models
                        // decide selection; otherwise the dialog's variant list does.
                        List<SelectableVariantVM> variantVMs = !copyDialogVM.IsSingleProduct && copyDialogVM.IsCrossCopyAllowed ? productVM.Variants.ToList() : copyDialogVM.Variants;

                        foreach (var temporaryVariantVM in variantVMs)
                        {
                            // Unselected entries are matched to model variants by name, so every
                            // model variant sharing that name is removed.
                            if (!temporaryVariantVM.IsSelected)
                            {
                                UtilsCommonUtils.ForEach(productVM.Product.Variants.Where(variant => variant.Name!.Equals(temporaryVariantVM.Name)),
                                    vari => variantsToRemove.Add(vari));
                            }
                        }

                        // Removals are collected first and applied afterwards because
                        // Product.Variants is being enumerated during the search. This edits the
                        // source product's in-memory variant list, so the clone below only sees
                        // the remaining variants.
                        variantsToRemove.ForEach(x => productVM.Product.Variants.Remove(x));
                    }

                    // Null when cross-copy is not allowed, which the class checks below treat as
                    // no class change.
                    uint? destinationClass = copyDialogVM.IsCrossCopyAllowed ? (uint?)copyDialogVM.SelectedDestinationClass : null;
                    List<Dataset> ignoreQToDest = new List<Dataset>();

                    if (!copyDialogVM.IsTechnicalDataSelected)
                    {
                        ignoreQToDest.Add(Dataset.Tec);
                    }

                    // Only reached with technical data selected, so Tec is added at most once. A
                    // copy into one of these destination classes from a different class drops Tec
                    // and VariantAttribute.
                    if ((destinationClass == 5724232u || destinationClass == 6248008u || destinationClass == 5461576u || destinationClass == CDataInfo.Filter.ClassID || destinationClass == CDataInfo.BalancingValve.ClassID) && originalClassID != copyDialogVM.SelectedDestinationClass && copyDialogVM.IsTechnicalDataSelected)
                    {
                        // Between Filter and BalancingValve in either direction, Attribute and
                        // ProductAttribute are dropped too, so such a copy skips four datasets.
                        if ((originalClassID == CDataInfo.BalancingValve.ClassID && destinationClass == CDataInfo.Filter.ClassID) ||
                            (originalClassID == CDataInfo.Filter.ClassID && destinationClass == CDataInfo.BalancingValve.ClassID))
                        {
                            ignoreQToDest.Add(Dataset.Attribute);
                            ignoreQToDest.Add(Dataset.ProductAttribute);
                        }

                        ignoreQToDest.Add(Dataset.Tec);
                        ignoreQToDest.Add(Dataset.VariantAttribute);
                    }

                    Product newProduct = productVM.Product.Clone(null, destinationClass, ignoreQToDest)!;

                    // Class-specific initialisation and fix-ups run only when a destination class
                    // is set and differs from the source class.
                    if ((destinationClass != null) && (destinationClass != originalClassID))
                    {
                        newProduct.ProductSpecificInitializationOnCreate(false, mainVm.QbController);

                        // Both filter basket attributes of every cloned variant are cleared; an
                        // attribute that is absent or has a null value is skipped.
                        if (destinationClass == CDataInfo.Filter.ClassID)
                        {
                            foreach (Variant variant in newProduct.Variants)
                            {
                                if (variant.TryGetAttribute(UtilsCommonUtils.GetName<Filter>(x => x.AutomaticFilterBasket), out var filterCloneAutomatic))
                                {
                                    filterCloneAutomatic?.Clear();
                                }

                                if (variant.TryGetAttribute(UtilsCommonUtils.GetName<Filter>(x => x.SelectedFilterBasket), out var filterCloneSelected))
                                {
                                    filterCloneSelected?.Clear();
                                }
                            }
                        }

                        if (destinationClass == CDataInfo.BalancingValve.ClassID)
                        {
                            // Direct cast: the clone must be a BalancingValveProduct here, or an
                            // InvalidCastException is thrown.
                            BalancingValveProduct valveProductClone = (BalancingValveProduct)newProduct;
                            valveProductClone.SelectedValveType = (BalancingValveProduct.ValveType)copyDialogVM.SelectedDeviceType.ItemEnum;

                            // Only STAD_DN125 updates cartridge settings on every variant.
                            // IsInterpolationAllowed chooses which of the two fixed parameter
                            // pairs is used.
                            if (valveProductClone.SelectedValveType == BalancingValveProduct.ValveType.STAD_DN125)
                            {
                                foreach (Variant balanceVariant in newProduct.Variants)
                                {
                                    BalancingValveVariant valveVariantClone = (BalancingValveVariant)balanceVariant;

                                    if (copyDialogVM.IsInterpolationAllowed)
                                    {
                                        valveVariantClone?.UpdateCartridgeSettingsForVendorParams(1f, 0f);
                                    }
                                    else
                                    {
                                        valveVariantClone?.UpdateCartridgeSettingsForVendorParams(0f, 0.2f);
                                    }
                                }
                            }
                        }
                    }

                    // For pressurization-unit sources, the HnDevicePush Func of the source's first
                    // variant is copied to every cloned variant. First throws if the source has no
                    // variants, and the attribute must exist with an HnDeviceDimData value on both
                    // sides.
                    if (originalClassID == CDataInfo.PressurizationUnits.ClassID)
                    {
                        // If the view model is not a PumpProductVM the Func copy is skipped, but
                        // the product cast on the next line still runs and must succeed.
                        PumpProductVM pumpVMOriginal = productVM as PumpProductVM;
                        PumpProduct pumpCloneProduct = (PumpProduct)newProduct;

                        if (pumpVMOriginal != null)
                        {
                            PumpVariant? pumpVariantOriginal = pumpVMOriginal.Product.Variants.First() as PumpVariant;

                            if (pumpVariantOriginal != null)
                            {
                                pumpVariantOriginal.TryGetAttribute(UtilsCommonUtils.GetName<PumpVariant>(x => x.HnDevicePush), out ProductAttribute? pushAttributeOriginal);
                                HnDeviceDimData pushDimDataOriginal = (HnDeviceDimData)pushAttributeOriginal!.GetValue<object>()!;

                                foreach (var pumpVariant in pumpCloneProduct.Variants)
                                {
                                    pumpVariant.TryGetAttribute(UtilsCommonUtils.GetName<PumpVariant>(x => x.HnDevicePush), out ProductAttribute? pushAttributeClone);
                                    HnDeviceDimData pushDimDataClone = (HnDeviceDimData)pushAttributeClone!.GetValue<object>()!;

                                    pushDimDataClone.Func = pushDimDataOriginal.Func;
                                }
                            }
                        }
                    }

                    // A first variant that still carries the literal placeholder code gets the
                    // localized default text, and model parameters are then set from that variant.
                    if (newProduct.IsSModeTwo())
                    {
                        if (newProduct.Variants.Count > 0 && newProduct.Variants[0].Attributes["ProductCodeALL"].GetValue<string>()!.Equals("(new variant)"))
                        {
                            newProduct.Variants[0].Attributes["ProductCodeALL"].SetValue(App.LocalStr("DefaultText_NewVariant"));
                            newProduct.SetQModelParams(newProduct.Variants[0]);
                        }
                    }

                    // Same-class copies get the source code made unique against the codes of every
                    // product loaded in the main view model.
                    if (newProduct.ClassID == originalClassID)
                    {
                        newProduct.Attributes["ProductCodeALL"].SetValue(MCCommonUtils.IncrementNumberUntilUnique(mainVm.ProductVMs.Select(x => x.Product.Attributes["ProductCodeALL"].GetValue<string>()).ToList(),
                            productVM.Product.Attributes["ProductCodeALL"].GetValue<string>()!));
                    }
                    else
                    {
                        // Cross-class copies append localized text naming the source class, found
                        // as the key whose value is the original class ID. Uniqueness is checked
                        // against the light products read for the destination class. Example: code
                        // P-10 from a class keyed Valves gives P-10, the localized prefix, a
                        // space, Valves, then the localized suffix.
                        string copyText = App.LocalStr("Copy_CopiedFromOtherLangFore") + " " + copyDialogVM.CopyDestinations.FirstOrDefault(x => x.Value.Equals(originalClassID)).Key +
                                           App.LocalStr("Copy_CopiedFromOtherLangLatter");
                        string finalText = String.Format(productVM.Product.Attributes["ProductCodeALL"].GetValue<string>() + "{0}", copyText);

                        newProduct.Attributes["ProductCodeALL"].SetValue(MCCommonUtils.IncrementNumberUntilUnique(QbaseController.Current.ReadLightProducts(newProduct.ClassID)
                            .Select(x => x.Attributes["ProductCodeALL"].GetValue<string>()).ToList(),
                            finalText));
                    }

                    mainVm.QbController.CreateProduct(newProduct, true);
                    ProductVM newProductVM = mainVm.GetProductViewModel(newProduct);

                    // Every occurrence of the old product code in the code structure is replaced
                    // by the new code; for example, with old code P1 and new code P2, P1-X becomes
                    // P2-X. Change checking is switched off only around this one set.
                    if (productVM.Product is CodeStructProduct && !productVM.Product.IsSModeTwo())
                    {
                        newProductVM.CheckChanges.IsDisableChangeChecking = true;
                        string codeStruct = productVM.Product.Attributes["CodeStructALL"].GetValue<string>()!.Replace(productVM.Product.Attributes["ProductCodeALL"].GetValue<string>()!,
                            newProductVM.Product.Attributes["ProductCodeALL"].GetValue<string>());
                        newProductVM.Product.Attributes["CodeStructALL"].SetValue(codeStruct);
                        newProductVM.CheckChanges.IsDisableChangeChecking = false;
                    }

                    // Only same-class copies join the current product list and get their image
                    // changed for the current class.
                    if (newProduct.ClassID == originalClassID)
                    {
                        mainVm.ProductVMs.Add(newProductVM);

                        CImageManager.Instance.ChangeProductImage(newProductVM, mainVm.CurrentClass.QbaseClass);
                    }

                    // Pressurization units are saved with save: false and saveImages: true; every
                    // other class uses the default save arguments.
                    if (originalClassID == CDataInfo.PressurizationUnits.ClassID)
                    {
                        mainVm.SaveProductWithVariants(newProductVM.Product, save: false, saveImages: true);
                    }
                    else
                    {
                        mainVm.SaveProductWithVariants(newProductVM.Product);
                    }

                    return newProductVM;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the copy is routed through CopySingleProduct; otherwise returns the
        /// light view model of the new variant.
        /// </summary>
        public VariantLightVM CopySingleVariant(ProductVM productVm)
        {
            // Outside SModeTwo the current variant is copied as a whole new product through a
            // dialog view model built for it, and that product is not returned.
            if (productVm.Product.IsNotSModeTwo())
            {
                CopyDialogVM copyDialogVM = new CopyDialogVM(productVm.CurrentVariantVM.Variant);
                CopySingleProduct(productVm, copyDialogVM);
                return null;
            }

            Variant newVariant = productVm.CurrentVariantVM.Variant.Clone(null, null, null, true)!;
            // Suffix search: source code V1 tries V1(1), then V1(2) and so on while any light view
            // model of the product has that code. At 1000 the search stops and V1(1000) is kept
            // even if taken.
            int number = 1;
            var copyProductCode = productVm.CurrentVariantVM.Variant.Attributes["ProductCodeALL"].GetValue<string>() + String.Format("({0})", number.ToString());

            while (productVm.VariantLightVMs.Any(x => x.Variant.Attributes["ProductCodeALL"].GetValue<string>().Equals(copyProductCode)) && number < 1000)
            {
                number++;
                copyProductCode = productVm.CurrentVariantVM.Variant.Attributes["ProductCodeALL"].GetValue<string>() + string.Format("({0})", number.ToString());
            }

            newVariant.Attributes["McrUpdateQParams"].SetValue((byte)0);
            newVariant.Attributes["ProductCodeALL"].SetValue(copyProductCode);

            // The variant joins the product's model list before saving. It is then wrapped in a
            // full and a light view model, each added to its own list on the product view model.
            productVm.Product.Variants.Add(newVariant);

            mainVm.QbController.SaveVariant(newVariant, false);

            VariantVM variantVM = mainVm.GetVariantViewModel(newVariant);

            productVm.VariantVMs.Add(variantVM);
            VariantLightVM variantLightVM = new VariantLightVM(newVariant, mainVm);
            productVm.VariantLightVMs.Add(variantLightVM);

            return variantLightVM;
        }
    }
}
