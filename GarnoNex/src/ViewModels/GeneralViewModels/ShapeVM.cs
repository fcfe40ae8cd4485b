/*
 * Base view model for one shape row: it holds the shape model, the owning variant view model and a
 * change checker, and reruns validation when one of its own properties changes. Each property
 * change other than IndependentRowError queues ValidationHandler on the main view's dispatcher at
 * idle priority. The handler runs the overridable ValidateShapes hook, sets HasValidationErrors
 * from IndependentRowError and asks the variant to recompute its summary. Derived classes supply
 * the validation hooks, which do nothing here.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using GarnoNex.Interfaces;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public abstract class ShapeVM : BaseVM, IDataGridValidator
    {
        public ShapeVM(Shape shapes, CodeStructVariantVM codeStructVariantVM, CheckCodeStructChanges checkCodeStructChanges)
        {
            this.Shape = shapes;
            this.CodeStructVariantVM = codeStructVariantVM;
            this.CheckCodeStructChanges = checkCodeStructChanges;
            // Subscribing here means a validation request can follow the first property change,
            // but only while CodeStructVariantVM.IsValidationAllowed is true.
            this.PropertyChanged += new PropertyChangedEventHandler(ValidationEventHandler);
        }

        #region properties
        public CodeStructVariantVM CodeStructVariantVM { get; set; }
        public Shape Shape { get; set; }
        public CheckCodeStructChanges CheckCodeStructChanges { get; set; }

        public string IndependentRowError
        {
            get => this.PropertyValue<string>();
            set => this.SetPropertyValue(value);
        }

        public virtual string Code { get; set; }
        public bool HasValidationErrors { get; set; }

        #endregion properties

        public virtual void ValidationHandler()
        {
            ValidateShapes();
            // The flag follows IndependentRowError, not the string ValidateShapes returns, so an
            // override must write IndependentRowError for an error to count; a null or empty
            // message means no errors.
            HasValidationErrors = !string.IsNullOrEmpty(IndependentRowError);
            CodeStructVariantVM.CheckSummaryValidationErrors();
        }

        public void CheckShapeChanges()
        {
            // While the checker's IsDisableChangeChecking is set, the rectangle change check is
            // skipped entirely.
            if (!CheckCodeStructChanges.IsDisableChangeChecking)
            {
                CheckCodeStructChanges.CheckRectanglesChanges();
            }
        }

        protected void ValidationEventHandler(object sender, PropertyChangedEventArgs e)
        {
            // Changes to IndependentRowError are ignored, so writing the validation result does
            // not queue another validation pass.
            if (CodeStructVariantVM.IsValidationAllowed && !e.PropertyName.Equals(nameof(IndependentRowError)))
            {
                // Queued at ApplicationIdle, the handler runs after pending work on the UI thread;
                // each qualifying change queues its own call.
                CodeStructVariantVM.MainVM.MainV.Dispatcher.BeginInvoke(new Action(ValidationHandler),
                    DispatcherPriority.ApplicationIdle);
            }
        }

        protected virtual string ValidateShapes() { return string.Empty; }
        protected virtual string ValidateZero(string propertyName) { return string.Empty; }
        protected virtual string ValidateNegative(string propertyName) { return string.Empty; }
        protected virtual string ValidateDoubleSizes() { return string.Empty; }
        protected virtual void ValidateDataGridZero(string propertyName) { }
        protected virtual void ValidateDataGridNegative(string propertyName) { }
        protected virtual void SetDefaultValuesIfDummy() { }

        /// <summary>
        /// Zero-pads value to 1 to 4 digits, e.g. length 3 and value 7 give "007"; a wider value is
        /// not cut, so length 2 and 123 give "123", and any other length returns an empty string.
        /// </summary>
        protected string PadToLength(int length, long value)
        {
            string builtString = string.Empty;
            switch (length)
            {
                case 1:
                    builtString = string.Format("{0:0}", value);
                    break;
                case 2:
                    builtString = string.Format("{0:00}", value);
                    break;
                case 3:
                    builtString = string.Format("{0:000}", value);
                    break;
                case 4:
                    builtString = string.Format("{0:0000}", value);
                    break;
            }
            return builtString;
        }
    }
}
