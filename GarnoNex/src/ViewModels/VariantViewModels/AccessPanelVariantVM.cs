/*
 * Wraps an access panel variant for the view: it exposes the parent product's shape flags and
 * passes the four selected dimension strings through to the variant. Every selection setter also
 * asks the main view model's shared change tracker to compare attributes. The constructor caches
 * the parent product and the tracker and builds the list of dimension names.
 * InitializeWithOriginalValues rolls the tracker back, stores fresh baselines and then raises
 * notifications so bound controls re-read the restored selections.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using MCDatabaseController.Models.Variants;
using GarnoNex.ViewModels.GeneralViewModels;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace GarnoNex.ViewModels.VariantViewModels
{
    public class AccessPanelVariantVM : VariantVM
    {
        #region Private Members
        /// <summary>
        /// Parent of the wrapped variant, cast in the constructor; it is null when the parent is
        /// not an access panel product, and the shape and variant-count properties read it
        /// directly.
        /// </summary>
        private AccessPanelProduct accessPanelProduct;
        private CheckChanges checkChanges;
        #endregion

        #region Public Properties
        /// <summary>
        /// Typed view of the base Variant; the getter yields null if Variant holds some other
        /// variant type.
        /// </summary>
        public AccessPanelVariant AccessPanelVariant
        {
            get { return Variant as AccessPanelVariant; }
            set { Variant = value; }
        }
        public bool IsCircular
        {
            get => accessPanelProduct.IsCircular;
        }
        public bool IsRectangle
        {
            get => accessPanelProduct.IsRectangle;
        }
        /// <summary>
        /// True only when the parent product has exactly one variant, e.g. one variant gives true
        /// and two give false.
        /// </summary>
        public bool IsOnlyOneVariant
        {
            get => accessPanelProduct.Variants.Count == 1;
        }

        /// <summary>
        /// Each selection setter writes to the variant first and then runs the attribute
        /// comparison, so the tracker sees the new value.
        /// </summary>
        public string SelectedDuctSize { 
            get { return AccessPanelVariant.SelectedDuctSize; } 
            set { 
                AccessPanelVariant.SelectedDuctSize = value;
                MainVM.CheckChanges.CheckAttributeChanges();
            } 
        }

        public string SelectedWidth
        {
            get { return AccessPanelVariant.SelectedWidth; }
            set
            {
                AccessPanelVariant.SelectedWidth = value;
                MainVM.CheckChanges.CheckAttributeChanges();
            }
        }

        public string SelectedHeight
        {
            get { return AccessPanelVariant.SelectedHeight; }
            set
            {
                AccessPanelVariant.SelectedHeight = value;
                MainVM.CheckChanges.CheckAttributeChanges();
            }
        }

        public string SelectedLength
        {
            get { return AccessPanelVariant.SelectedLength; }
            set
            {
                AccessPanelVariant.SelectedLength = value;
                MainVM.CheckChanges.CheckAttributeChanges();
            }
        }

        /// <summary>
        /// Names of the variant's dimensions in the variant's own order; filled once in the
        /// constructor and not refreshed afterwards.
        /// </summary>
        public ObservableCollection<string> QmodelParams { get; set; }
        #endregion
        #region Constructor
        public AccessPanelVariantVM(AccessPanelVariant accessPanelVariant, MainVM mainVM) : base(accessPanelVariant, mainVM)
        {
            accessPanelProduct = accessPanelVariant.Parent as AccessPanelProduct;
            checkChanges = mainVM.CheckChanges;


            ObservableCollection<string> qmodelParamsList = new ObservableCollection<string>();

            accessPanelVariant.Dimensions.ForEach(d => qmodelParamsList.Add(d.Name));
            QmodelParams = qmodelParamsList;

        }
        #endregion
        #region Methods
        /// <summary>
        /// Rollback runs with checking disabled so that values written back during the restore are
        /// not recorded as edits. Baselines are captured afterwards, so later comparisons start
        /// from the restored state.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            //Disable change checking while initializing values
            checkChanges.IsDisableChangeChecking = true;

            checkChanges.ReturnToOriginalValues();
            checkChanges.ClearOverallChanges();

            checkChanges.IsDisableChangeChecking = false;

            checkChanges.StoreOriginalProductValues();
            checkChanges.StoreOriginalVariantValues();
  
            // Notifications come last so the view reads the already restored variant values; only
            // the four selection properties are raised.
            NotifyPropertyChanged("SelectedLength");
            NotifyPropertyChanged("SelectedHeight");
            NotifyPropertyChanged("SelectedDuctSize");
            NotifyPropertyChanged("SelectedWidth");
            //Re-enable
            checkChanges.IsDisableChangeChecking = false;

        }
        #endregion
    }
}
