/*
 * Each direction setter checks the current state with IsInstallation, edits the product through
 * AddInstallation or RemoveInstallation, runs change checking unless it is disabled, and raises
 * its own change notification. The add and remove helpers also raise the three checkbox-enabled
 * properties. Those getters depend on the product's installation point count, so the view
 * re-evaluates which boxes may be unticked after every edit. ResolveInstallationPoints lets the
 * product recompute its points, then refreshes both the enabled and the checked states. The three
 * setters share the change-checking object captured at construction.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;

namespace GarnoNex.ViewModels.ProductViewModels
{
    /// <summary>
    /// View model for air terminal devices; installation directions CU, FD and WB are stored as
    /// codes inside the InstallationDef string.
    /// </summary>
    public class ATDProductVM : ProductVM
    {
        /// <summary>
        /// Holds the CheckChanges value read in the constructor, which all three direction setters
        /// consult.
        /// </summary>
        private CheckChanges checkChanges;

        public ATDProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
            checkChanges = CheckChanges;
        }

        public bool IsCeilingUp
        {
            get => IsInstallation("CU");
            set
            {
                if (value)
                {
                    // Adding is skipped when the code is already present, so ticking an
                    // already-ticked box leaves InstallationDef unchanged.
                    if (!IsInstallation("CU"))
                    {
                        AddInstallation("CU");
                    }
                }
                else
                {
                    // A direction is removed only when another one remains, so at least one
                    // direction always stays set.
                    if (IsInstallation("FD") || IsInstallation("WB"))
                    {
                        // Example: with only CU set, unticking leaves CU in place, and the
                        // notification below makes a bound checkbox read true and show ticked
                        // again.
                        RemoveInstallation("CU");
                    }
                }
                // Change checking runs on every set, even when nothing was added or removed.
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("IsCeilingUp");

            }
        }

        public bool IsCeilingDown
        {
            get => IsInstallation("FD");
            set
            {
                if (value)
                {
                    if (!IsInstallation("FD"))
                    {
                        AddInstallation("FD");
                    }
                }
                else
                {
                    // Same rule as IsCeilingUp: FD is removed only while WB or CU is still set.
                    if (IsInstallation("WB") || IsInstallation("CU"))
                    {
                        RemoveInstallation("FD");
                    }
                }
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("IsCeilingDown");
            }
        }

        public bool IsCeilingHorizontal
        {
            get => IsInstallation("WB");
            set
            {
                if (value)
                {
                    if (!IsInstallation("WB"))
                    {
                        AddInstallation("WB");
                    }
                }
                else
                {
                    if (IsInstallation("FD") || IsInstallation("CU"))
                    {
                        RemoveInstallation("WB");
                    }
                }
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("IsCeilingHorizontal");
            }
        }

        /// <summary>
        /// Example: with InstallationPointCount 1 and InstallationDef containing CU, this returns
        /// false; a count of 2 returns true whatever is set.
        /// </summary>
        public bool IsCUInstallationCheckBoxEnabled
        {
            get
            {
                // With more than one installation point every checkbox stays enabled; otherwise
                // the box for a direction already set is disabled, so it cannot be unticked.
                if (((AirTerminalDevicesProduct)Product).InstallationPointCount > 1)
                {
                    return true;
                }
                if (IsInstallation("CU"))
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsWBInstallationCheckBoxEnabled
        {
            get
            {
                if (((AirTerminalDevicesProduct)Product).InstallationPointCount > 1)
                {
                    return true;
                }
                if (IsInstallation("WB"))
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsFDInstallationCheckBoxEnabled
        {
            get
            {
                if (((AirTerminalDevicesProduct)Product).InstallationPointCount > 1)
                {
                    return true;
                }
                if (IsInstallation("FD"))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// A null Product skips the resolve and every notification.
        /// </summary>
        public void ResolveInstallationPoints()
        {
            if (Product != null)
            {
                ((AirTerminalDevicesProduct)Product).ResolveInstallationPoints();
                NotifyPropertyChanged(nameof(IsCUInstallationCheckBoxEnabled));
                NotifyPropertyChanged(nameof(IsWBInstallationCheckBoxEnabled));
                NotifyPropertyChanged(nameof(IsFDInstallationCheckBoxEnabled));
                // Resolving points can change the checked state as well as the enabled state, so
                // both are raised.
                NotifyInstallationCheckBoxes();
            }
        }

        /// <summary>
        /// Raises the three checked-state properties so bound checkboxes re-read IsInstallation
        /// after the product changes outside the setters.
        /// </summary>
        public void NotifyInstallationCheckBoxes()
        {
            NotifyPropertyChanged(nameof(IsCeilingUp));
            NotifyPropertyChanged(nameof(IsCeilingDown));
            NotifyPropertyChanged(nameof(IsCeilingHorizontal));
        }

        /// <summary>
        /// Adding one direction can change which boxes may be unticked, so all three enabled
        /// properties are raised, not only the one for this code.
        /// </summary>
        private void AddInstallation(string installation)
        {
            ((AirTerminalDevicesProduct)Product).AddInstallation(installation);
            NotifyPropertyChanged(nameof(IsCUInstallationCheckBoxEnabled));
            NotifyPropertyChanged(nameof(IsWBInstallationCheckBoxEnabled));
            NotifyPropertyChanged(nameof(IsFDInstallationCheckBoxEnabled));

        }

        /// <summary>
        /// Removing a code changes the enabled state the same way adding does, so the same three
        /// notifications follow.
        /// </summary>
        private void RemoveInstallation(string installation)
        {
            ((AirTerminalDevicesProduct)Product).RemoveInstallation(installation);
            NotifyPropertyChanged(nameof(IsCUInstallationCheckBoxEnabled));
            NotifyPropertyChanged(nameof(IsWBInstallationCheckBoxEnabled));
            NotifyPropertyChanged(nameof(IsFDInstallationCheckBoxEnabled));
        }

        /// <summary>
        /// Both the getters and the setters go through this check, so its result drives add and
        /// remove decisions as well as what the checkboxes show.
        /// </summary>
        private bool IsInstallation(string installation)
        {
            // InstallationDef is read only when the product has more than 18 attributes; with
            // fewer, every direction reads as not set.
            if (Product.Attributes.Count > 18)
            {
                string installationDef = Product.Attributes["InstallationDef"].GetValue<string>();
                if (!string.IsNullOrEmpty(installationDef))
                {
                    // Contains does a substring match on the codes, not an exact token comparison.
                    if (installationDef.Contains(installation))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
