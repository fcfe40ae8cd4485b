/*
 * Keeps a snapshot of the current fan variant's pressure (QvDp), sound (QvDpLw) and Koct lists,
 * plus the product's fan device type, and reports whether the edited data still matches it.
 * StoreOriginalVariantValues fills the Original properties with copies made element by element.
 * The check methods then compare the live lists of the current FanVariantVM with those copies for
 * one air path (supply, extract, outdoor or exhaust) and set the matching modified flag. Every
 * flag setter calls CheckOverallChanges, which folds the ten fan flags into one value for the base
 * class. ReturnToOriginalValues writes the snapshot back and ClearOverallChanges resets the flags,
 * so a snapshot has to be stored before checks or restores give meaningful results.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using GarnoNex.ViewModels.ProductViewModels;
using GarnoNex.ViewModels.VariantViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using static MCDatabaseController.Models.Products.FanProduct;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// ClearOverallChanges, ReturnToOriginalValues, StoreOriginalVariantValues and
    /// CheckOverallChanges each call their base version, so the base's own stored values and flags
    /// are handled too. CheckKoctChanges does not call its base version.
    /// </summary>
    public class CheckFanChanges : CheckChanges
    {
        public CheckFanChanges() : base() { }

        #region properties

        // Original variable data, used to check if data has been changed later
        // QvDp pressure data
        public List<QvDpPointsGeneral> OriginalQvDpPointsSupplyList { get; set; }
        /// <summary>
        /// Stays null until StoreOriginalVariantValues runs with a fan view model. It is null again
        /// after a store in which the variant's extract list was null. A null snapshot makes any
        /// non-null live list count as modified.
        /// </summary>
        public List<QvDpPointsGeneral> OriginalQvDpPointsExtractList { get; set; }

        // Sound data
        public List<QvDpLwPointsGeneral> OriginalQvDpLwPointsSupplyList { get; set; }
        /// <summary>
        /// The four sound snapshots are built by CloneQvDpLwPointsList, so they hold newly
        /// constructed point objects rather than the live ones.
        /// </summary>
        public List<QvDpLwPointsGeneral> OriginalQvDpLwPointsExtractList { get; set; }
        public List<QvDpLwPointsGeneral> OriginalQvDpLwPointsOutdoorList { get; set; }
        public List<QvDpLwPointsGeneral> OriginalQvDpLwPointsExhaustList { get; set; }

        // Koct data
        public List<KoctGeneral> OriginalKoctSupplyList { get; set; }
        /// <summary>
        /// The four Koct snapshots are built by CloneKoctList in the same way, one new KoctGeneral
        /// per live entry.
        /// </summary>
        public List<KoctGeneral> OriginalKoctExtractList { get; set; }
        public List<KoctGeneral> OriginalKoctOutdoorList { get; set; }
        public List<KoctGeneral> OriginalKoctExhaustList { get; set; }

        // Device type
        public DeviceType OriginalDeviceType { get; set; }

        // Flags to track if QvDp data has been modified
        public bool IsQvDpPointsSupplyModified
        {
            // Each flag is stored through the base PropertyValue/SetPropertyValue pair, and every
            // set calls CheckOverallChanges afterwards, even when it writes the same value. In
            // this class the false argument has no effect, because the override recomputes the
            // result from all ten flags.
            get { return PropertyValue(() => IsQvDpPointsSupplyModified); }
            set { SetPropertyValue(() => IsQvDpPointsSupplyModified, value); CheckOverallChanges(false); }
        }
        public bool IsQvDpPointsExtractModified
        {
            get { return PropertyValue(() => IsQvDpPointsExtractModified); }
            set { SetPropertyValue(() => IsQvDpPointsExtractModified, value); CheckOverallChanges(false); }
        }

        public bool IsQvDpLwPointsSupplyModified
        {
            get { return PropertyValue(() => IsQvDpLwPointsSupplyModified); }
            set { SetPropertyValue(() => IsQvDpLwPointsSupplyModified, value); CheckOverallChanges(false); }
        }
        public bool IsQvDpLwPointsExtractModified
        {
            get { return PropertyValue(() => IsQvDpLwPointsExtractModified); }
            set { SetPropertyValue(() => IsQvDpLwPointsExtractModified, value); CheckOverallChanges(false); }
        }
        public bool IsQvDpLwPointsOutdoorModified
        {
            get { return PropertyValue(() => IsQvDpLwPointsOutdoorModified); }
            set { SetPropertyValue(() => IsQvDpLwPointsOutdoorModified, value); CheckOverallChanges(false); }
        }
        public bool IsQvDpLwPointsExhaustModified
        {
            get { return PropertyValue(() => IsQvDpLwPointsExhaustModified); }
            set { SetPropertyValue(() => IsQvDpLwPointsExhaustModified, value); CheckOverallChanges(false); }
        }

        public bool IsKoctSupplyModified
        {
            get { return PropertyValue(() => IsKoctSupplyModified); }
            set { SetPropertyValue(() => IsKoctSupplyModified, value); CheckOverallChanges(false); }
        }
        public bool IsKoctExtractModified
        {
            get { return PropertyValue(() => IsKoctExtractModified); }
            set { SetPropertyValue(() => IsKoctExtractModified, value); CheckOverallChanges(false); }
        }
        public bool IsKoctOutdoorModified
        {
            get { return PropertyValue(() => IsKoctOutdoorModified); }
            set { SetPropertyValue(() => IsKoctOutdoorModified, value); CheckOverallChanges(false); }
        }
        public bool IsKoctExhaustModified
        {
            get { return PropertyValue(() => IsKoctExhaustModified); }
            set { SetPropertyValue(() => IsKoctExhaustModified, value); CheckOverallChanges(false); }
        }
        #endregion properties

        /// <summary>
        /// The base reset runs first, and then the ten fan flags are cleared. Each assignment runs
        /// CheckOverallChanges again, so the base receives ten overall checks, and the last one
        /// passes false for the fan data.
        /// </summary>
        public override void ClearOverallChanges()
        {
            base.ClearOverallChanges();
            IsQvDpPointsSupplyModified = false;
            IsQvDpPointsExtractModified = false;

            IsQvDpLwPointsSupplyModified = false;
            IsQvDpLwPointsExtractModified = false;
            IsQvDpLwPointsOutdoorModified = false;
            IsQvDpLwPointsExhaustModified = false;

            IsKoctSupplyModified = false;
            IsKoctExtractModified = false;
            IsKoctOutdoorModified = false;
            IsKoctExhaustModified = false;

        }
        /// <summary>
        /// The base values are restored first. Then the product's FanDeviceType follows its
        /// restored attribute, every variant of the product gets the stored device type, and only
        /// the current fan variant gets its lists back.
        /// </summary>
        public override void ReturnToOriginalValues()
        {
            // Base values are restored before the fan-specific ones, so the deviceType attribute
            // read below already holds its restored value.
            base.ReturnToOriginalValues();

            // Without a current product nothing fan-specific is restored. The hard casts below
            // throw InvalidCastException if the product, a variant or the product view model is
            // not of the fan type.
            if (MainVM.CurrentProductVM != null)
            {
                // The 'as' cast gives null for a non-fan variant view model. That skips the list
                // restore further down but not the device type reset.
                FanVariantVM currentFanVm = MainVM.CurrentProductVM.CurrentVariantVM as FanVariantVM;

                // The product's FanDeviceType takes the restored stored type again, as after a read.
                FanProduct fanProduct = (FanProduct)MainVM.CurrentProductVM.Product;
                // Enum.TryParse is case-sensitive here and also accepts numeric text.
                // "SUPPLYOUTDOOR" gives that member, and text that matches no member name or
                // number falls back to SUPPLYOUTDOOR.
                fanProduct.FanDeviceType = Enum.TryParse(fanProduct.Attributes["deviceType"].GetValue<string>(), out DeviceType storedType) ? storedType : DeviceType.SUPPLYOUTDOOR;
                
                // Reset device type for all variants
                foreach (Variant variant in MainVM.CurrentProductVM.Product.Variants)
                {
                    ((FanVariant)variant).DeviceType = OriginalDeviceType;
                }
                
                // Only the current variant's lists are restored, because
                // StoreOriginalVariantValues took them from the current variant alone. Other
                // variants keep whatever lists they hold now.
                if (currentFanVm != null)
                {
                    // Each list is written back and then followed by its Set...VMs call on the
                    // view model, so the two steps stay together for every list. A null snapshot
                    // writes null into the variant.
                    currentFanVm.FanVariant.QvDpPointsSupplyList = OriginalQvDpPointsSupplyList;
                    currentFanVm.SetQvDpPointsSupplyVMs();

                    currentFanVm.FanVariant.QvDpPointsExtractList = OriginalQvDpPointsExtractList;
                    currentFanVm.SetQvDpPointsExtractVMs();


                    currentFanVm.FanVariant.QvDpLwPointsSupplyList = OriginalQvDpLwPointsSupplyList;
                    currentFanVm.SetQvDpLwPointsSupplyVMs();

                    currentFanVm.FanVariant.QvDpLwPointsExtractList = OriginalQvDpLwPointsExtractList;
                    currentFanVm.SetQvDpLwPointsExtractVMs();

                    currentFanVm.FanVariant.QvDpLwPointsOutdoorList = OriginalQvDpLwPointsOutdoorList;
                    currentFanVm.SetQvDpLwPointsOutdoorVMs();

                    currentFanVm.FanVariant.QvDpLwPointsExhaustList = OriginalQvDpLwPointsExhaustList;
                    currentFanVm.SetQvDpLwPointsExhaustVMs();


                    currentFanVm.FanVariant.KoctSupplyList = OriginalKoctSupplyList;
                    currentFanVm.SetKoctSupplyVMs();

                    currentFanVm.FanVariant.KoctExtractList = OriginalKoctExtractList;
                    currentFanVm.SetKoctExtractVMs();

                    currentFanVm.FanVariant.KoctOutdoorList = OriginalKoctOutdoorList;
                    currentFanVm.SetKoctOutdoorVMs();

                    currentFanVm.FanVariant.KoctExhaustList = OriginalKoctExhaustList;
                    currentFanVm.SetKoctExhaustVMs();
                }
                
                // Notify fan type UI to refresh
                ((FanProductVM)MainVM.CurrentProductVM).NotifyFanTypeSelections();
            }
        }
        /// <summary>
        /// Compares the current variant's supply or extract pressure list with its snapshot and
        /// sets the matching flag. Any other structType changes no flag. Example: a snapshot of
        /// three points and a live list of four counts as modified on the count alone, without any
        /// element being compared.
        /// </summary>
        public void CheckQvDpPointsChangesFan(FanVariantVM.StructTypes structType)
        {
            // Returns before any flag is touched, so flags keep their previous values while no
            // product or variant is current.
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
                return;
            int ind = 0;
            bool isModified = false;
            // A non-fan view model gives null here. The case body is then skipped, isModified
            // stays false, and the flag for the chosen path is set to false.
            FanVariantVM currentFanVm = MainVM.CurrentProductVM.CurrentVariantVM as FanVariantVM;

            switch (structType)
            {
                // FAN_SUPPLY selects the supply lists in every check method, and each case reads
                // only its own pair of live and snapshot lists.
                case FanVariantVM.StructTypes.FAN_SUPPLY:
                    if (currentFanVm != null && currentFanVm.FanVariant.QvDpPointsSupplyList != null)
                    {
                        // A missing snapshot or a different count marks the list modified without
                        // looking at any element.
                        if (OriginalQvDpPointsSupplyList == null || OriginalQvDpPointsSupplyList.Count != currentFanVm.FanVariant.QvDpPointsSupplyList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            // Elements are paired by position through ind, so the same points in
                            // another order count as modified wherever ValuesEqual differs. A null
                            // live element ends the loop at once, while a value mismatch lets it
                            // keep comparing.
                            foreach (QvDpPointsGeneral newQvDpPoints in currentFanVm.FanVariant.QvDpPointsSupplyList)
                            {
                                if (newQvDpPoints is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newQvDpPoints.ValuesEqual(OriginalQvDpPointsSupplyList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                        // Runs on every check of a non-null live list, whether or not a change was
                        // found.
                        currentFanVm.CheckIfQvDpButtonsEnabled();
                    }
                    // Assigned even when false, so a list edited back to its stored values clears
                    // the flag. A null live list also ends here with false.
                    IsQvDpPointsSupplyModified = isModified;
                    break;
                case FanVariantVM.StructTypes.FAN_EXTRACT:
                    if (currentFanVm != null && currentFanVm.FanVariant.QvDpPointsExtractList != null)
                    {
                        if (OriginalQvDpPointsExtractList == null || OriginalQvDpPointsExtractList.Count != currentFanVm.FanVariant.QvDpPointsExtractList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            foreach (QvDpPointsGeneral newQvDpPoints in currentFanVm.FanVariant.QvDpPointsExtractList)
                            {
                                if (newQvDpPoints is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newQvDpPoints.ValuesEqual(OriginalQvDpPointsExtractList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                        currentFanVm.CheckIfQvDpButtonsEnabled();
                    }
                    IsQvDpPointsExtractModified = isModified;
                    break;
            }
            // The diagram is redrawn only when a change was found. IsDisableChangeChecking is true
            // while DrawDiagram runs and is set back to false afterwards. If DrawDiagram throws,
            // it is left true.
            if (isModified)
            {
                IsDisableChangeChecking = true;
                MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
                IsDisableChangeChecking = false;
            }
        }
        /// <summary>
        /// Uses the same comparison as the pressure check, but for the four sound lists, each
        /// chosen by structType. Unlike the pressure check, it makes no button-state refresh.
        /// </summary>
        public void CheckQvDpLwPointsChangesFan(FanVariantVM.StructTypes structType)
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
                return;
            int ind = 0;
            bool isModified = false;
            FanVariantVM currentFanVm = MainVM.CurrentProductVM.CurrentVariantVM as FanVariantVM;
            switch (structType)
            {
                case FanVariantVM.StructTypes.FAN_SUPPLY:
                    if (currentFanVm != null && currentFanVm.FanVariant.QvDpLwPointsSupplyList != null)
                    {
                        // Worked case: with a snapshot [p0, p1] and a live list [q0, null], the
                        // counts match, q0 is compared with p0, then the null element sets
                        // modified and ends the loop.
                        if (OriginalQvDpLwPointsSupplyList == null || OriginalQvDpLwPointsSupplyList.Count != currentFanVm.FanVariant.QvDpLwPointsSupplyList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            foreach (QvDpLwPointsGeneral newQvDpPoints in currentFanVm.FanVariant.QvDpLwPointsSupplyList)
                            {
                                if (newQvDpPoints is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newQvDpPoints.ValuesEqual(OriginalQvDpLwPointsSupplyList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                    }
                    IsQvDpLwPointsSupplyModified = isModified;
                    break;
                case FanVariantVM.StructTypes.FAN_EXTRACT:
                    if (currentFanVm != null && currentFanVm.FanVariant.QvDpLwPointsExtractList != null)
                    {
                        if (OriginalQvDpLwPointsExtractList == null || OriginalQvDpLwPointsExtractList.Count != currentFanVm.FanVariant.QvDpLwPointsExtractList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            foreach (QvDpLwPointsGeneral newQvDpPoints in currentFanVm.FanVariant.QvDpLwPointsExtractList)
                            {
                                if (newQvDpPoints is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newQvDpPoints.ValuesEqual(OriginalQvDpLwPointsExtractList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                    }
                    IsQvDpLwPointsExtractModified = isModified;
                    break;

                // Outdoor and exhaust exist only for sound and Koct data; the pressure check has
                // no case for them.
                case FanVariantVM.StructTypes.FAN_OUTDOOR:
                    if (currentFanVm != null && currentFanVm.FanVariant.QvDpLwPointsOutdoorList != null)
                    {
                        if (OriginalQvDpLwPointsOutdoorList == null || OriginalQvDpLwPointsOutdoorList.Count != currentFanVm.FanVariant.QvDpLwPointsOutdoorList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            foreach (QvDpLwPointsGeneral newQvDpPoints in currentFanVm.FanVariant.QvDpLwPointsOutdoorList)
                            {
                                if (newQvDpPoints is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newQvDpPoints.ValuesEqual(OriginalQvDpLwPointsOutdoorList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                    }
                    IsQvDpLwPointsOutdoorModified = isModified;
                    break;
                case FanVariantVM.StructTypes.FAN_EXHAUST:
                    if (currentFanVm != null && currentFanVm.FanVariant.QvDpLwPointsExhaustList != null)
                    {
                        if (OriginalQvDpLwPointsExhaustList == null || OriginalQvDpLwPointsExhaustList.Count != currentFanVm.FanVariant.QvDpLwPointsExhaustList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            foreach (QvDpLwPointsGeneral newQvDpPoints in currentFanVm.FanVariant.QvDpLwPointsExhaustList)
                            {
                                if (newQvDpPoints is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newQvDpPoints.ValuesEqual(OriginalQvDpLwPointsExhaustList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                    }
                    IsQvDpLwPointsExhaustModified = isModified;
                    break;
            }
            // Redraws under the same IsDisableChangeChecking guard as the pressure check, and only
            // when this path changed.
            if (isModified)
            {
                IsDisableChangeChecking = true;
                MainVM.DiagramControl.DrawDiagram(MainVM.CurrentProductVM.CurrentVariantVM);
                IsDisableChangeChecking = false;
            }
        }

        /// <summary>
        /// Compares the four Koct lists the same way as the sound check, but never redraws the
        /// diagram. Only the flag changes, and through its setter the overall state.
        /// </summary>
        public override void CheckKoctChanges(FanVariantVM.StructTypes structType)
        {
            if (MainVM.CurrentProductVM == null || MainVM.CurrentProductVM.CurrentVariantVM == null)
                return;
            int ind = 0;
            bool isModified = false;
            FanVariantVM currentFanVm = MainVM.CurrentProductVM.CurrentVariantVM as FanVariantVM;
            switch (structType)
            {
                case FanVariantVM.StructTypes.FAN_SUPPLY:
                    if (currentFanVm != null && currentFanVm.FanVariant.KoctSupplyList != null)
                    {
                        if (OriginalKoctSupplyList == null || OriginalKoctSupplyList.Count != currentFanVm.FanVariant.KoctSupplyList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            foreach (KoctGeneral newKoct in currentFanVm.FanVariant.KoctSupplyList)
                            {
                                if (newKoct is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newKoct.ValuesEqual(OriginalKoctSupplyList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                    }
                    IsKoctSupplyModified = isModified;
                    break;
                case FanVariantVM.StructTypes.FAN_EXTRACT:
                    if (currentFanVm != null && currentFanVm.FanVariant.KoctExtractList != null)
                    {
                        if (OriginalKoctExtractList == null || OriginalKoctExtractList.Count != currentFanVm.FanVariant.KoctExtractList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            foreach (KoctGeneral newKoct in currentFanVm.FanVariant.KoctExtractList)
                            {
                                if (newKoct is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newKoct.ValuesEqual(OriginalKoctExtractList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                    }
                    IsKoctExtractModified = isModified;
                    break;

                case FanVariantVM.StructTypes.FAN_OUTDOOR:
                    if (currentFanVm != null && currentFanVm.FanVariant.KoctOutdoorList != null)
                    {
                        if (OriginalKoctOutdoorList == null || OriginalKoctOutdoorList.Count != currentFanVm.FanVariant.KoctOutdoorList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            foreach (KoctGeneral newKoct in currentFanVm.FanVariant.KoctOutdoorList)
                            {
                                if (newKoct is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newKoct.ValuesEqual(OriginalKoctOutdoorList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                    }
                    IsKoctOutdoorModified = isModified;
                    break;
                case FanVariantVM.StructTypes.FAN_EXHAUST:
                    if (currentFanVm != null && currentFanVm.FanVariant.KoctExhaustList != null)
                    {
                        if (OriginalKoctExhaustList == null || OriginalKoctExhaustList.Count != currentFanVm.FanVariant.KoctExhaustList.Count)
                        {
                            isModified = true;
                        }
                        else
                        {
                            foreach (KoctGeneral newKoct in currentFanVm.FanVariant.KoctExhaustList)
                            {
                                if (newKoct is null)
                                {
                                    isModified = true;
                                    break;
                                }
                                else if (!newKoct.ValuesEqual(OriginalKoctExhaustList.ElementAt(ind)))
                                {
                                    isModified = true;
                                }
                                ind++;
                            }
                        }
                    }
                    IsKoctExhaustModified = isModified;
                    break;
            }
        }

        /// <summary>
        /// Precondition: MainVM.CurrentProductVM is non-null and its Product is a FanProduct,
        /// because the cast runs unchecked. The device type is taken from the product, while the
        /// lists come only from the current variant.
        /// </summary>
        public override void StoreOriginalVariantValues()
        {
            base.StoreOriginalVariantValues();
            // ReturnToOriginalValues later writes this value onto every variant of the product,
            // not just the current one.
            OriginalDeviceType = ((FanProduct)MainVM.CurrentProductVM.Product).FanDeviceType;

            FanVariantVM currentFanVm = MainVM.CurrentProductVM.CurrentVariantVM as FanVariantVM;
            // Lists are copied only when the current view model is a fan variant. A null source
            // list sets the matching Original list to null.
            if (currentFanVm != null)
            {
                // QvDp data
                StoreFanPressureData(currentFanVm);

                // Original sound data
                StoreFanSoundData(currentFanVm);

                // Original koct data
                StoreFanKoctData(currentFanVm);
            }
        }
        /// <summary>
        /// Builds a new list of new points from each source point's four scalar values and eight
        /// band levels. sourceList must be non-null and hold no null element, or the loop throws
        /// NullReferenceException, so callers check for null first. An empty source gives an empty,
        /// non-null list, which an empty live list matches as unmodified.
        /// </summary>
        public List<QvDpLwPointsGeneral> CloneQvDpLwPointsList(List<QvDpLwPointsGeneral> sourceList)
        {
            var clonedList = new List<QvDpLwPointsGeneral>();
            foreach (QvDpLwPointsGeneral originalQvDpLwPoint in sourceList)
            {
                QvDpLwPointsGeneral newQvDpLwPointsPoint = new QvDpLwPointsGeneral(
                    originalQvDpLwPoint.FanSpeedAsFloat,
                    originalQvDpLwPoint.RefLwAsLong,
                    originalQvDpLwPoint.QvAsFloat,
                    originalQvDpLwPoint.DpAsFloat,
                    originalQvDpLwPoint.Lw63AsLong,
                    originalQvDpLwPoint.Lw125AsLong,
                    originalQvDpLwPoint.Lw250AsLong,
                    originalQvDpLwPoint.Lw500AsLong,
                    originalQvDpLwPoint.Lw1000AsLong,
                    originalQvDpLwPoint.Lw2000AsLong,
                    originalQvDpLwPoint.Lw4000AsLong,
                    originalQvDpLwPoint.Lw8000AsLong
                    );
                clonedList.Add(newQvDpLwPointsPoint);
            }
            return clonedList;
        }
        /// <summary>
        /// Copies each entry's A value and eight band levels into a new KoctGeneral. The same null
        /// rules apply as in CloneQvDpLwPointsList.
        /// </summary>
        public List<KoctGeneral> CloneKoctList(List<KoctGeneral> sourceList)
        {
            var clonedList = new List<KoctGeneral>();
            foreach (KoctGeneral originalKoct in sourceList)
            {
                KoctGeneral newKoct = new KoctGeneral(
                    originalKoct.AAsFloat,
                    originalKoct.Lw63AsLong,
                    originalKoct.Lw125AsLong,
                    originalKoct.Lw250AsLong,
                    originalKoct.Lw500AsLong,
                    originalKoct.Lw1000AsLong,
                    originalKoct.Lw2000AsLong,
                    originalKoct.Lw4000AsLong,
                    originalKoct.Lw8000AsLong
                    );
                clonedList.Add(newKoct);
            }
            return clonedList;
        }

        /// <summary>
        /// isChildModified is ignored, and the fan state is rebuilt from the ten flags on every
        /// call. Example: with only IsKoctExhaustModified true, the base still receives true.
        /// </summary>
        public override void CheckOverallChanges(bool isChildModified)
        {
            bool isFanDataModified = false;
            if (IsQvDpPointsSupplyModified ||
                IsQvDpPointsExtractModified ||
                IsQvDpLwPointsSupplyModified ||
                IsQvDpLwPointsExtractModified ||
                IsQvDpLwPointsOutdoorModified ||
                IsQvDpLwPointsExhaustModified ||
                IsKoctSupplyModified ||
                IsKoctExtractModified ||
                IsKoctOutdoorModified ||
                IsKoctExhaustModified)
            {
                isFanDataModified = true;
            }
            base.CheckOverallChanges(isFanDataModified);
        }

        /// <summary>
        /// Both pressure snapshots are cleared first, so a null live list leaves null instead of a
        /// snapshot from an earlier store.
        /// </summary>
        private void StoreFanPressureData(FanVariantVM fanVariantVM)
        {
            OriginalQvDpPointsSupplyList = null;
            OriginalQvDpPointsExtractList = null;
            if (fanVariantVM.FanVariant.QvDpPointsSupplyList != null)
            {
                OriginalQvDpPointsSupplyList = new List<QvDpPointsGeneral>();
                foreach (QvDpPointsGeneral originalQvDpPoint in fanVariantVM.FanVariant.QvDpPointsSupplyList)
                {
                    // Copies FanSpeed, Voltage, Qv and Dp into a new point. The pressure copy is
                    // written inline here, while sound and Koct data go through their clone
                    // methods.
                    QvDpPointsGeneral newQvDpPoint = new QvDpPointsGeneral(
                        originalQvDpPoint.FanSpeed,
                        originalQvDpPoint.Voltage,
                        originalQvDpPoint.Qv,
                        originalQvDpPoint.Dp
                        );
                    OriginalQvDpPointsSupplyList.Add(newQvDpPoint);
                }
            }
            if (fanVariantVM.FanVariant.QvDpPointsExtractList != null)
            {
                OriginalQvDpPointsExtractList = new List<QvDpPointsGeneral>();
                foreach (QvDpPointsGeneral originalQvDpPoint in fanVariantVM.FanVariant.QvDpPointsExtractList)
                {
                    QvDpPointsGeneral newQvDpPoint = new QvDpPointsGeneral(
                        originalQvDpPoint.FanSpeed,
                        originalQvDpPoint.Voltage,
                        originalQvDpPoint.Qv,
                        originalQvDpPoint.Dp
                        );
                    OriginalQvDpPointsExtractList.Add(newQvDpPoint);
                }
            }
        }

        /// <summary>
        /// All four sound snapshots are cleared before copying, so a path whose live list is null
        /// ends with a null snapshot.
        /// </summary>
        private void StoreFanSoundData(FanVariantVM fanVariantVM)
        {
            OriginalQvDpLwPointsSupplyList = null;
            OriginalQvDpLwPointsExtractList = null;
            OriginalQvDpLwPointsOutdoorList = null;
            OriginalQvDpLwPointsExhaustList = null;
            if (fanVariantVM.FanVariant.QvDpLwPointsSupplyList != null)
            {
                OriginalQvDpLwPointsSupplyList = CloneQvDpLwPointsList(fanVariantVM.FanVariant.QvDpLwPointsSupplyList);
            }
            if (fanVariantVM.FanVariant.QvDpLwPointsExtractList != null)
            {
                OriginalQvDpLwPointsExtractList = CloneQvDpLwPointsList(fanVariantVM.FanVariant.QvDpLwPointsExtractList);
            }
            if (fanVariantVM.FanVariant.QvDpLwPointsOutdoorList != null)
            {
                OriginalQvDpLwPointsOutdoorList = CloneQvDpLwPointsList(fanVariantVM.FanVariant.QvDpLwPointsOutdoorList);
            }
            if (fanVariantVM.FanVariant.QvDpLwPointsExhaustList != null)
            {
                OriginalQvDpLwPointsExhaustList = CloneQvDpLwPointsList(fanVariantVM.FanVariant.QvDpLwPointsExhaustList);
            }
        }
        /// <summary>
        /// All four Koct snapshots are cleared before copying, for the same reason as the sound
        /// data: a null live list must leave a null snapshot.
        /// </summary>
        private void StoreFanKoctData(FanVariantVM fanVariantVM)
        {
            OriginalKoctSupplyList = null;
            OriginalKoctExtractList = null;
            OriginalKoctOutdoorList = null;
            OriginalKoctExhaustList = null;
            if (fanVariantVM.FanVariant.KoctSupplyList != null)
            {
                OriginalKoctSupplyList = CloneKoctList(fanVariantVM.FanVariant.KoctSupplyList);
            }
            if (fanVariantVM.FanVariant.KoctExtractList != null)
            {
                OriginalKoctExtractList = CloneKoctList(fanVariantVM.FanVariant.KoctExtractList);
            }
            if (fanVariantVM.FanVariant.KoctOutdoorList != null)
            {
                OriginalKoctOutdoorList = CloneKoctList(fanVariantVM.FanVariant.KoctOutdoorList);
            }
            if (fanVariantVM.FanVariant.KoctExhaustList != null)
            {
                OriginalKoctExhaustList = CloneKoctList(fanVariantVM.FanVariant.KoctExhaustList);
            }
        }
    }
}
