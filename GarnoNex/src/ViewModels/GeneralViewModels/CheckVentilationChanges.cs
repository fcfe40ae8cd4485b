/*
 * Takes a snapshot of a general ventilation variant's point and curve lists, compares the live
 * lists against it, and turns any difference into a modified flag for that list.
 * StoreOriginalVariantValues fills the Original* lists with copies. Each Check* method compares
 * one live list with its copy and sets the matching flag; several of them also write the list into
 * a product attribute or redraw the diagram. Every flag setter calls CheckOverallChanges, which
 * ORs all ten flags for the base class. ReturnToOriginalValues puts the stored lists back and
 * rebuilds the view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace GarnoNex.ViewModels.GeneralViewModels
{
   /// <summary>
   /// Adds the lists of a GeneralVentilationVariantVM to the base change tracker. When the current
   /// variant is of another type, the list checks write false to their flags, and storing and
   /// restoring do nothing beyond the base calls. The Check* methods read Original*.Count, so
   /// StoreOriginalVariantValues must have filled these lists for the current variant first.
   /// </summary>
   public class CheckVentilationChanges : CheckCodeStructChanges
   {
      /// <summary>
      /// Snapshot of the non-adjustable Qv/Dp points, each wrapped in a new QvDpPointsExtension. It
      /// stays empty while the variant is adjustable; OriginalADpCurvesList is filled instead.
      /// </summary>
      public List<QvDpPointsExtension> OriginalQvDpPointsList { get; set; }
      public List<KoctGeneral> OriginalKoctSupplyList { get; set; }
      public List<ADpCurves> OriginalADpCurvesList { get; set; }
      public List<QvDpLwPointsGeneral> OriginalQvDpLwPointsList { get; set; }
      /// <summary>
      /// AdLw and DLw use the QvDpLwPointsGeneral element type, so CloneQvDpLwPointsList copies
      /// them and ValuesEqual compares them, the same as the Qv/Dp/Lw list.
      /// </summary>
      public List<QvDpLwPointsGeneral> OriginalAdLwList { get; set; }
      public List<QvDpLwPointsGeneral> OriginalDLwList { get; set; }
      /// <summary>
      /// Each snapshot fills only one of OriginalQvL02PointsList and OriginalAL02PointsList, chosen
      /// by IsAdjustableThrowLength; the other is left empty.
      /// </summary>
      public List<QvL02Points> OriginalQvL02PointsList { get; set; }
      public List<KQvL02Points> OriginalAL02PointsList { get; set; }
      /// <summary>
      /// Each flag below is read and written through the base's PropertyValue and SetPropertyValue
      /// helpers. Every write, even one that keeps the same value, re-runs CheckOverallChanges, so
      /// the combined state updates at once.
      /// </summary>
      public bool IsQvDpPointsModified
      {
         get => PropertyValue(() => IsQvDpPointsModified);
         set
         {
            SetPropertyValue(() => IsQvDpPointsModified, value);

            CheckOverallChanges(isChildModified: false);
         }
      }
      public bool IsQvDpPointsSupplyModified
      {
         get => PropertyValue(() => IsQvDpPointsSupplyModified);
         set
         {
            SetPropertyValue(() => IsQvDpPointsSupplyModified, value);
            CheckOverallChanges(isChildModified: false);
         }                
      }
      public bool IsADpCurvesModified
      {
         get => PropertyValue(() => IsADpCurvesModified);
         set
         {
            SetPropertyValue(() => IsADpCurvesModified, value);
            CheckOverallChanges(isChildModified: false);
         }
      }
      public bool IsQvDpLwPointsModified
      {
         get => PropertyValue(() => IsQvDpLwPointsModified);
         set
         {
            SetPropertyValue(() => IsQvDpLwPointsModified, value);

            CheckOverallChanges(isChildModified: false);
         }
      }
      public bool IsAdLwPointsModified
      {
         get => PropertyValue(() => IsAdLwPointsModified);
         set
         {
            SetPropertyValue(() => IsAdLwPointsModified, value);

            CheckOverallChanges(isChildModified: false);
         }
      }
      public bool IsDLwPointsModified
      {
         get => PropertyValue(() => IsDLwPointsModified);
         set
         {
            SetPropertyValue(() => IsDLwPointsModified, value);

            CheckOverallChanges(isChildModified: false);
         }
      }

      public bool IsKoctSupplyModified
      {
         get => PropertyValue(() => IsKoctSupplyModified);
         set
         {
            SetPropertyValue(() => IsKoctSupplyModified, value);
            CheckOverallChanges(isChildModified: false);
         }
      }

      /// <summary>
      /// No comparison in this class sets this flag or IsSafetyDistanceModified.
      /// ClearOverallChanges resets both, and both still count toward the combined flag in
      /// CheckOverallChanges.
      /// </summary>
      public bool IsSystemVolumeModified
      {
         get => PropertyValue(() => IsSystemVolumeModified);
         set
         {
            SetPropertyValue(() => IsSystemVolumeModified, value);
            CheckOverallChanges(isChildModified: false);
         }
      }

      public bool IsSafetyDistanceModified
      {
         get => PropertyValue(() => IsSafetyDistanceModified);
         set
         {
            SetPropertyValue(() => IsSafetyDistanceModified, value);
            CheckOverallChanges(isChildModified: false);
         }
      }

      public bool IsQvL02PointsModified
      {
         get => PropertyValue(() => IsQvL02PointsModified);
         set
         {
            SetPropertyValue(() => IsQvL02PointsModified, value);

            CheckOverallChanges(isChildModified: false);
         }
      }

      public bool IsAL02PointsModified
      {
         get => PropertyValue(() => IsAL02PointsModified);
         set
         {
            SetPropertyValue(() => IsAL02PointsModified, value);

            CheckOverallChanges(isChildModified: false);
         }
      }

      /// <summary>
      /// Plain auto-property, so changing it triggers no recalculation. When it is true, the Check*
      /// methods that redraw skip DrawDiagram. They still compute their flags and, where they do
      /// so, still write the product attribute.
      /// </summary>
      public bool IsDrawDisabled { get; set; }

      /// <summary>
      /// Clears the base state first, then resets each flag. Each setter re-runs
      /// CheckOverallChanges, so the base keeps receiving true while any flag not yet reset is
      /// still set. It receives false only after the last assignment, when all ten flags are false.
      /// </summary>
      public override void ClearOverallChanges()
      {
         base.ClearOverallChanges();
         IsADpCurvesModified = false;
         IsQvDpPointsModified = false;
         IsQvDpLwPointsModified = false;
         IsKoctSupplyModified = false;
         IsAdLwPointsModified = false;
         IsDLwPointsModified = false;
         IsSystemVolumeModified = false;
         IsSafetyDistanceModified = false;
         IsAL02PointsModified = false;
         IsQvL02PointsModified = false;            
      }

      /// <summary>
      /// Puts the snapshot lists back on the variant and rebuilds the matching view models with the
      /// Set*VMs calls. The IsAdjustable and IsAdjustableThrowLength branches mirror those in
      /// StoreOriginalVariantValues, so each branch restores the list that was captured on that
      /// side.
      /// </summary>
      public override void ReturnToOriginalValues()
      {
         base.ReturnToOriginalValues();
         if (MainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM)
         {
            if (generalVentilationVariantVM.IsAdjustable)
            {
               generalVentilationVariantVM.GeneralVentilationVariant.ADpCurvesList = OriginalADpCurvesList;
               generalVentilationVariantVM.SetADpCurvesVMs();
            }
            else
            {
               generalVentilationVariantVM.GeneralVentilationVariant.QvDpPointsList = OriginalQvDpPointsList;
               generalVentilationVariantVM.SetQvDpPointsVMs();
            }

            generalVentilationVariantVM.GeneralVentilationVariant.QvDpLwPointsList = OriginalQvDpLwPointsList;
            generalVentilationVariantVM.SetQvDpLwPointsVMs();

            generalVentilationVariantVM.GeneralVentilationVariant.AdLwList = OriginalAdLwList;
            generalVentilationVariantVM.SetAdLwPointsVMs();
                  
            generalVentilationVariantVM.GeneralVentilationVariant.DLwList = OriginalDLwList;
            generalVentilationVariantVM.SetDLwPointsVMs();

            generalVentilationVariantVM.GeneralVentilationVariant.KoctSupplyList = OriginalKoctSupplyList;
            generalVentilationVariantVM.SetKoctGeneralVentilationVariantVMs();

            // The button-enable checks run after every list and its view models have been
            // restored, so they see the restored state.
            generalVentilationVariantVM.CheckIfQvDpLwButtonsEnabled();
            generalVentilationVariantVM.CheckIfKoctButtonsEnabled();

            if (generalVentilationVariantVM.IsAdjustableThrowLength)
            {
               generalVentilationVariantVM.GeneralVentilationVariant.KQvL02PointsList = OriginalAL02PointsList;
               generalVentilationVariantVM.SetKQvL02PointsVMs();
            }
            else
            {                                
               generalVentilationVariantVM.GeneralVentilationVariant.QvL02PointsList = OriginalQvL02PointsList;
                        
               generalVentilationVariantVM.SetQvL02PointsVMs();
            }
            // Both throw-length button checks run whichever branch above was taken.
            generalVentilationVariantVM.CheckIfAL02PointsButtonsEnabled();
            generalVentilationVariantVM.CheckIfQvL02PointsButtonsEnabled(false);
         }
      }

      /// <summary>
      /// Compares the live Qv/Dp points with OriginalQvDpPointsList. A count difference, a null
      /// element or any element for which Equals returns false marks the list modified. A
      /// ventilation variant with a null live list gives false. Example: original [p1, p2] and live
      /// [p1, p2, p3] give 2 ≠ 3, so the result is true and no elements are inspected.
      /// </summary>
      public void CheckQvDpPointsChanges()
      {
         // Returning here leaves IsQvDpPointsModified and the diagram untouched. A variant of
         // another type instead falls through and writes false.
         if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            return;

         int i = 0;
         bool modified = false;

         if (MainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM && generalVentilationVariantVM.GeneralVentilationVariant.QvDpPointsList != null)
         {
            if (OriginalQvDpPointsList.Count != generalVentilationVariantVM.GeneralVentilationVariant.QvDpPointsList.Count)
            {
               modified = true;
            }
            else
            {
               // The index i walks OriginalQvDpPointsList in step with the live list, and the
               // equal-count check keeps it in range. A mismatch does not stop the loop, but
               // modified can only change from false to true.
               foreach (var value in generalVentilationVariantVM.GeneralVentilationVariant.QvDpPointsList)
               {
                  if (value == null)
                  {
                     modified = true;
                     break;
                  }

                  // This uses Equals, not ValuesEqual, so the result depends on how the live
                  // element type and QvDpPointsExtension define equality.
                  if (!value.Equals(OriginalQvDpPointsList.ElementAt(i)))
                     modified = true;
                  i++;
               }
            }
         }

         IsQvDpPointsModified = modified;

         // The diagram is redrawn after every check, modified or not, unless IsDrawDisabled is
         // set. IsDisableChangeChecking is held true for the whole DrawDiagram call.
         if (!IsDrawDisabled)
         {
            IsDisableChangeChecking = true;
            MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
            IsDisableChangeChecking = false;
         }
      }
      /// <summary>
      /// Same count-then-element comparison for the adjustable curves, using ValuesEqual. When the
      /// list is found modified, it is also written into the variant's aDpCurves product attribute.
      /// </summary>
      public void CheckADpCurvesChanges()
      {
         if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            return;

         int i = 0;
         bool modified = false;

         var generalVentilationVariantVM = MainVM.CurrentProductVM.CurrentVariantVM as GeneralVentilationVariantVM;
         if (generalVentilationVariantVM != null && generalVentilationVariantVM.GeneralVentilationVariant.ADpCurvesList != null)
         {

            if (OriginalADpCurvesList.Count != generalVentilationVariantVM.GeneralVentilationVariant.ADpCurvesList.Count)
            {
               modified = true;
            }
            else
            {
               foreach (var value in generalVentilationVariantVM.GeneralVentilationVariant.ADpCurvesList)
               {
                  if (!value.ValuesEqual(OriginalADpCurvesList.ElementAt(i)))
                     modified = true;
                  i++;
               }
            }
         }
         IsADpCurvesModified = modified;

         // IsDisableChangeChecking is raised before the attribute write and lowered only after the
         // redraw, so both run with it set.
         IsDisableChangeChecking = true;
         if (IsADpCurvesModified)
         {
            // The attribute name comes from CommonUtils.GetName on an anonymous object whose
            // single member carries the aDpCurves internal ID. If TryGetAttribute finds nothing,
            // nothing is written, and an unmodified list never touches the attribute. On a match,
            // the whole live list is passed as an object array.
            if (generalVentilationVariantVM != null && generalVentilationVariantVM.GeneralVentilationVariant.TryGetAttribute(CommonUtils.GetName(new { GeneralVentilation_a__d_p_curve_with_relative_vane_area__dynamic_list_ = (short)QbaseInternalAttributeID.aDpCurves }), out ProductAttribute prodAttribute1))
            {
               prodAttribute1.SetValue<object[]>(generalVentilationVariantVM.GeneralVentilationVariant.ADpCurvesList.ToArray());
            }
         }

         if (!IsDrawDisabled)
         {
            MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
         }

         IsDisableChangeChecking = false;
      }
      /// <summary>
      /// Compares the Qv/Dp/Lw rows with ValuesEqual. Unlike CheckQvDpPointsChanges, it redraws
      /// only when a change is found, so an edit that brings back the original values causes no
      /// redraw.
      /// </summary>
      public void CheckQvDpLwPointsChangesVentilation()
      {
         if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            return;

         int i = 0;
         bool modified = false;

         if (MainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM && generalVentilationVariantVM.GeneralVentilationVariant.QvDpLwPointsList != null)
         {
            if (OriginalQvDpLwPointsList.Count != generalVentilationVariantVM.GeneralVentilationVariant.QvDpLwPointsList.Count)
            {
               modified = true;
            }
            else
            {
               foreach (var value in generalVentilationVariantVM.GeneralVentilationVariant.QvDpLwPointsList)
               {
                  if (value == null)
                  {
                     modified = true;
                     break;
                  }

                  if (!value.ValuesEqual(OriginalQvDpLwPointsList.ElementAt(i)))
                     modified = true;
                  i++;
               }
            }
         }

         IsQvDpLwPointsModified = modified;

         if (modified && !IsDrawDisabled)
         {
            IsDisableChangeChecking = true;
            MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
            IsDisableChangeChecking = false;
         }
      }
      /// <summary>
      /// Override for the Koct supply list. It uses the same count, null and ValuesEqual comparison
      /// and sets IsKoctSupplyModified, with no attribute write and no redraw.
      /// </summary>
      public override void CheckKoctChanges(FanVariantVM.StructTypes structType)
      {
         if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            return;

         int i = 0;
         bool modified = false;

         if (MainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM && generalVentilationVariantVM.GeneralVentilationVariant.KoctSupplyList != null)
         {
            if (OriginalKoctSupplyList.Count != generalVentilationVariantVM.GeneralVentilationVariant.KoctSupplyList.Count)
            {
               modified = true;
            }
            else
            {
               foreach (var value in generalVentilationVariantVM.GeneralVentilationVariant.KoctSupplyList)
               {
                  if (value == null)
                  {
                     modified = true;
                     break;
                  }

                  if (!value.ValuesEqual(OriginalKoctSupplyList.ElementAt(i)))
                     modified = true;
                  i++;
               }
            }
         }

         IsKoctSupplyModified = modified;
      }

      /// <summary>
      /// Compares the AdLw list, then refreshes the adjustable attenuation buttons. That refresh
      /// sits inside the block, so it runs only for a ventilation variant with a non-null AdLw
      /// list.
      /// </summary>
      public void CheckAdLwChanges()
      {
         if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            return;

         int i = 0;
         bool modified = false;

         if (MainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM && generalVentilationVariantVM.GeneralVentilationVariant.AdLwList != null)
         {
            if (OriginalAdLwList.Count != generalVentilationVariantVM.GeneralVentilationVariant.AdLwList.Count)
            {
               modified = true;
            }
            else
            {
               foreach (var value in generalVentilationVariantVM.GeneralVentilationVariant.AdLwList)
               {
                  if (value == null)
                  {
                     modified = true;
                     break;
                  }

                  if (!value.ValuesEqual(OriginalAdLwList.ElementAt(i)))
                     modified = true;
                  i++;
               }
            }
            generalVentilationVariantVM.CheckIfAttenuationAdjButtonsEnabled();
         }

         IsAdLwPointsModified = modified;
      }

      /// <summary>
      /// Does the same as CheckAdLwChanges, but for DLwList, and refreshes the non-adjustable
      /// attenuation buttons instead.
      /// </summary>
      public void CheckDLwChanges()
      {
         if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            return;

         int i = 0;
         bool modified = false;

         if (MainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM && generalVentilationVariantVM.GeneralVentilationVariant.DLwList != null)
         {
            if (OriginalDLwList.Count != generalVentilationVariantVM.GeneralVentilationVariant.DLwList.Count)
            {
               modified = true;
            }
            else
            {
               foreach (var value in generalVentilationVariantVM.GeneralVentilationVariant.DLwList)
               {
                  if (value == null)
                  {
                     modified = true;
                     break;
                  }

                  if (!value.ValuesEqual(OriginalDLwList.ElementAt(i)))
                     modified = true;
                  i++;
               }
            }
            generalVentilationVariantVM.CheckIfAttenuationNonAdjButtonsEnabled();
         }

         IsDLwPointsModified = modified;
      }

      /// <summary>
      /// Throw-length check for the non-adjustable case. It compares with Equals, like
      /// CheckQvDpPointsChanges, writes the list to the QvL02Points attribute when a change is
      /// found, then redraws unless IsDrawDisabled is set.
      /// </summary>
      public void CheckQvL02PointsChanges()
      {            
         if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            return;

         int i = 0;
         bool modified = false;

         var generalVentilationVariantVM = MainVM.CurrentProductVM.CurrentVariantVM as GeneralVentilationVariantVM;
         if (generalVentilationVariantVM != null && generalVentilationVariantVM.GeneralVentilationVariant.QvL02PointsList != null)
         {
            if (OriginalQvL02PointsList.Count != generalVentilationVariantVM.GeneralVentilationVariant.QvL02PointsList.Count)
            {
               modified = true;
            }
            else
            {
               foreach (var value in generalVentilationVariantVM.GeneralVentilationVariant.QvL02PointsList)
               {
                  if (value == null)
                  {
                     modified = true;
                     break;
                  }

                  if (!value.Equals(OriginalQvL02PointsList.ElementAt(i)))
                     modified = true;
                  i++;
               }
            }
         }

         IsQvL02PointsModified = modified;

         // IsDisableChangeChecking stays true from here through the attribute write and the
         // redraw. The inner set and clear around DrawDiagram end with false, and the final
         // assignment leaves it false whether or not the redraw ran.
         IsDisableChangeChecking = true;
         if (IsQvL02PointsModified)
         {
            if (generalVentilationVariantVM != null && generalVentilationVariantVM.GeneralVentilationVariant.TryGetAttribute(CommonUtils.GetName(new { GeneralVentilation_a_L02_v_Q_pointpairs__dynamic_list_ = (short)QbaseInternalAttributeID.QvL02Points }), out ProductAttribute prodAttribute1))
            {
               prodAttribute1.SetValue<object[]>(generalVentilationVariantVM.GeneralVentilationVariant.QvL02PointsList.ToArray());
            }
         }

         if (!IsDrawDisabled)
         {
            IsDisableChangeChecking = true;
            MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
            IsDisableChangeChecking = false;
         }
         IsDisableChangeChecking = false;
      }

      /// <summary>
      /// Throw-length check for the adjustable case, comparing KQvL02Points with ValuesEqual. A
      /// change is written to the kQvL02Points attribute, found the same way as in
      /// CheckADpCurvesChanges, then the diagram is redrawn unless IsDrawDisabled is set.
      /// </summary>
      public void CheckAL02PointsChanges()
      {
         if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
            return;

         int i = 0;
         bool modified = false;

         var generalVentilationVariantVM = MainVM.CurrentProductVM.CurrentVariantVM as GeneralVentilationVariantVM;
         if (generalVentilationVariantVM != null && generalVentilationVariantVM.GeneralVentilationVariant.KQvL02PointsList != null)
         {
            if (OriginalAL02PointsList.Count != generalVentilationVariantVM.GeneralVentilationVariant.KQvL02PointsList.Count)
            {
               modified = true;
            }
            else
            {
               foreach (var value in generalVentilationVariantVM.GeneralVentilationVariant.KQvL02PointsList)
               {
                  if (value == null)
                  {
                     modified = true;
                     break;
                  }

                  if (!value.ValuesEqual(OriginalAL02PointsList.ElementAt(i)))
                     modified = true;
                  i++;
               }
            }
         }

         IsAL02PointsModified = modified;

         IsDisableChangeChecking = true;
         if (IsAL02PointsModified)
         {
            if (generalVentilationVariantVM != null && generalVentilationVariantVM.GeneralVentilationVariant.TryGetAttribute(CommonUtils.GetName(new { GeneralVentilation_a__a_L02_v_Q_pointpairs__dynamic_list__ = (short)QbaseInternalAttributeID.kQvL02Points }), out ProductAttribute prodAttribute1))
            {
               prodAttribute1.SetValue<object[]>(generalVentilationVariantVM.GeneralVentilationVariant.KQvL02PointsList.ToArray());
            }
         }

         if (!IsDrawDisabled)
         {
            MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
         }
         IsDisableChangeChecking = false;
      }

      /// <summary>
      /// Takes the snapshot after the base class stores its own values. For a ventilation variant
      /// every Original* list gets a new list here, so any earlier snapshot is dropped. Each
      /// element is rebuilt as a new object rather than shared with the live list.
      /// </summary>
      public override void StoreOriginalVariantValues()
      {
         base.StoreOriginalVariantValues();

         if (MainVM.CurrentProductVM.CurrentVariantVM is GeneralVentilationVariantVM generalVentilationVariantVM)
         {
            // Both Qv/Dp-type snapshots are reset before the IsAdjustable branch, so the one the
            // branch skips is left empty instead of holding a previous variant's data.
            OriginalQvDpPointsList = new List<QvDpPointsExtension>();
            OriginalADpCurvesList = new List<ADpCurves>();
            if (!generalVentilationVariantVM.IsAdjustable)
            {
               // On this branch the Qv/Dp list is iterated only when it exists.
               if (generalVentilationVariantVM.GeneralVentilationVariant.QvDpPointsList != null)
               foreach (var qvDpPoints in generalVentilationVariantVM.GeneralVentilationVariant.QvDpPointsList)
               {
                  var var = new QvDpPointsExtension(qvDpPoints);
                  OriginalQvDpPointsList.Add(var);
               }
            }
            else
            {
               if (generalVentilationVariantVM.GeneralVentilationVariant.ADpCurvesList != null)
               {
                  foreach (var aDpCurves in generalVentilationVariantVM.GeneralVentilationVariant.ADpCurvesList)
                  {
                     // Builds a new ADpCurves from the a, Dp and Qv members of the live curve, so
                     // the live list and the stored list never share this element.
                     ADpCurves deepCopy = new ADpCurves { a = aDpCurves.a, Dp = aDpCurves.Dp, Qv = aDpCurves.Qv };
                     OriginalADpCurvesList.Add(deepCopy);
                  }
               }
            }
            // A null source list stores an empty list of originals.
            if (generalVentilationVariantVM.GeneralVentilationVariant.QvDpLwPointsList != null)
               OriginalQvDpLwPointsList = CloneQvDpLwPointsList(generalVentilationVariantVM.GeneralVentilationVariant.QvDpLwPointsList);
            else
               OriginalQvDpLwPointsList = new List<QvDpLwPointsGeneral>();

            if (generalVentilationVariantVM.GeneralVentilationVariant.AdLwList != null)
               OriginalAdLwList = CloneQvDpLwPointsList(generalVentilationVariantVM.GeneralVentilationVariant.AdLwList);
            else
               OriginalAdLwList = new List<QvDpLwPointsGeneral>();

            if (generalVentilationVariantVM.GeneralVentilationVariant.DLwList != null)
               OriginalDLwList = CloneQvDpLwPointsList(generalVentilationVariantVM.GeneralVentilationVariant.DLwList);
            else
               OriginalDLwList = new List<QvDpLwPointsGeneral>();

            if (generalVentilationVariantVM.GeneralVentilationVariant.KoctSupplyList != null)
               OriginalKoctSupplyList = CloneKoctList(generalVentilationVariantVM.GeneralVentilationVariant.KoctSupplyList);
            else
               OriginalKoctSupplyList = new List<KoctGeneral>();

            // Same reset-then-branch pattern as above, chosen by IsAdjustableThrowLength.
            OriginalQvL02PointsList = new List<QvL02Points>();
            OriginalAL02PointsList = new List<KQvL02Points>();
            if (generalVentilationVariantVM.IsAdjustableThrowLength)
            {
               if (generalVentilationVariantVM.GeneralVentilationVariant.KQvL02PointsList != null)
               {
                  foreach (var kqvL02Points in generalVentilationVariantVM.GeneralVentilationVariant.KQvL02PointsList)
                  {
                     KQvL02Points deepCopy = new KQvL02Points { k = kqvL02Points.k, L02 = kqvL02Points.L02, Qv = kqvL02Points.Qv };
                     OriginalAL02PointsList.Add(deepCopy);
                  }
               }
            }
            else
            {
               if (generalVentilationVariantVM.GeneralVentilationVariant.QvL02PointsList != null)
               {
                  foreach (var qvL02Points in generalVentilationVariantVM.GeneralVentilationVariant.QvL02PointsList)
                  {
                     QvL02Points deepCopy = new QvL02Points { L02 = qvL02Points.L02, Qv = qvL02Points.Qv };
                     OriginalQvL02PointsList.Add(deepCopy);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Copies each row into a new QvDpLwPointsGeneral. Fan speed, reference Lw, Qv, Dp and the
      /// eight band values from 63 to 8000 are passed through the float and long accessors, in the
      /// order the constructor takes them. An empty source gives an empty list.
      /// </summary>
      public List<QvDpLwPointsGeneral> CloneQvDpLwPointsList(List<QvDpLwPointsGeneral> sourceList)
      {
         var clonedList = new List<QvDpLwPointsGeneral>();
         foreach (var item in sourceList)
         {
            var clonedItem = new QvDpLwPointsGeneral(item.FanSpeedAsFloat, item.RefLwAsLong, item.QvAsFloat, item.DpAsFloat,
               item.Lw63AsLong, item.Lw125AsLong, item.Lw250AsLong, item.Lw500AsLong,
               item.Lw1000AsLong, item.Lw2000AsLong, item.Lw4000AsLong, item.Lw8000AsLong);
            clonedList.Add(clonedItem);
         }
         return clonedList;
      }

      /// <summary>
      /// Same pattern for Koct rows: the A value and the eight band levels go into a new
      /// KoctGeneral, in the order its constructor takes them.
      /// </summary>
      public List<KoctGeneral> CloneKoctList(List<KoctGeneral> sourceList)
      {
         var clonedList = new List<KoctGeneral>();
         foreach (var item in sourceList)
         {
            var clonedItem = new KoctGeneral(item.AAsFloat,
               item.Lw63AsLong, item.Lw125AsLong, item.Lw250AsLong, item.Lw500AsLong,
               item.Lw1000AsLong, item.Lw2000AsLong, item.Lw4000AsLong, item.Lw8000AsLong);
            clonedList.Add(clonedItem);
         }
         return clonedList;
      }

      /// <summary>
      /// Recomputes the combined state from all ten flags and passes it to the base. Example: if
      /// only IsSafetyDistanceModified is true, flagOverall is true. After ClearOverallChanges all
      /// ten flags are false, so the base receives false.
      /// </summary>
      public override void CheckOverallChanges(bool isChildModified)
      {
         bool flagOverall = IsADpCurvesModified || IsQvDpPointsModified || IsQvDpLwPointsModified || IsKoctSupplyModified || IsAdLwPointsModified || IsDLwPointsModified || IsAL02PointsModified || IsQvL02PointsModified || IsSystemVolumeModified || IsSafetyDistanceModified;

         base.CheckOverallChanges(flagOverall);
      }
   }
}
