/*
 * Base view model for one short-valued angle set row that reports edits to an owning parent and
 * validates itself. Setting AngleSet stores the value, raises a property change, then has the
 * parent update and check attribute changes. OnValidate runs a negative-value check, stores the
 * error text in IndependentRowError and passes a has-errors flag to the subclass's
 * HandleValidation.
 */
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseValidator.Validators;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public abstract class AngleSetVMBase : BaseVM, IDataGridValidator
    {
        #region GetterSetters
        public string IndependentRowError { 
            get => this.PropertyValue<string>();
            set => this.SetPropertyValue(value);
        }

        public IAngleSetParent Parent { get; private set; }

        private string angleSetErrors; 
        private short angleSet;

        public short AngleSet
        {
            get => angleSet;
            set
            {
                this.SetAngleSet(value);
            }
        }
        #endregion
        #region MethodStubs
        public virtual void SetAngleSet(short value) {
            angleSet = value;
            NotifyPropertyChanged();
            // The parent calls run only after the new value is stored and announced.
            Parent.UpdateAngleSet();
            Parent.CheckAttributeChanges();
        }
        #endregion
        #region ImplementedMethods
        public AngleSetVMBase(short angleSet, IAngleSetParent parent)
        {
            // Assigns the field directly, so construction raises no notification and makes no
            // parent calls.
            this.angleSet = angleSet;
            Parent = parent;
        }

        public abstract void HandleValidation(bool hasAngleSetErrors);

        public void ValidationHandler()
        {
            // Any non-empty error text counts as an error.
            bool hasAngleSetErrors = !angleSetErrors.Equals(string.Empty);

            IndependentRowError = angleSetErrors;

            HandleValidation(hasAngleSetErrors);
        }


        protected override string OnValidate(string propertyName)
        {
             // propertyName is ignored; every validation call rechecks the angle set.
             angleSetErrors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(angleSet, Strings.ValidationAngleSet));

            ValidationHandler();

            return IndependentRowError;
        }
        #endregion

    }
}
