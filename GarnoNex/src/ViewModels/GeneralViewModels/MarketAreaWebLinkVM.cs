/*
 * Exposes one MarketAreaWebLink model to bindings by reading and writing its fields directly,
 * holding no state of its own beyond the model and a shared CheckChanges instance. Only the
 * MarketAreaInUse, Code and WebLink setters write the model, then run the shared market-area
 * change check unless checking is disabled, and then raise PropertyChanged. The other setters
 * write the model silently. IsWebLinkEnabled and IsCodeEnabled are derived from the model's short
 * fields, and IsValueEqual defers equality to the model itself.
 */
using MCDatabaseController.Models;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// Market Area WebLink ViewModel
    /// </summary>
    public class MarketAreaWebLinkVM : BaseVM
    {
        #region Variables
        /// <summary>
        /// Market Area WebLink
        /// </summary>
        private MarketAreaWebLink marketAreaWebLink;

        /// <summary>
        /// CheckChanges Instance
        /// </summary>
        private CheckChanges checkChanges;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="marketAreaWebLink">MarketAreaWebLink instacnce</param>
        /// <param name="checkChanges">CheckChanges instance</param>
        public MarketAreaWebLinkVM(MarketAreaWebLink marketAreaWebLink, CheckChanges checkChanges)
        {
            // Every property dereferences this field, so a null model makes the first property
            // access throw a NullReferenceException.
            this.marketAreaWebLink = marketAreaWebLink;
            // Three setters call into this shared instance, so it must be non-null before
            // MarketAreaInUse, Code or WebLink is set.
            this.checkChanges = checkChanges;
        }
        #endregion

        #region Methods

        /// <summary>
        /// MarketAreaWeblinkShort
        /// </summary>
        public short MarketAreaWeblinkShort
        {
            get
            {
                return this.marketAreaWebLink.MarketAreaWeblinkShort;
            }

            set
            {
                // Only the model is written: no change check runs and no PropertyChanged is
                // raised, including for IsWebLinkEnabled, which reads this value.
                this.marketAreaWebLink.MarketAreaWeblinkShort = value;
            }
        }

        /// <summary>
        /// MarketAreaWeblinkString
        /// </summary>
        public string MarketAreaWeblinkString
        {
            get
            {
                return this.marketAreaWebLink.MarketAreaWeblinkString;
            }

            set
            {
                this.marketAreaWebLink.MarketAreaWeblinkString = value;
            }
        }

        /// <summary>
        /// MarketAreaCodeShort
        /// </summary>
        public short MarketAreaCodeShort
        {
            get
            {
                return this.marketAreaWebLink.MarketAreaCodeShort;
            }

            set
            {
                this.marketAreaWebLink.MarketAreaCodeShort = value;
            }
        }

        /// <summary>
        /// MarketAreaCodeString
        /// </summary>
        public string MarketAreaCodeString
        {
            get
            {
                return this.marketAreaWebLink.MarketAreaCodeString;
            }

            set
            {
                this.marketAreaWebLink.MarketAreaCodeString = value;
            }
        }

        /// <summary>
        /// IsMarketAreaInUse
        /// </summary>
        public bool MarketAreaInUse
        {
            get
            {
                return this.marketAreaWebLink.MarketAreaInUse;
            }

            set
            {
                // The model is written before the check runs, so CheckMarketAreaWebLinkChanges
                // sees the new value rather than the old one.
                this.marketAreaWebLink.MarketAreaInUse = value;
                if (!this.checkChanges.IsDisableChangeChecking)
                {
                    this.checkChanges.CheckMarketAreaWebLinkChanges();
                }

                // The notification is raised whether or not change checking is disabled, so bound
                // controls refresh in both cases.
                this.NotifyPropertyChanged("MarketAreaInUse");
            }
        }

        /// <summary>
        /// Country
        /// </summary>
        public string Country
        {
            get
            {
                return this.marketAreaWebLink.Country;
            }

            set
            {
                // Unlike Code and WebLink, Country writes the model without a change check or a
                // PropertyChanged notification.
                this.marketAreaWebLink.Country = value;
            }
        }

        /// <summary>
        /// Code
        /// </summary>
        public string Code
        {
            get
            {
                return this.marketAreaWebLink.Code;
            }

            set
            {
                this.marketAreaWebLink.Code = value;
                if (!this.checkChanges.IsDisableChangeChecking)
                {
                    this.checkChanges.CheckMarketAreaWebLinkChanges();
                }

                this.NotifyPropertyChanged("Code");
            }
        }

        /// <summary>
        /// WebLink
        /// </summary>
        public string WebLink
        {
            get
            {
                return this.marketAreaWebLink.WebLink;
            }

            set
            {
                this.marketAreaWebLink.WebLink = value;
                if (!this.checkChanges.IsDisableChangeChecking)
                {
                    this.checkChanges.CheckMarketAreaWebLinkChanges();
                }

                this.NotifyPropertyChanged("WebLink");
            }
        }

        /// <summary>
        /// IsWebLinkEnabled
        /// </summary>
        public bool IsWebLinkEnabled
        {
            get
            {
                // Any nonzero value enables the link: 0 gives false, while 1 or -1 both give true.
                return this.marketAreaWebLink.MarketAreaWeblinkShort != 0;
            }
        }

        /// <summary>
        /// IsCodeEnabled
        /// </summary>
        public bool IsCodeEnabled
        {
            get
            {
                // Follows the same rule on MarketAreaCodeShort: 0 disables the code and any other
                // value enables it.
                return this.marketAreaWebLink.MarketAreaCodeShort != 0;
            }
        }

        #endregion

        /// <summary>
        /// Method to check MarketAreaWebLink is equal
        /// </summary>
        /// <param name="mareaWebLink">MarketAreaWebLink</param>
        /// <returns>Returns true if value is eqqual false otherwise</returns>
        public bool IsValueEqual(MarketAreaWebLink mareaWebLink)
        {
            // Only the wrapped model takes part in the comparison, because the view model keeps no
            // separate copies of its values.
            return this.marketAreaWebLink.IsValueEqual(mareaWebLink);
        }
    }
}
