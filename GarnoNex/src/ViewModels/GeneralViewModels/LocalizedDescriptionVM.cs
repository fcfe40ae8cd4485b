/*
 * Exposes a LocalizedDescription to the UI and reports description edits to one of two trackers,
 * chosen by constructor. The CheckChanges overload routes edits to the shared change checker. The
 * AdditionalDataVM overload routes them to that view model's own property check. IsAtProductLevel
 * is derived from the model, so the owner calls DoNotifications to refresh it.
 */
using MCDatabaseController.Models;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class LocalizedDescriptionVM : BaseVM
    {
        private LocalizedDescription localizedDescription;
        private CheckChanges checkChanges;
        private AdditionalDataVM additionalDataVm;

        public LocalizedDescriptionVM(LocalizedDescription localizedDescription, CheckChanges checkChanges)
        {
            this.localizedDescription = localizedDescription;
            this.checkChanges = checkChanges;
        }

        /// <summary>
        /// Leaves checkChanges null. The Description setter falls back to checkChanges when
        /// additionalDataVm is null, so this overload needs a non-null AdditionalDataVM.
        /// </summary>
        public LocalizedDescriptionVM(LocalizedDescription localizedDescription, AdditionalDataVM additionalDataVm)
        {
            this.localizedDescription = localizedDescription;
            this.additionalDataVm = additionalDataVm;
        }

        public short LanguageCodeShort
        {
            get => this.localizedDescription.LanguageCodeShort;
            set => this.localizedDescription.LanguageCodeShort = value;
        }

        public string Language
        {
            get => this.localizedDescription.Language;
            set => this.localizedDescription.Language = value;
        }

        public string Description
        {
            get => this.localizedDescription.Description;
            set
            {
                // The model is updated before either tracker runs so the comparison sees the new
                // text; notification comes after the checks.
                this.localizedDescription.Description = value;
                if (this.additionalDataVm != null)
                {
                    this.additionalDataVm.CheckPropertyChanges();
                }
                else
                {
                    if (!this.checkChanges.IsDisableChangeChecking)
                    {
                        this.checkChanges.CheckLocalizedDescriptionChanges();
                    }
                }
                NotifyPropertyChanged("Description");
            }
        }

        public string IsAtProductLevel
        {
            get
            {
                var isAtProductLevel = string.Empty;
                // Returns "*" for a description set at product level and an empty string
                // otherwise, a display marker.
                if (this.localizedDescription.IsAtProductLevel)
                {
                    isAtProductLevel = "*";
                }

                return isAtProductLevel;
            }
        }

        public bool IsValueEqual(LocalizedDescription localizedDesc)
        {
            return this.localizedDescription.IsValueEqual(localizedDesc);
        }
        /// <summary>
        /// IsAtProductLevel has no setter, so a change to the model flag shows only after this is
        /// called.
        /// </summary>
        public void DoNotifications()
        {
            this.NotifyPropertyChanged("IsAtProductLevel");
        }
    }
}
