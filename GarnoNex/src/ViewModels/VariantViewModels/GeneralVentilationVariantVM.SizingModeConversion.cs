/*
 * Converts the current ventilation product to the MODE2Q sizing mode, building one saved variant
 * per shape or a single default variant when there are no shapes. The old variant's data is read
 * first, and the old variant and all variant lists are removed before the new variants are built.
 * Each new variant takes the old flow and pressure limits and electrical data, plus pressure,
 * sound and safety-distance data if the conversion dialog asks for them. The product is then
 * stripped of its shape and measurement data and saved. Two helpers re-read a variant and clear
 * its throw-length data or its ventilation data.
 */
using System;
using System.Collections.Generic;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using GarnoNex.Utils;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using GarnoNex.Interfaces;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public partial class GeneralVentilationVariantVM : CodeStructVariantVM, IKoctDevice, ISafetyDistanceDevice
    {
        /// <summary>
        /// The sizingModeConversionVM supplies the user's choices: which data groups to copy, flow
        /// or velocity, and the damper type. Variants are saved one by one as they are built, and
        /// the product is saved only at the end.
        /// </summary>
        public void ChangeToSM2CmdExecute(SizingModeConversionVM sizingModeConversionVM)
        {
            // The old variant's values must be read here, before it is removed from the database
            // and the lists are cleared below.
            var oldVariant = (GeneralVentilationVariant)Variant;
            // Captured before the rebuild; in the loop it decides whether each shape is cast to a
            // rectangle or a cylinder view model.
            bool isRectCylinder = IsSizingMode5;
            var product = productVM.Product;
            // The flow and pressure limits and the electrical connection data are kept in locals
            // so they can be copied into every new variant after the old one is gone.
            oldVariant.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.Qmin_Qmax_dpmin_dpmax }), out var oldAirDeviceDimDataAttr);
            var oldAirDeviceDimData = (AirDeviceDimData)oldAirDeviceDimDataAttr.GetValue<object>();
            oldVariant.TryGetAttribute(MCCommonUtils.GetName(new { VariantAttributeID.QpdElectConnDimData }), out var oldQpdElectConnAttr);
            var QpdElectConnDimData = (QpdElectConnDimData)oldQpdElectConnAttr.GetValue<object>();
            // Both the view-model list and the product's variant list are emptied so that the
            // rebuilt variants are the only ones saved and shown; the old variant (the product's
            // data as one variant, stored with the product once saved) leaves the database too.
            MainVM.QbController.RemoveProduct(oldVariant);
            productVM.VariantLightVMs.Clear();
            product.Variants.Clear();
            product.TryGetAttribute(MCCommonUtils.GetName(new { AProduct.SizingMode }), out var SizingModeAttrPrd);
            // The product's sizing mode becomes MODE2Q; if the product has no SizingMode
            // attribute, the null-conditional call skips this.
            SizingModeAttrPrd?.SetValue((short)MCCommonUtils.CalcMode.MODE2Q);
            ((CheckVentilationChanges)MainVM.CurrentProductVM.CheckChanges).IsDrawDisabled = true; 
            
            // The wait cursor is shown only for more than 200 shapes, but the cursor is reset to
            // default at the end in every case.
            if (ShapeVMs.Count > 200)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            }
            var _variantFactory = new VariantFactory();
            if (ShapeVMs.Count == 0)
            {
                // With no shapes, one template variant is made for the current class and given the
                // localized default name.
                var variant = (GeneralVentilationVariant)_variantFactory.GetVariantTemplate(MainVM.CurrentClass.QbaseClass, product, null);
                variant.TryGetAttribute(MCCommonUtils.GetName(new { AVariant.Name }), out var AVariantNameAttr);
                AVariantNameAttr.SetValue(App.LocalStr("DefaultText_NewVariant"));
                product.Variants.Add(variant);
                product.SetQModelParams((Variant)variant);
                bool qbfChanged = true;
                // The variant is saved here and again after the class-specific change below, so
                // the second save carries the Fnc value.
                MainVM.QbController.SaveVariant((Variant)variant, qbfChanged);
                // Only these three classes get a fresh limits object whose Fnc depends on this
                // view model's IsUsingFlow or IsUsingVelocity. If neither is set, the template
                // value stays.
                if (variant.ClassID == 5724225u
                    || variant.ClassID == 4610113u
                    || variant.ClassID == 5462081u)
                {
                    variant.TryGetAttribute(CommonUtils.GetName(new { CVariantAttrId.Qmin_Qmax_dpmin_dpmax }), out var attrQminAndqmax);
                    if (attrQminAndqmax != null && IsUsingFlow)
                    {
                        attrQminAndqmax.SetValue<object>(new AirDeviceDimData() { Fnc = (int)Enums.EAirDeviceDimFnc.dppc });
                    }
                    else if (attrQminAndqmax != null && IsUsingVelocity)
                    {
                        attrQminAndqmax.SetValue<object>(new AirDeviceDimData() { Fnc = (int)Enums.EAirDeviceDimFnc.dpv_pc });
                    }
                }
                MainVM.QbController.SaveVariant((Variant)variant, qbfChanged);

                var variantLightVM = new VariantLightVM((Variant)variant, MainVM);
                MainVM.CurrentProductVM.VariantLightVMs.Add(variantLightVM);
            }
            else
            {
                foreach (ShapeVM shapeVM in ShapeVMs)
                {
                    // The shape's Code becomes the variant name; a null or empty code falls back
                    // to the localized default name.
                    string newName = shapeVM.Code;
                    var newVariant = (GeneralVentilationVariant)_variantFactory.GetVariantTemplate(MainVM.CurrentClass.QbaseClass, product, null);
                    newVariant.TryGetAttribute(MCCommonUtils.GetName(new { AVariant.Name }), out var AVariantNameAttrNew);
                    AVariantNameAttrNew.SetValue(!string.IsNullOrEmpty(newName) ? newName : App.LocalStr("DefaultText_NewVariant"));
                    product.Variants.Add(newVariant);
                    product.SetQModelParams((Variant)newVariant);
                    // The product's Q-model parameters are set and copied onto the new variant
                    // before VariantUpdateAfterRead runs on it.
                    QmodelParams.CopyQmodelParams(product, newVariant);
                    newVariant.VariantUpdateAfterRead();

                    newVariant.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.Qmin_Qmax_dpmin_dpmax }), out var newAirDeviceDimDataAttr);
                    var newAirDeviceDimData = (AirDeviceDimData)newAirDeviceDimDataAttr.GetValue<object>();
                    // Limits are copied only when both the template and the old variant have a
                    // limits object; otherwise the template's values stay.
                    if (newAirDeviceDimData != null)
                    {
                        if (oldAirDeviceDimData != null)
                        {
                            newAirDeviceDimData.qvmin = oldAirDeviceDimData.qvmin;
                            newAirDeviceDimData.qvmax = oldAirDeviceDimData.qvmax;
                            newAirDeviceDimData.dpmin = oldAirDeviceDimData.dpmin;
                            newAirDeviceDimData.dpmax = oldAirDeviceDimData.dpmax;
                        }
                    }
                    newVariant.TryGetAttribute(MCCommonUtils.GetName(new { VariantAttributeID.QpdElectConnDimData }), out var newQpdElectConnAttr);
                    // Each new variant gets a clone of the old electrical data rather than the
                    // object read from the old variant.
                    if (QpdElectConnDimData != null)
                    {
                        var newQpdElectConnDimData = (QpdElectConnDimData)QpdElectConnDimData.Clone();
                        newQpdElectConnAttr.SetValue<object>(newQpdElectConnDimData);
                    }

                    // Pressure data is assigned from the old variant only when the dialog's
                    // copy-pressure option is set.
                    if (sizingModeConversionVM.IsCopyPressureData)
                    {
                        newVariant.ADpCurvesList = oldVariant.ADpCurvesList;
                        newVariant.QvDpPointsList = oldVariant.QvDpPointsList;
                    }
                    if (sizingModeConversionVM.IsCopySoundData)
                    {
                        newVariant.QvDpLwPointsList = oldVariant.QvDpLwPointsList;
                        newVariant.AdLwList = oldVariant.AdLwList;
                        newVariant.DLwList = oldVariant.DLwList;
                        newVariant.KoctSupplyList = oldVariant.KoctSupplyList;
                        // The pattern match copies McrUseKoct only when the old value is a
                        // CMcrUseKoct; null leaves the template's value.
                        if (oldVariant.Attributes["McrUseKoct"].GetValue<object>() is CMcrUseKoct oldMcrUseKoct)
                        {
                            newVariant.Attributes["McrUseKoct"].SetValue<object>(oldMcrUseKoct);
                        }
                    }
                    if (sizingModeConversionVM.IsCopySafetyDistanceData)
                    {
                        // The round check wins over the rect check, and a variant that is neither
                        // gets no safety distances copied.
                        if (oldVariant.IsRoundFlowDamper)
                        {
                            if (oldVariant.Attributes["SafetyDistanceRound"].GetValue<object>() is List<float> oldSafetyDistanceRound)
                            {
                                newVariant.Attributes["SafetyDistanceRound"].SetValue(oldSafetyDistanceRound);
                            }
                        }
                        else if (oldVariant.IsRectFlowDamper)
                        {
                            if (oldVariant.Attributes["SafetyDistanceRect"].GetValue<object>() is List<float> oldSafetyDistanceRect)
                            {
                                newVariant.Attributes["SafetyDistanceRect"].SetValue(oldSafetyDistanceRect);
                            }
                        }
                    }
                    // The damper-type choice applies only to this class; if neither option is set,
                    // the template's IsConstantQvDamper stays.
                    if (MainVM.CurrentClass.QbaseClass == 4474433u)
                    {
                        if (sizingModeConversionVM.IsNormalDamper)
                        {
                            newVariant.IsConstantQvDamper = false;
                        }
                        else if (sizingModeConversionVM.IsConstantQvDamper)
                        {
                            newVariant.IsConstantQvDamper = true;
                        }
                    }
                    // If neither flow nor velocity is chosen, IsUsingFlow keeps the template
                    // value.
                    if (sizingModeConversionVM.IsUsingFlow)
                    {
                        newVariant.IsUsingFlow = true;
                    }
                    else if (sizingModeConversionVM.IsUsingVelocity)
                    {
                        newVariant.IsUsingFlow = false;
                    }

                    // Each dimension first takes the value of the first product dimension with the
                    // same name, then the shape overrides B and H, or D. For example, product B =
                    // 500 with shape width 300 gives B = 300. Other names keep the product value,
                    // or the template value if the product has no match.
                    foreach (var dimension in newVariant.Dimensions)
                    {
                        foreach (var productDimension in product.Dimensions)
                        {
                            if (productDimension.Name.Equals(dimension.Name))
                            {
                                dimension.Value = productDimension.Value;
                                break;
                            }
                        }
                        if (isRectCylinder)
                        {
                            // The cast assumes the shape list matches the mode captured in
                            // isRectCylinder.
                            var rectanglesVM = (RectanglesVM)shapeVM;
                            if (dimension.Name.Equals("B"))
                            {
                                dimension.Value = rectanglesVM.Rectangles.Width;
                            }
                            else if (dimension.Name.Equals("H"))
                            {
                                dimension.Value = rectanglesVM.Rectangles.Height;
                            }
                        }
                        else
                        {
                            var cylinderVM = (CylinderVM)shapeVM;
                            if (dimension.Name.Equals("D"))
                            {
                                dimension.Value = cylinderVM.Cylinder.Diameter;
                            }
                        }
                    }
                    bool qbfChanged = true;
                    MainVM.QbController.SaveVariant((Variant)newVariant, qbfChanged);

                    var variantLightVM = new VariantLightVM((Variant)newVariant, MainVM);
                    MainVM.CurrentProductVM.VariantLightVMs.Add(variantLightVM);
                }
            }
            // From here the product is cleaned up; the variants already hold the copied data.
            var newProduct = MainVM.CurrentProductVM.Product as GeneralVentilationProduct;
            newProduct.ShapeList = null;
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { AProduct.KoctRecommedArry }), out var attrKoct31_63_125);
            attrKoct31_63_125?.SetValue<List<short>>(null);
            // The range and shape lists are emptied before the ToArray calls, so those calls run
            // on the empty lists.
            newProduct.RectangleRangeList.Clear();
            newProduct.DistinctShapeList.Clear();
            newProduct.DistinctShapeListToArray();
            newProduct.RectangleRangeListToArray();
            // These three lookups go through GeneralVentilationProduct, not newProduct, and Clear
            // runs only when the attribute is found.
            if (GeneralVentilationProduct.TryGetAttribute(MCCommonUtils.GetName(new { AProduct.FncList }), out var FncListAttr))
            {
                FncListAttr.Clear();
            }
            if (GeneralVentilationProduct.TryGetAttribute(MCCommonUtils.GetName(new { AProduct.KoctRecommedArry }), out var KoctRecommedArryAttr))
            {
                KoctRecommedArryAttr.Clear();
            }
            if (GeneralVentilationProduct.TryGetAttribute(MCCommonUtils.GetName(new { AVariant.InvCode }), out var InvCodeAttr))
            {
                InvCodeAttr.Clear();
            }
            // Both code-structure strings are set to empty.
            newProduct.CodeStruct = string.Empty;
            newProduct.McrCodeStruct = string.Empty;
            // Each pressure, sound, Koct, electrical and safety-distance attribute is added to the
            // product and then emptied. Afterwards the product holds these attributes with no
            // value, and the copied values live only on the new variants.
            newProduct.AddAttribute((short)CVariantAttrId.Qmin_Qmax_dpmin_dpmax, typeof(object), MCCommonUtils.GetName(new { CVariantAttrId.Qmin_Qmax_dpmin_dpmax }), typeof(AirDeviceDimData).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.Qmin_Qmax_dpmin_dpmax }), out var QminAndQmaxAttrNew);
            QminAndQmaxAttrNew?.SetValue<object>(null);
            newProduct.AddAttribute((short)CVariantAttrId.QvDpPoints, typeof(object), MCCommonUtils.GetName(new { CVariantAttrId.QvDpPoints }), typeof(DpCurve).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.QvDpPoints }), out var oldQvDpPointsAttr);
            oldQvDpPointsAttr?.SetValue<object>(null);
            newProduct.AddAttribute((short)VariantAttributeID.QvDpLwPoints, typeof(object[]), MCCommonUtils.GetName(new { VariantAttributeID.QvDpLwPoints }), typeof(QvDpPoints).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { VariantAttributeID.QvDpLwPoints }), out var QvDpLwPointsAttr);
            QvDpLwPointsAttr?.SetValue<object[]>(null);
            newProduct.AddAttribute((short)VariantAttributeID.ADpCurves, typeof(object[]), MCCommonUtils.GetName(new { VariantAttributeID.ADpCurves }), typeof(ADpCurves).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { VariantAttributeID.ADpCurves }), out var ADpCurvesAttr);
            ADpCurvesAttr?.SetValue<object[]>(null);
            newProduct.AddAttribute((short)VariantAttributeID.QvDpPoints66, typeof(object[]), MCCommonUtils.GetName(new { VariantAttributeID.QvDpPoints66 }), typeof(CQvDpLwPoints).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { VariantAttributeID.QvDpPoints66 }), out var QvDpPoints66Attr);
            QvDpPoints66Attr?.SetValue<object[]>(null);
            newProduct.AddAttribute((short)VariantAttributeID.AdLw, typeof(object[]), MCCommonUtils.GetName(new { VariantAttributeID.AdLw }), typeof(CadLw).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { VariantAttributeID.AdLw }), out var AdLwAttr);
            AdLwAttr?.SetValue<object[]>(null);
            newProduct.AddAttribute((short)VariantAttributeID.dLw, typeof(object), MCCommonUtils.GetName(new { VariantAttributeID.dLw }), typeof(CdLw).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { VariantAttributeID.dLw }), out var dLwAttr);
            dLwAttr?.SetValue<object>(null);
            newProduct.AddAttribute((short)CVariantAttrId.KoctSupplyList, typeof(object[]), MCCommonUtils.GetName(new { CVariantAttrId.KoctSupplyList }), typeof(CMcrKoctSupply).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.KoctSupplyList }), out var KoctSupplyListAttr);
            KoctSupplyListAttr?.SetValue<object[]>(null);
            newProduct.AddAttribute((short)CVariantAttrId.DLwList, typeof(object[]), MCCommonUtils.GetName(new { CVariantAttrId.DLwList }), typeof(CMcrSoundPointsSupply).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.DLwList }), out var DLwListAttr);
            DLwListAttr?.SetValue<object[]>(null);
            newProduct.AddAttribute((short)CVariantAttrId.McrUseKoct, typeof(object), MCCommonUtils.GetName(new { CVariantAttrId.McrUseKoct }), typeof(CMcrUseKoct).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.McrUseKoct }), out var McrUseKoctAttr);
            McrUseKoctAttr?.SetValue<object>(null);
            newProduct.AddAttribute((short)CVariantAttrId.McrUseSupExtrSData, typeof(object), MCCommonUtils.GetName(new { CVariantAttrId.McrUseSupExtrSData }), typeof(CMcrUseSupExtrSData).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.McrUseSupExtrSData }), out var McrUseSupExtrSDataAttr);
            McrUseSupExtrSDataAttr?.SetValue<object>(null);
            newProduct.AddAttribute((short)VariantAttributeID.QpdElectConnDimData, typeof(object), MCCommonUtils.GetName(new { VariantAttributeID.QpdElectConnDimData }), typeof(QpdElectConnDimData).Name);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { VariantAttributeID.QpdElectConnDimData }), out var QpdElectConnDimDataAttr);
            QpdElectConnDimDataAttr?.SetValue<object>(null);
            // The two safety-distance attributes are declared as float with an empty type name,
            // and are emptied with Clear instead of being set to null.
            newProduct.AddAttribute((short)CVariantAttrId.SafetyDistanceRound, typeof(float), MCCommonUtils.GetName(new { CVariantAttrId.SafetyDistanceRound }), string.Empty);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.SafetyDistanceRound }), out var SafetyDistanceRoundAttr);
            SafetyDistanceRoundAttr?.Clear();
            newProduct.AddAttribute((short)CVariantAttrId.SafetyDistanceRect, typeof(float), MCCommonUtils.GetName(new { CVariantAttrId.SafetyDistanceRect }), string.Empty);
            newProduct.TryGetAttribute(MCCommonUtils.GetName(new { CVariantAttrId.SafetyDistanceRect }), out var SafetyDistanceRectAttr);
            SafetyDistanceRectAttr?.Clear();
            // The product is saved after every variant has already been saved in the loop above.
            MainVM.QbController.SaveProduct(MainVM.CurrentProductVM.Product, true, true);
            // Assigning the property to itself still runs its setter.
            MainVM.CurrentProductVM = MainVM.CurrentProductVM;
            // The first variant is selected if any view model was added.
            if (MainVM.CurrentProductVM.VariantLightVMs.Count > 0)
            {
                MainVM.CurrentProductVM.CurrentVariantLightVM = MainVM.CurrentProductVM.VariantLightVMs[0];
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default; 
            ((CheckVentilationChanges)MainVM.CurrentProductVM.CheckChanges).IsDrawDisabled = false;
        }

        private void RemoveVariantThrowLengthData(Variant variant, bool isWithExponent)
        {
            // The variant is re-read from the database before clearing, so the clears act on its
            // stored state rather than on unsaved edits. Nothing in this method saves the variant.
            MainVM.QbController.ReadVariant(variant.ClassID, variant.ID, variant, true);
            // With the exponent flag the exponent becomes "1". Without it, an empty exponent stays
            // empty and any other value becomes "0".
            if (isWithExponent)
            {
                QpdL02Exponent = "1";
            }
            else
            {
                if (QpdL02Exponent != "")
                {
                    QpdL02Exponent = "0";
                }
            }
            // Each view-model field is reset alongside the variant attribute it mirrors, so the UI
            // and the variant agree.
            L02DataVM.TempDiff_C = "";
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.TempDiffCoolHot_C }), out var attrTemperatureDifference);
            attrTemperatureDifference?.Clear();
            L02DataVM.Coanda = "";
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.CoandaFunctionFlag }), out var attrCoanda);
            attrCoanda?.Clear();
            // Both throw-length point collections are emptied before the matching table and
            // exponent attributes are cleared on the variant.
            KQvL02PointsVMs.Clear();
            QvL02PointsVMs.Clear();
            variant.Attributes[CommonUtils.GetName(new { CVariant.dptoLwTable })]?.Clear();
            variant.Attributes[CommonUtils.GetName(new { CVariant.QvL02PointsExp })]?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.dptoLwTable }), out var attrCVariantDptoLwTable);
            attrCVariantDptoLwTable?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.QvL02PointsExp }), out var attrQvL02PointsExp);
            attrQvL02PointsExp?.Clear();
            // Runs after all the clears, as it does after a read.
            variant.VariantUpdateAfterRead();
        }

        /// <summary>
        /// One changedValue is shared by the three flags, so every flag that is true sets its
        /// property to that same value. For example, isUsingFlowChange true with changedValue false
        /// sets IsUsingFlow to false and leaves IsAdjustable and IsConstantQvDamper as read.
        /// </summary>
        private void RemoveVariantVentilationData(Variant variant, bool changedValue, bool isAdjustableChange, bool isUsingFlowChange, bool isConstantQvDamperChange)
        {
            // The variant is re-read from the database first, and this method does not save it;
            // the caller must save to keep the result.
            MainVM.QbController.ReadVariant(variant.ClassID, variant.ID, variant, true);
            // The attributes cleared here are the same groups that ChangeToSM2CmdExecute empties
            // on the product: pressure curves, sound data, Koct, supply/extract sound and safety
            // distances.
            variant.Attributes[CommonUtils.GetName(new { CVariant.QvDpPoints })]?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.QvDpLwPoints }), out var attrQvDpLwPoints);
            attrQvDpLwPoints?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.ADpCurves }), out var attrADpCurves);
            attrADpCurves?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.QvDpPoints66 }), out var attrQvDpPoints66);
            attrQvDpPoints66?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.AdLw }), out var attrAdLw);
            attrAdLw?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.dLw }), out var attrDLW);
            attrDLW?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.KoctSupplyList }), out var attrKoctSupplyList);
            attrKoctSupplyList?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.DLwList }), out var attrDLwList);
            attrDLwList?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.McrUseKoct }), out var attrMcrUseKoct);
            attrMcrUseKoct?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.McrUseSupExtrSData }), out var attrMcrUseSupExtrSData);
            attrMcrUseSupExtrSData?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.SafetyDistanceRound }), out var attrSafetyDistanceRound);
            attrSafetyDistanceRound?.Clear();
            variant.Attributes.TryGetValue(CommonUtils.GetName(new { CVariant.SafetyDistanceRect }), out var attrSafetyDistanceRect);
            attrSafetyDistanceRect?.Clear();
            // Called once after the clears and again after the flag changes, so the second call
            // sees the new property values.
            variant.VariantUpdateAfterRead();
            // These casts require the variant to be a GeneralVentilationVariant whenever one of
            // the flags is set.
            if (isAdjustableChange)
            {
                ((GeneralVentilationVariant)variant).IsAdjustable = changedValue;
            }
            if (isUsingFlowChange)
            {
                ((GeneralVentilationVariant)variant).IsUsingFlow = changedValue;
            }
            if (isConstantQvDamperChange)
            {
                ((GeneralVentilationVariant)variant).IsConstantQvDamper = changedValue;
            }
            variant.VariantUpdateAfterRead();
        }
    }
}
