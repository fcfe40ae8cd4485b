/*
 * Tracks unsaved edits to the product and variant currently selected in MainVM, and can roll them
 * back. StoreOriginalProductValues and StoreOriginalVariantValues snapshot attribute, dimension,
 * material, description and web-link values. The Check...Changes methods compare current values
 * with those snapshots and set one Is...Modified flag per area. Each flag setter calls
 * CheckOverallChanges, which ORs the flags into MainVM.IsModified, and the IsValid setter combines
 * that with validity to drive MainVM.IsSaveEnabled. Dimension and material checks also push values
 * into both 3D geometry views and redraw them, and ReturnToOriginalValues restores the snapshots
 * and rebuilds the view models, so the store methods must run before any check or restore.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GarnoNex.Models;
using GarnoNex.Utils;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.Utils;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CheckChanges : BaseVM
    {
        /// <summary>
        /// Taken from MainVM.Instance once at construction. Every method reaches the product and
        /// variant through mainVM.CurrentProductVM at call time instead of keeping its own
        /// reference, so each call acts on whatever is selected at that moment.
        /// </summary>
        private MainVM mainVM;

        // Original values stored when the product and its variant are loaded
        private List<LocalizedDescription> origProductLocalizedDescriptions;
        /// <summary>
        /// Filled by StoreOriginalVariantValues through CloneLocalizedDescriptions and null until
        /// then. CheckLocalizedDescriptionChanges indexes it by position, so its order must match
        /// the variant's current list.
        /// </summary>
        private List<LocalizedDescription> origVariantLocalizedDescriptions;
        /// <summary>
        /// Filled by StoreOriginalProductValues through CloneMarketAreaWebLinks. It is compared by
        /// position in CheckMarketAreaWebLinkChanges and assigned back to the product in
        /// ReturnToOriginalValues.
        /// </summary>
        private List<MarketAreaWebLink> originalMarketAreaWebLinks;

        /// <summary>
        /// Assigning IsValid here runs its setter, so MainVM.Instance must already exist. That
        /// setter also computes MainVM.IsSaveEnabled right away from the current MainVM.IsModified.
        /// </summary>
        public CheckChanges()
        {
            this.mainVM = MainVM.Instance;
            IsValid = true;
        }

        #region Properties

        public MainVM MainVM { get { return this.mainVM; } }

        /// <summary>
        /// Raised only around the DrawDiagram call in CheckAttributeChanges and cleared right after
        /// it. If DrawDiagram throws, the flag stays true. Unlike the flags below, its setter does
        /// not call CheckOverallChanges, so toggling it never changes MainVM.IsModified.
        /// </summary>
        public bool IsDisableChangeChecking
        {
            get { return PropertyValue(() => IsDisableChangeChecking); }
            set { SetPropertyValue(() => IsDisableChangeChecking, value); }
        }

        /// <summary>
        /// This is the first of seven Is...Modified flags. Each setter stores the value and then
        /// re-runs CheckOverallChanges, so setting any one of them immediately recomputes
        /// MainVM.IsModified from all seven.
        /// </summary>
        public bool IsDimensionsModified
        {
            get { return PropertyValue(() => IsDimensionsModified); }
            set { SetPropertyValue(() => IsDimensionsModified, value); CheckOverallChanges(); }
        }

        public bool IsMaterialPropertiesModified
        {
            get { return PropertyValue(() => IsMaterialPropertiesModified); }
            set { SetPropertyValue(() => IsMaterialPropertiesModified, value); CheckOverallChanges(); }
        }

        public bool IsPumpTypeModified
        {
            get { return PropertyValue(() => IsPumpTypeModified); }
            set { SetPropertyValue(() => IsPumpTypeModified, value); CheckOverallChanges(); }
        }

        public bool IsAttributeModified
        {
            get { return PropertyValue(() => IsAttributeModified); }
            set { SetPropertyValue(() => IsAttributeModified, value); CheckOverallChanges(); }
        }

        public bool IsDisplayCodeModified
        {
            get { return PropertyValue(() => IsDisplayCodeModified); }
            set { SetPropertyValue(() => IsDisplayCodeModified, value); CheckOverallChanges(); }
        }

        public bool IsLocalizedDescriptionModified
        {
            get { return PropertyValue(() => IsLocalizedDescriptionModified); }
            set { SetPropertyValue(() => IsLocalizedDescriptionModified, value); CheckOverallChanges(); }
        }

        public bool IsMarketAreaWeblinkModified
        {
            get { return PropertyValue(() => IsMarketAreaWeblinkModified); }
            set { SetPropertyValue(() => IsMarketAreaWeblinkModified, value); CheckOverallChanges(); }
        }

        public bool IsValid
        {
            get
            {
                return PropertyValue(() => IsValid);
            }
            // Save is enabled only when the data is both valid and modified. For example, IsValid
            // = false gives IsSaveEnabled = false even if MainVM.IsModified is true. IsSaveEnabled
            // is recomputed only here, not when CheckOverallChanges changes IsModified.
            set
            {
                SetPropertyValue(() => IsValid, value);
                this.MainVM.IsSaveEnabled = IsValid && this.MainVM.IsModified;
                // Aktuaalisen variantin laskelman validaattori
                if (mainVM.CurrentProductVM?.CurrentVariantVM != null)
                {
                    // The variant receives the inverse flag, so IsValid = true clears
                    // IsValidationErrors. This step is skipped when no variant is selected.
                    mainVM.CurrentProductVM.CurrentVariantVM.IsValidationErrors = !value;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the flags only; the edited values themselves are not reverted. Each assignment
        /// triggers CheckOverallChanges, so MainVM.IsModified is recomputed seven times, and with
        /// the base implementation it ends false.
        /// </summary>
        public virtual void ClearOverallChanges()
        {
            IsDimensionsModified = false;
            IsMaterialPropertiesModified = false;
            IsPumpTypeModified = false;
            IsAttributeModified = false;
            IsDisplayCodeModified = false;
            IsLocalizedDescriptionModified = false;
            IsMarketAreaWeblinkModified = false;
        }

        /// <summary>
        /// Return changes to original values found when reading product
        /// </summary>
        public virtual void ReturnToOriginalValues()
        {
            // Tuotteen/tuotteiden asetukset
            if (mainVM.CurrentProductVM != null)
            {
                // ProductAttributes & LocalizedDescriptions
                mainVM.CurrentProductVM.Product.Attributes.Values.ForEach(x => x.ResetToOriginalValue());
                
                // The stored lists are assigned as they are rather than cloned. Afterwards the
                // product and the snapshot fields refer to the same list objects.
                mainVM.CurrentProductVM.Product.LocalizedDescriptions = this.origProductLocalizedDescriptions;
                mainVM.CurrentProductVM.Product.MarketAreaWebLinks = this.originalMarketAreaWebLinks;
                // The included view models are rebuilt only after the model data has been
                // restored, so they read the restored values. ListHeader is then read from the
                // rebuilt AttributeVMs through the "ProductCodeALL" key.
                mainVM.CurrentProductVM.InitializeIncludedViewModels();
                mainVM.CurrentProductVM.ListHeader = mainVM.CurrentProductVM.AttributeVMs["ProductCodeALL"].GetValue<string>();

                // Variant view models are recreated for the product
                if (mainVM.CurrentProductVM.Product.IsNotSModeTwo())
                {
                    if (mainVM.CurrentProductVM.CurrentVariantVM != null)
                    {
                        mainVM.CurrentProductVM.CurrentVariantVM.ListHeader = mainVM.CurrentProductVM.AttributeVMs["ProductCodeALL"].GetValue<string>();
                    }
                    // The variant view models are rebuilt only when a class is selected and it is
                    // none of these five classes. For example, GeneralVentilationProduct enters
                    // this branch, while MplusProduct keeps its existing variant view models.
                    if (mainVM.CurrentClass != null && mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.ElectricalPanelProduct && mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.MplusProduct && mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.MplusExhProduct && mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.MplusModularProduct && mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.RevitElectricalPanelProduct)
                    {
                        // The product is re-derived from its restored data first, so the variant
                        // view models created next are built from the updated product.
                        mainVM.CurrentProductVM.Product.ProductUpdateAfterRead(mainVM.CurrentClass.QbaseClass, mainVM.QbController);
                        // Both general ventilation classes get exactly one full VariantVM. Every
                        // other class entering this branch gets one VariantLightVM built from the
                        // product, plus one full VariantVM, after both lists are cleared.
                        if (mainVM.CurrentClass.QbaseClass == (uint)eProductClassCode.GeneralVentilationProduct || mainVM.CurrentClass.QbaseClass == (uint)eProductClassCode.GeneralVentilationSimpleProduct)
                        {
                            mainVM.CurrentProductVM.VariantVMs.Clear();
                            VariantVM variantVM = mainVM.GetVariantViewModelForProduct(mainVM.CurrentProductVM);
                            mainVM.CurrentProductVM.VariantVMs.Add(variantVM);
                        }
                        else
                        {
                            VariantLightVM variantLightVM = new VariantLightVM(mainVM.CurrentProductVM.Product, this.MainVM);
                            mainVM.CurrentProductVM.VariantLightVMs.Clear();
                            mainVM.CurrentProductVM.VariantVMs.Clear();
                            mainVM.CurrentProductVM.VariantLightVMs.Add(variantLightVM);
                            mainVM.CurrentProductVM.VariantVMs.Add(mainVM.GetVariantViewModelForProduct(mainVM.CurrentProductVM));
                        }
                    }
                }
                // Raised after the rebuild so that bindings read the new variant lists and the
                // restored header.
                mainVM.CurrentProductVM.NotifyProperties();

                // Variantin asetukset
                if (mainVM.CurrentProductVM.CurrentVariantVM != null)
                {
                    ProductClass pc = mainVM.CurrentClass;
                    // Proceeds when the product IsSModeTwo, when the class is ElectricalPanel,
                    // Mplus, MplusExh or MplusModular, or when it is RevitElectricalPanel. For
                    // example, a GeneralVentilationProduct that is not in S-mode two fails the
                    // test and keeps the freshly built variant view model. An MplusProduct passes
                    // the test and has its current variant reset in place.
                    if (pc != null && (!(!mainVM.CurrentProductVM.Product.IsSModeTwo() && pc.QbaseClass != (uint)eProductClassCode.ElectricalPanelProduct && pc.QbaseClass != (uint)eProductClassCode.MplusProduct && pc.QbaseClass != (uint)eProductClassCode.MplusExhProduct && pc.QbaseClass != (uint)eProductClassCode.MplusModularProduct) || pc.QbaseClass == (uint)eProductClassCode.RevitElectricalPanelProduct))
                    {
                        // Dimensions, attributes, descriptions and materials are reset on the
                        // model first. The attribute, dimension and description view models are
                        // rebuilt afterwards, so they display the restored values rather than the
                        // edited ones.
                        mainVM.CurrentProductVM.CurrentVariantVM.Variant.Dimensions.ForEach(x => x.Value = x.OriginalValue);
                        mainVM.CurrentProductVM.CurrentVariantVM.Variant.Attributes.Values.ForEach(x => x.ResetToOriginalValue());

                        // LocalizedDescriptions
                        mainVM.CurrentProductVM.CurrentVariantVM.Variant.LocalizedDescriptions = this.origVariantLocalizedDescriptions;
                        mainVM.CurrentProductVM.CurrentVariantVM.MaterialVMs.ForEach(x => x.ResetToOriginalMaterial());
                        mainVM.CurrentProductVM.CurrentVariantVM.SetAttributeVMs();
                        mainVM.CurrentProductVM.CurrentVariantVM.SetDimensionVMs();
                        mainVM.CurrentProductVM.CurrentVariantVM.SetLocalizedDescriptionVMs();
                        mainVM.CurrentProductVM.CurrentVariantVM.ListHeader = mainVM.CurrentProductVM.CurrentVariantVM.AttributeVMs["ProductCodeALL"].GetValue<string>();
                        mainVM.CurrentProductVM.CurrentVariantVM.NotifyProperties();
                    }

                    // Palauta myös 3D-malli alkuperäiseen tilaan
                    mainVM.Vari3DGeometryV.Product3DGeometryVM.GeometryViewControl.SetQmodelParameters(mainVM.CurrentProductVM.CurrentVariantVM.Variant);
                    // Both geometry views receive the current variant's parameters before either
                    // one redraws, so the main view and the service-area view show the same
                    // restored state.
                    mainVM.Vari3DGeometryServiceAreaV.Product3DGeometryVM.GeometryViewControl.SetQmodelParameters(mainVM.CurrentProductVM.CurrentVariantVM.Variant);
                    mainVM.Vari3DGeometryV.Product3DGeometryVM.GeometryViewControl.DrawModel(mainVM.Vari3DGeometryV.Product3DGeometryVM.IsLabelsShown ? Qdraw.viewMode.mode_ModelWithLabels : Qdraw.viewMode.mode_Model);
                    mainVM.Vari3DGeometryServiceAreaV.Product3DGeometryVM.GeometryViewControl.DrawModel(mainVM.Vari3DGeometryV.Product3DGeometryVM.IsLabelsShown ? Qdraw.viewMode.mode_ModelWithLabels : Qdraw.viewMode.mode_Model);

                    // The product image is refreshed only when a class is known, because the class
                    // code selects the image.
                    if (pc != null)
                    {
                        CImageManager.Instance.ChangeProductImage(mainVM.CurrentProductVM, pc.QbaseClass);
                    }
                }

                // Electrical Panel -tuotteen Revit-kategoria ja IP-luokka
                if (mainVM.CurrentProductVM is ElectricalProductVM electricalProductVM)
                {
                    // Runs after all other restoration, so the Revit category and IP class are set
                    // from the product as it now stands.
                    electricalProductVM.SetRevitCategoryTypeAndIPClass();
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no product, no variant, or no dimension view models. Past
        /// this guard, SaDimensionVMs and MainVM.CurrentClass are used without null checks.
        /// </summary>
        public void CheckDimensionChanges()
        {
            if (mainVM.CurrentProductVM == null ||
                mainVM.CurrentProductVM.CurrentVariantVM == null ||
                mainVM.CurrentProductVM.CurrentVariantVM.DimensionVMs == null)
                return;

            VariantVM currentVariantVM = mainVM.CurrentProductVM.CurrentVariantVM;

            // The dimensions count as modified when any regular or service-area dimension VM has a
            // Value that differs from its OriginalValue. The result goes through the flag setter,
            // so it also updates MainVM.IsModified.
            this.IsDimensionsModified = currentVariantVM.DimensionVMs.Any(x => !x.Value.Equals(x.OriginalValue)) || currentVariantVM.SaDimensionVMs.Any(p => !p.Value.Equals(p.OriginalValue));
            // For a manifold variant, the model parameters, the dP curve list and the variant view
            // models are rebuilt, but only while the dimensions differ from their originals.
            if ((currentVariantVM is ManifoldVariantVM mVm) && IsDimensionsModified)
            {
                mVm.ManifoldProduct.UpdateQmodelParamsFromDimensions();
                mVm.ManifoldProduct.InitializeADpCurvesManifoldList();
                mVm.SetVariantViewModels();
            }

            // This compares against DrawnValue rather than OriginalValue, so the redraw decision
            // is independent of the modified flag. A dimension can be modified and still need no
            // redraw when its Value already equals DrawnValue.
            bool isDimensionsChanged = currentVariantVM.DimensionVMs.Any(x => !x.Value.Equals(x.DrawnValue)) || currentVariantVM.SaDimensionVMs.Any(p => !p.Value.Equals(p.DrawnValue));
            
            if (isDimensionsChanged)
            {
                // Pyydä piirtäjä piirtämään 3D-malli uudelleen
                GeometryViewControl vari3DGeometryViewControl = mainVM.Vari3DGeometryV.Product3DGeometryVM.GeometryViewControl;
                GeometryViewControl vari3DGeometryServiceAreaViewControl = mainVM.Vari3DGeometryServiceAreaV.Product3DGeometryVM.GeometryViewControl;
                vari3DGeometryViewControl.SetQmodelParameters(currentVariantVM.Variant);
                vari3DGeometryServiceAreaViewControl.SetQmodelParameters(currentVariantVM.Variant);
                vari3DGeometryViewControl.DrawModel(mainVM.Vari3DGeometryV.Product3DGeometryVM.IsLabelsShown ? Qdraw.viewMode.mode_ModelWithLabels : Qdraw.viewMode.mode_Model);
                vari3DGeometryServiceAreaViewControl.DrawModel(mainVM.Vari3DGeometryServiceAreaV.Product3DGeometryVM.IsLabelsShown ? Qdraw.viewMode.mode_ModelWithLabels : Qdraw.viewMode.mode_Model);

                // Kanavaliitäntöjen tarkistus
                if (mainVM.CurrentProductVM.Product is GeneralVentilationProduct gventprod)
                {
                    GeneralVentilationVariantVM gventvm = (GeneralVentilationVariantVM)currentVariantVM;
                    if (gventvm != null)
                    {
                        gventvm.IsDimensionErrors = false;
                        GeneralVentilationVariant gventvariant = (GeneralVentilationVariant)gventvm.Variant;
                        if (gventvariant != null)
                        {
                            // Only ports with connectionpointID from 200 to 299 inclusive are
                            // counted. For example, port IDs 150, 201 and 250 give a count of 2.
                            List<CConnectionPortSizes> ductPortSizes = gventvariant.GetConnectionPortSizeList().FindAll(portSize => portSize.connectionpointID > 199 && portSize.connectionpointID < 300);

                            // With a count of 2 and NofDuctConnections of 3, the mismatch marks a
                            // dimension error only when the product has more than one variant. A
                            // single-variant product is never flagged here.
                            if (ductPortSizes.Count != gventprod.NofDuctConnections)
                            {
                                // Useammalla variantilla kanavaliitäntöjen määrä ei täsmää, merkitään virhe
                                if (gventprod.Variants.Count > 1)
                                {
                                    gventvm.IsDimensionErrors = true;
                                }
                            }
                        }
                    }
                }

                // Päivitä dimensiot...
                bool updateImage = false;
                uint classId = this.mainVM.CurrentClass.QbaseClass;
                // Ordinary products, meaning not S-mode two and not one of the five listed
                // classes, recompute model parameters for the whole product. The other products
                // fall through to the variant-only update.
                if (this.mainVM.CurrentProductVM.Product.IsNotSModeTwo() && classId != (uint)eProductClassCode.ElectricalPanelProduct && classId != (uint)eProductClassCode.RevitElectricalPanelProduct && classId != (uint)eProductClassCode.MplusModularProduct && classId != (uint)eProductClassCode.MplusProduct && classId != (uint)eProductClassCode.MplusExhProduct)
                {
                    mainVM.CurrentProductVM.Product.UpdateQmodelParamsFromDimensions();
                    updateImage = true;
                }
                else
                {
                    // Tuoteryhmällä päivitetään vain variantin dimensiot
                    if (currentVariantVM.Variant.ID.Equals(mainVM.CurrentProductVM.VariantLightVMs[0].Variant.ID))
                    {
                        currentVariantVM.Variant.UpdateQmodelParamsFromDimensions();
                        updateImage = true;
                    }
                }
            
                // The image is changed only when one of the two parameter updates above actually
                // ran.
                if (updateImage)
                {
                    // Vaihda tuotteen kuvastoinnit
                    CImageManager.Instance.ChangeProductImage(mainVM.CurrentProductVM, mainVM.CurrentClass.QbaseClass);
                }
            }

            // Dimension-attribuutit vertailuarvoa varten
            currentVariantVM.AfterDimensionChangesCheckedAndSet();           
        }

        /// <summary>
        /// Product attributes are checked first, ignoring "SizeList_" and "VersionID"; variant
        /// attributes are consulted only when the product shows no change. Diagrams are then
        /// redrawn only when a variant is selected and the class is one of the listed ones or
        /// VavTerminalProduct. MainVM.CurrentClass must be non-null for that test.
        /// </summary>
        public void CheckAttributeChanges()
        {
            bool isAttributesChanged = false;

            if (mainVM.CurrentProductVM != null)
            {
                // Muutokset attribuuteissa johtuvat tuotteen muutoksista...
                isAttributesChanged = mainVM.CurrentProductVM.Product.Attributes.Values.Where(x => !x.AttributeName.Equals("SizeList_") && !x.AttributeName.Equals("VersionID")).Any(x => x.IsValueChanged);
                // This reads the "ProductCodeALL" attribute through the indexer, so the product
                // must carry that attribute. The test applies only in the product-level view,
                // where no variant is selected.
                if (mainVM.CurrentProductVM.Product.Attributes["ProductCodeALL"].IsValueChanged && mainVM.CurrentProductVM.CurrentVariantVM == null)
                {
                    // Lajittele tuotelista
                    mainVM.ProductVMs.OrderBy(p => p.Product.Name).ToList();
                }

                // Muutokset attribuuteissa johtuvat variantin muutoksista...
                if (isAttributesChanged == false)
                {
                    // The comparison with true turns the null result, when no variant is selected,
                    // into false.
                    isAttributesChanged = mainVM.CurrentProductVM.CurrentVariantVM?.Variant.Attributes.Values.Any(x => x.IsValueChanged) == true;
                }
            }
            
            // Attribuuttien muutosten arvon asetus
            this.IsAttributeModified = isAttributesChanged;

            // ...ja diagrammin muutokset johtuvat tuotteen ja variantin attribuuttien muutoksista...
            if (mainVM.CurrentProductVM?.CurrentVariantVM != null &&
                (!(mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.ElectricalPanelProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.ElectricalPanelSimpleProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.GeneralVentilationProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.MalliProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.MplusModularProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.MplusProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.MplusExhProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.RevitElectricalPanelProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.ElectricalBoxProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.EmsProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.FanProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.FanSimpleProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.ElectricFanHeaterProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.RevitFanProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.RGEProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.VPBoxProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.RGFanProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.ManifoldProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.PFProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.CProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.APPAProduct &&
                mainVM.CurrentClass.QbaseClass != (uint)eProductClassCode.APPKProduct) ||
                mainVM.CurrentClass.QbaseClass == (uint)eProductClassCode.VavTerminalProduct)
                )
            {
                // Disabloidaan variantin attribuuttien muutoskontrolli diagrammin piirron ajaksi
                this.IsDisableChangeChecking = true;

                // ProductCodeHC -attribuutin arvo palautetaan tallennuksen esikäsittelyn jälkeen
                if (mainVM.CurrentClass.QbaseClass == (uint)eProductClassCode.GeneralVentilationProduct )
                {
                    // The HC product code is captured before ProductUpdateBeforeSave and written
                    // back afterwards. The diagram therefore sees the preprocessed product, but
                    // that one attribute keeps its edited value. The attribute is assumed to
                    // exist.
                    ProductAttribute hcAtt;
                    mainVM.CurrentProductVM.Product.TryGetAttribute(Constants.C_Q_PRODUCT_CODE_HC, out hcAtt);
                    string hcValue = hcAtt.GetValue<string>();
                    mainVM.CurrentProductVM.Product.ProductUpdateBeforeSave(andUpdateMainAttributes:true);
                    hcAtt.SetValue(hcValue);
                }

                // ...ja piirretään variantin diagrammit uudelleen
                mainVM.DiagramControl.DrawDiagram(this.mainVM.CurrentProductVM.CurrentVariantVM);

                // enabloidaan variantin attribuuttien muutoskontrolli
                this.IsDisableChangeChecking = false;
            }
        }

        /// <summary>
        /// There are no null guards, so a product and a variant must be selected. Two separate
        /// flags are set: IsMaterialPropertiesModified compares against the stored originals, while
        /// the variant's IsMaterialChanges compares against the product's
        /// DefaultMaterialsFromQmodel.
        /// </summary>
        public void CheckMaterialChanges()
        {
            IsMaterialPropertiesModified = mainVM.CurrentProductVM.CurrentVariantVM.MaterialVMs.Any(x => x.IsMaterialChanges());
            mainVM.CurrentProductVM.CurrentVariantVM.IsMaterialChanges = MaterialVM.AreMaterialListsEqual(mainVM.CurrentProductVM.CurrentVariantVM.MaterialVMs, mainVM.CurrentProductVM.DefaultMaterialsFromQmodel) == false;

            GeometryViewControl vari3DGeometryViewControl = mainVM.Vari3DGeometryV.Product3DGeometryVM.GeometryViewControl;
            // Only the main view receives the material colours. Both views are redrawn, each using
            // its own IsLabelsShown setting.
            vari3DGeometryViewControl.SetColorsToQmodel(mainVM.CurrentProductVM.CurrentVariantVM.MaterialVMs);
            
            vari3DGeometryViewControl.DrawModel(mainVM.Vari3DGeometryV.Product3DGeometryVM.IsLabelsShown ? Qdraw.viewMode.mode_ModelWithLabels : Qdraw.viewMode.mode_Model);

            GeometryViewControl vari3DGeometryServiceAreaViewControl = mainVM.Vari3DGeometryServiceAreaV.Product3DGeometryVM.GeometryViewControl;           
            vari3DGeometryServiceAreaViewControl.DrawModel(mainVM.Vari3DGeometryServiceAreaV.Product3DGeometryVM.IsLabelsShown ? Qdraw.viewMode.mode_ModelWithLabels : Qdraw.viewMode.mode_Model);
        }

        /// <summary>
        /// The descriptions are compared by position with the snapshots, so the originals must be
        /// at least as long as the current lists. For example, three current entries require
        /// indices 0 to 2 to exist in the snapshot. The product loop scans every entry, while the
        /// variant loop stops at its first difference.
        /// </summary>
        public void CheckLocalizedDescriptionChanges()
        {
            bool isLocalizedDescriptionChanged = false;
            int index = 0;

            if (mainVM.CurrentProductVM?.Product.LocalizedDescriptions != null)
            {
                // Check if Product's LocalizedDescriptions are changed
                foreach (LocalizedDescription item in mainVM.CurrentProductVM.Product.LocalizedDescriptions)
                {
                    if (!item.IsValueEqual(this.origProductLocalizedDescriptions.ElementAt(index)))
                    {
                        isLocalizedDescriptionChanged = true;
                    }
                    index++;
                }

                // The variant descriptions are examined only when every product description still
                // matches, because one difference is enough to set the flag.
                if(!isLocalizedDescriptionChanged)
                {
                    // Check if Variant's LocalizedDescriptions are changed
                    index = 0;
                    // When no variant is selected, only the product descriptions decide the
                    // result.
                    if(mainVM.CurrentProductVM.CurrentVariantVM?.Variant.LocalizedDescriptions != null)
                    {
                        foreach (LocalizedDescription item in mainVM.CurrentProductVM.CurrentVariantVM.Variant.LocalizedDescriptions)
                        {
                            if (!item.IsValueEqual(this.origVariantLocalizedDescriptions.ElementAt(index)))
                            {
                                isLocalizedDescriptionChanged = true;
                                break;
                            }
                            index++;
                        }
                    }
                }                
            }

            // Asetetaan LocalizedDescriptionin muutoksen arvo
            this.IsLocalizedDescriptionModified = isLocalizedDescriptionChanged;
        }

        /// <summary>
        /// The web links are compared by position with originalMarketAreaWebLinks, which must
        /// therefore be at least as long as the current list. When the product has no web links,
        /// the flag is set to false.
        /// </summary>
        public void CheckMarketAreaWebLinkChanges()
        {
            bool isMarketAreaWebLinkChanged = false;

            if (mainVM.CurrentProductVM?.Product.MarketAreaWebLinks != null)
            {
                // Check if Product's MarketAreaWebLinks object is changed
                int index = 0;
                foreach (MarketAreaWebLink item in mainVM.CurrentProductVM.Product.MarketAreaWebLinks)
                {
                    if (!item.IsValueEqual(this.originalMarketAreaWebLinks.ElementAt(index)))
                    {
                        isMarketAreaWebLinkChanged = true;
                    }

                    index++;
                }
            }

            // Asetetaan MarketAreaWebLinkin muutoksen arvo
            this.IsMarketAreaWeblinkModified = isMarketAreaWebLinkChanged;
        }

        /// <summary>
        /// This must run after a product is loaded and before any check or restore, because those
        /// compare against or copy back what is stored here. Descriptions and web links are stored
        /// as copies, so later edits do not change the snapshot.
        /// </summary>
        public void StoreOriginalProductValues()
        {
            if (mainVM.CurrentProductVM?.Product.Attributes != null)
            {
                // Asetetaan alkuperäinen Product-objektin attribuuttien arvo.
                mainVM.CurrentProductVM?.Product.Attributes.Values.ForEach(x => x.SetOriginalValue<object>());

                // Asetetaan alkuperäinen Product-objektin LocalizedDescriptions.
                this.origProductLocalizedDescriptions = this.CloneLocalizedDescriptions(mainVM.CurrentProductVM.Product);

                // Asetetaan alkuperäinen Product-objektin MarketAreaWebLinks.
                this.originalMarketAreaWebLinks = this.CloneMarketAreaWebLinks(mainVM.CurrentProductVM.Product);
            }
        }

        /// <summary>
        /// The body is empty, so calling it on this class does nothing unless it is overridden.
        /// </summary>
        public virtual void CheckKoctChanges(FanVariantVM.StructTypes structType)
        {
        }

        /// <summary>
        /// Each part is stored under its own guard. Dimension and attribute originals need
        /// DimensionVMs, material originals need MaterialVMs, and description originals need only a
        /// selected variant.
        /// </summary>
        public virtual void StoreOriginalVariantValues()
        {
            // Asetetaan alkuperäinen Variant-objektin DimensionVM-arvot.
            if (mainVM.CurrentProductVM?.CurrentVariantVM?.DimensionVMs != null)
            {
                // The originals are written on the model's Dimensions, not on the view models.
                // CheckDimensionChanges compares each view model's Value with its OriginalValue.
                mainVM.CurrentProductVM.CurrentVariantVM.Variant.Dimensions.ForEach(x => x.OriginalValue = x.Value);

                // Asetetaan alkuperäinen Variant-objektin attribuuttien arvo.
                mainVM.CurrentProductVM?.CurrentVariantVM.Variant.Attributes.Values.ForEach(x => x.SetOriginalValue<object>());
            }

            // Asetetaan alkuperäinen Variant-objektin MaterialVM-arvot.
            if (mainVM.CurrentProductVM?.CurrentVariantVM?.MaterialVMs != null)
            {
                mainVM.CurrentProductVM.CurrentVariantVM.MaterialVMs.ForEach(x => x.SetOriginalMaterial());
            }

            if (mainVM.CurrentProductVM?.CurrentVariantVM != null)
            {
                // Asetetaan alkuperäinen Variant-objektin LocalizedDescriptions.
                this.origVariantLocalizedDescriptions = this.CloneLocalizedDescriptions(mainVM.CurrentProductVM.CurrentVariantVM.Variant);
            }
        }

        /// <summary>
        /// Method to store original value from BaseElement BaseElement.LocalizedDescriptions' items.
        /// </summary>
        /// <param name="baseElement">Element whose LocalizedDescriptions are cloned</param>
        public List<LocalizedDescription> CloneLocalizedDescriptions(BaseElement baseElement)
        {
            // Copies only Description, Language and LanguageCodeShort into new objects, so later
            // edits to the element's items do not reach the copies. A null element or a null
            // collection yields an empty list, not null.
            List<LocalizedDescription> cloneItems = new List<LocalizedDescription>();
            if (baseElement?.LocalizedDescriptions != null)
            {
                foreach (LocalizedDescription item in baseElement.LocalizedDescriptions)
                {
                    LocalizedDescription localDescClone = new LocalizedDescription
                    {
                        Description = item.Description,
                        Language = item.Language,
                        LanguageCodeShort = item.LanguageCodeShort
                    };
                    cloneItems.Add(localDescClone);
                }
            }
            return cloneItems;
        }

        /// <summary>
        /// Method to store original value from BaseElement BaseElement.MarketAreaWebLinks' items.
        /// </summary>
        /// <param name="baseElement">Element whose MarketAreaWebLinks are cloned</param>
        public List<MarketAreaWebLink> CloneMarketAreaWebLinks(BaseElement baseElement)
        {
            // Copies the eight listed properties into new MarketAreaWebLink objects. A null
            // element or a null collection yields an empty list.
            List<MarketAreaWebLink> cloneItems = new List<MarketAreaWebLink>();
            if (baseElement?.MarketAreaWebLinks != null)
            {
                foreach (MarketAreaWebLink item in baseElement.MarketAreaWebLinks)
                {
                    MarketAreaWebLink marketAreaWebLinkClone = new MarketAreaWebLink
                    {
                        Code = item.Code,
                        Country = item.Country,
                        MarketAreaCodeShort = item.MarketAreaCodeShort,
                        MarketAreaCodeString = item.MarketAreaCodeString,
                        MarketAreaInUse = item.MarketAreaInUse,
                        MarketAreaWeblinkShort = item.MarketAreaWeblinkShort,
                        MarketAreaWeblinkString = item.MarketAreaWeblinkString,
                        WebLink = item.WebLink
                    };
                    cloneItems.Add(marketAreaWebLinkClone);
                }
            }
            return cloneItems;
        }

        /// <summary>
        /// ORs isChildChanges with the seven area flags and writes the result to MainVM.IsModified.
        /// For example, when only IsAttributeModified is true the result is true, and clearing it
        /// with no other flag set makes it false. Callers can pass true to force the modified state
        /// regardless of the flags.
        /// </summary>
        public virtual void CheckOverallChanges(bool isChildChanges = false)
        {
            var isModified = isChildChanges || IsMaterialPropertiesModified || IsPumpTypeModified || IsDimensionsModified || IsAttributeModified || IsDisplayCodeModified || IsLocalizedDescriptionModified || IsMarketAreaWeblinkModified;
            // Asetetaan kokonaismuutoksen arvo
            mainVM.IsModified = isModified;
        }

        /// <summary>
        /// Returns false without any side effect when customChangeCheck is null. Otherwise it first
        /// refreshes the attribute flags and then compares the product attribute's OriginalValue
        /// element by element with the given list.
        /// </summary>
        public bool RunCustomAttributeChangeCheck<T>(Func<object, object, bool> customChangeCheck, string attributeName, T array) where T : IList
        {
            if (customChangeCheck == null)
            {
                // Nothing to do here
                return false;
            }
            CheckAttributeChanges();
            // Through the as-cast, an original stored as string[] is accepted through array
            // covariance. An original stored as, for example, int[] becomes null and is treated as
            // having no original.
            object[] originalArray = this.mainVM.CurrentProductVM.Product.Attributes[attributeName].OriginalValue as object[];
            if (originalArray == null && array != null)
            {
                return true;
            }
            if (originalArray != null)
            {
                // The size of the lists might be different!
                if (array == null || array.Count != originalArray.Length)
                {
                    return true;
                }

                // Items are paired by index, and the first pair the delegate reports as different
                // returns true. For example, the original [1,2,3] and the new list [1,2,4] with a
                // not-equal check return true at index 2.
                for (int i = 0; i < originalArray.Length; i++)
                {
                    object oldVal = originalArray[i];
                    object newVal = array[i];
                    if (customChangeCheck(oldVal, newVal))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Works like RunCustomAttributeChangeCheck, but for a single object. Exactly one side
        /// being null counts as a change, both sides being null counts as no change, and otherwise
        /// the delegate decides.
        /// </summary>
        public bool RunCustomAttributeChangeCheckObject<T>(Func<object, object, bool> customChangeCheck, string attributeName, T mcrecord)
        {
            if (customChangeCheck == null)
            {
                // Nothing to do here
                return false;
            }
            CheckAttributeChanges();
            object originalObject = this.mainVM.CurrentProductVM.Product.Attributes[attributeName].OriginalValue;
            if (originalObject == null && mcrecord != null)
            {
                return true;
            }
            if (originalObject != null && mcrecord == null)
            {
                return true;
            }
            if (originalObject != null)
            {
                if (customChangeCheck(originalObject, mcrecord))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
