namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// Represents a ViewModel of Prompt Password Window
    /// </summary>
    public class PromptPasswordVM : BaseVM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PromptPasswordVM"/> class.
        /// </summary>
        public PromptPasswordVM()
        {
        }

        /// <summary>
        /// Gets or sets opening Database execution path
        /// </summary>
        public string DatabasePathOpening
        {
            get
            {
                // Both values live in the BaseVM property store, keyed by the property, not in
                // fields.
                return this.PropertyValue(() => this.DatabasePathOpening);
            }

            set
            {
                this.SetPropertyValue(() => this.DatabasePathOpening, value);
            }
        }

        /// <summary>
        /// Gets or sets user's password.
        /// </summary>
        public string UserPassword
        {
            get
            {
                return this.PropertyValue(() => this.UserPassword);
            }

            set
            {
                this.SetPropertyValue(() => this.UserPassword, value);
            }
        }
    }
}
