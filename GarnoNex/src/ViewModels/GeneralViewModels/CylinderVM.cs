/*
 * Presents one Cylinder shape for editing. It exposes the diameter as text, builds the shape's
 * code string from the variant's code structure table, and validates the diameter. Setting
 * Diameter does four things in order: it replaces a stored -999 with "0", stores the new text,
 * asks CheckCodeStructChanges to recheck rectangles unless checking is disabled, and raises a
 * Diameter notification. Validation joins the zero, non-numeric or negative, and duplicate-size
 * messages into IndependentRowError, then has the variant recompute its summary errors.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using System;
using System.Collections.ObjectModel;
using System.Globalization;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class CylinderVM : ShapeVM
    {

        private CodeStructVariantVM codeStructVariantVM;

        public CylinderVM(Cylinder cylinder, CodeStructVariantVM codeStructVariantVM, CheckCodeStructChanges checkCodeStructChanges)
            : base(cylinder, codeStructVariantVM, checkCodeStructChanges)
        {
            // Every PropertyChanged raised by this object, including the Diameter notification
            // from the setter, is passed to ValidationEventHandler.
            PropertyChanged += ValidationEventHandler;
            this.codeStructVariantVM = codeStructVariantVM;
        }

        #region Properties

        public Cylinder Cylinder
        {
            get { return (Cylinder)Shape; }
            set { SetPropertyValue(() => Cylinder, value); }
        }

        public override string Code
        {
            get
            {
                // The code is built item by item in table order: a mandatory item contributes the
                // scaled, padded diameter, and every other item contributes its ContentText
                // verbatim.
                ObservableCollection<CodeStructItem> cstItemsCollection = CodeStructVariantVM.CodeStructVM.CodeStructTableStrings;
                string code = string.Empty;
                foreach (CodeStructItem cstItem in cstItemsCollection)
                {
                    if (cstItem is MandatoryCodeStructItem)
                    {
                        MandatoryCodeStructItem mandatoryCstItem = (MandatoryCodeStructItem) cstItem;
                        // Each read of Code writes Unit on every mandatory item from
                        // HeightUnitsIndex (0 is mm, 1 is cm, 2 is dm, anything else is mm), so
                        // the shared table items are changed as a side effect.
                        switch (codeStructVariantVM.CodeStructVM.HeightUnitsIndex)
                        {
                            case 0:
                                mandatoryCstItem.Unit = CodeStructUnit.mm;
                                break;
                            case 1:
                                mandatoryCstItem.Unit = CodeStructUnit.cm;
                                break;
                            case 2:
                                mandatoryCstItem.Unit = CodeStructUnit.dm;
                                break;
                            default:
                                mandatoryCstItem.Unit = CodeStructUnit.mm;
                                break;
                        }
                        long height;
                        // The diameter, held in the variable named height, is scaled with integer
                        // division, which truncates: a DiameterAsLong of 255 gives 255 in mm, 25
                        // in cm and 2 in dm.
                        switch (mandatoryCstItem.Unit)
                        {
                            case CodeStructUnit.mm:
                                height = Cylinder.DiameterAsLong;
                                break;
                            case CodeStructUnit.cm:
                                height = Cylinder.DiameterAsLong / 10;
                                break;
                            case CodeStructUnit.dm:
                                height = Cylinder.DiameterAsLong / 100;
                                break;
                            default:
                                height = Cylinder.DiameterAsLong;
                                break;
                        }
                        int heightDigits = mandatoryCstItem.CodeStructDigits;
                        string paddedHeight = PadToLength(heightDigits, height);
                        code += paddedHeight;
                    }
                    else
                    {
                        code += cstItem.ContentText;
                    }
                }
                return code;
            }
        }

        public string Diameter
        {
            get
            {
                // Commas become dots, so "12,5" is returned as "12.5", and the validators below
                // read this converted text.
                string diameter = Cylinder.Diameter.Replace(",", ".");
                return diameter;
            }
            set
            {
                // The -999 replacement and its notification happen before value is stored, so
                // value then overwrites the "0".
                SetDefaultValuesIfDummy();
                Cylinder.Diameter = value;
                CheckRectanglesChanges();
                NotifyPropertyChanged("Diameter");
            }
        }

        public short DiameterAsShort
        {
            // short.Parse needs the converted text to be a whole number within -32768..32767;
            // "12.5" or an empty string makes it throw.
            get { return short.Parse(Diameter); }
        }

        #endregion

        #region Methods

        public void CheckRectanglesChanges()
        {
            if (!CheckCodeStructChanges.IsDisableChangeChecking)
            {
                CheckCodeStructChanges.CheckRectanglesChanges();
            }
        }

        public override void ValidationHandler()
        {
            IndependentRowError = ValidateShapes();
            // An empty joined message means no errors; the summary check runs last so it sees this
            // row's updated flags.
            HasValidationErrors = !string.IsNullOrEmpty(IndependentRowError);
            CodeStructVariantVM.CheckSummaryValidationErrors();
        }

        protected override string ValidateShapes()
        {
            // All three checks always run, so a single diameter can report several problems in the
            // joined text.
            string zeroDiameterValidation = ValidateZero("Diameter");
            string negativeDiameterValidation = ValidateNegative("Diameter");
            string relativeDiameterValidation = ValidateDoubleSizes();
            string dataGridValidations = string.Empty;
            MCCommonUtils.JoinStringsWithCR(ref dataGridValidations, zeroDiameterValidation);
            MCCommonUtils.JoinStringsWithCR(ref dataGridValidations, negativeDiameterValidation);
            MCCommonUtils.JoinStringsWithCR(ref dataGridValidations, relativeDiameterValidation);
            return dataGridValidations;
        }

        protected override string ValidateZero(string propertyName)
        {
            string validationResult = string.Empty;
            if (propertyName.Equals("Diameter"))
            {
                // Only the exact text "0" matches here; "0.0" or "00" are not reported, and
                // ValidateNegative does not report them either.
                if (Diameter.Equals("0"))
                {
                    validationResult += App.LocalStr("Tooltip_Value_Zero");
                }
            }
            return validationResult;
        }

        protected override string ValidateNegative(string propertyName)
        {
            string validationResult = string.Empty;
            if (propertyName.Equals("Diameter"))
            {
                // Empty text is skipped; text that is not a number is reported.
                if (Diameter != string.Empty)
                {
                    double diameterValue;
                    // Parsing uses the invariant culture on the comma-converted text, so "1,5" is
                    // checked as 1.5; "-2" adds the negative message while 0 passes.
                    if (!double.TryParse(Diameter, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out diameterValue))
                    {
                        validationResult += App.LocalStr("Tooltip_Input_Number");
                    }
                    else if (diameterValue < 0.0)
                    {
                        validationResult += App.LocalStr("Tooltip_Value_Negative");
                    }
                }
            }
            return validationResult;
        }

        protected override string ValidateDoubleSizes()
        {
            string validationResult = string.Empty;
            // Every entry is cast to CylinderVM, so the list must hold only cylinders or the cast
            // throws. ReferenceEquals skips this row's own cylinder, and each other equal cylinder
            // adds the message once, so two duplicates add it twice.
            foreach (ShapeVM shapeVM in CodeStructVariantVM.DistinctShapesVMs)
            {
                CylinderVM cylinderVM = (CylinderVM) shapeVM;
                Cylinder cylinder = cylinderVM.Cylinder;
                if (cylinder.Equals(Cylinder))
                {
                    if (!ReferenceEquals(cylinder, Cylinder))
                    {
                        validationResult += App.LocalStr("SizeAlreadyExists");
                    }
                }
            }
            return validationResult;
        }

        protected override void ValidateDataGridZero(string propertyName)
        {
        }

        protected override void ValidateDataGridNegative(string propertyName)
        {
        }

        protected override void SetDefaultValuesIfDummy()
        {
            // Only a DiameterAsLong of exactly -999 is replaced; any other value is left as it is.
            if (Cylinder.DiameterAsLong == -999)
            {
                Cylinder.Diameter = "0";
                NotifyPropertyChanged("Diameter");
            }
        }

        #endregion

    }
}
