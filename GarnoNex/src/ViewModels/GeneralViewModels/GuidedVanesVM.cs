/*
 * Wraps one CGuidedVanes entry of a duct-series variant for row editing. Each setter writes the
 * vane, then runs the custom change check over the vanes of every row in VariantVM.GuidedVanesVMs,
 * using CheckCustomAttributeChanges as the comparer. The result is stored in IsGuidedVaneChanges
 * and passed on to the overall change check. OnValidate tests both values for negatives, and
 * ValidationHandler then joins the error texts into IndependentRowError and refreshes the
 * variant's summary.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseValidator.Validators;

namespace GarnoNex.ViewModels.GeneralViewModels;

public class GuidedVanesVM : BaseVM, IDataGridValidator
{
    private CheckChanges checkChanges;
    /// <summary>
    /// Error texts filled by OnValidate and read by ValidationHandler; null means no text was
    /// produced.
    /// </summary>
    private string? maxWidthErrors;
    private string? countOfVanesErrors;

    public GuidedVanesVM(DuctSeriesAndFittingsVariantVM variantVm, CheckChanges checkChanges,
        CGuidedVanes vane)
    {
        VariantVM = variantVm;
        this.checkChanges = checkChanges;
        GuidedVane = vane;
    }

    public DuctSeriesAndFittingsVariantVM VariantVM { get; set; }

    public CGuidedVanes GuidedVane { get; set; }
    
    public  short MaxWidth
    {
        get => GuidedVane.maxWidth;
        set
        {
            GuidedVane.maxWidth = value;
            // The vanes of all rows go in under the "GuidedVanes" attribute name, so the flag is
            // computed for the whole list, not just this row.
            VariantVM.IsGuidedVaneChanges = checkChanges.RunCustomAttributeChangeCheck(
                CheckCustomAttributeChanges, "GuidedVanes", VariantVM.GuidedVanesVMs.Select(x => x.GuidedVane).ToArray());
            // Runs after IsGuidedVaneChanges is updated, so the overall check sees the new flag.
            checkChanges.CheckOverallChanges(VariantVM.IsGuidedVaneChanges);
        }
    }
    
    public  short CountOfVanes
    {
        get => GuidedVane.nVanes;
        set
        {
            GuidedVane.nVanes = value;
            VariantVM.IsGuidedVaneChanges = checkChanges.RunCustomAttributeChangeCheck(
                CheckCustomAttributeChanges, "GuidedVanes", VariantVM.GuidedVanesVMs.Select(x => x.GuidedVane).ToArray());
            checkChanges.CheckOverallChanges(VariantVM.IsGuidedVaneChanges);
        }
    }
    
    public string? IndependentRowError { get; set; }

    #region Validation

    public void ValidationHandler()
    {
        string validationErrors = string.Empty;

        // Null texts are skipped, and the Contains test keeps an identical second text from being
        // added twice.
        if (maxWidthErrors != null && !validationErrors.Contains(maxWidthErrors))
        {
            MCCommonUtils.JoinStringsWithCR(ref validationErrors, maxWidthErrors);
        }
        
        if (countOfVanesErrors != null && !validationErrors.Contains(countOfVanesErrors))
        {
            MCCommonUtils.JoinStringsWithCR(ref validationErrors, countOfVanesErrors);
        }

        IndependentRowError = validationErrors;
        // The null-conditional call skips the summary refresh when no variant is set.
        VariantVM?.CheckSummaryValidationErrors();
    }

    /// <summary>
    /// Computes both error texts before ValidationHandler reads them. propertyName is not used, so
    /// editing either field revalidates both.
    /// </summary>
    protected override string? OnValidate(string? propertyName)
    {
        countOfVanesErrors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(GuidedVane.nVanes));
        maxWidthErrors = ValidationUtils.GetValidationError(GeneralValidations.ValidateForNegativeValue(GuidedVane.maxWidth));
        ValidationHandler();
        return IndependentRowError;
    }
    #endregion

        /// <summary>
        /// Comparer passed to RunCustomAttributeChangeCheck, and both arguments must be
        /// CGuidedVanes or the casts throw. Example: widths 100 and 100 with vane counts 3 and 4
        /// return true, while equal width and count return false.
        /// </summary>
        public static bool CheckCustomAttributeChanges(object sourceValue, object compareValue)
    {
       
        CGuidedVanes sourceAttributeValue = (CGuidedVanes)sourceValue;
        CGuidedVanes compareAttributeValue = (CGuidedVanes)compareValue;

        var retValue = sourceAttributeValue.maxWidth != compareAttributeValue.maxWidth ||
                       sourceAttributeValue.nVanes != compareAttributeValue.nVanes;

        return retValue;
    }
}
