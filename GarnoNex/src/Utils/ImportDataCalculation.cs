/*
 * Recomputes the QvDpLw point list of an imported GeneralVentilationVariant after its attributes
 * change, and picks out imported change models that carry validation errors. CalculateSoundData
 * reads the QvDpLwPoints attribute into a list. For adjustable variants it then assigns fan speeds
 * from the adjustment list. It rebuilds the points either from the raw points or from a
 * QvDpCurveAX curve, depending on which attribute changed, and finally writes the list back to the
 * array form. IsValidationErrors scans every validation list of every model.
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.Variants;
using MCDatabaseExcelTransferManager.TransferModels;
using System.Collections.Generic;
using System.Linq;

namespace GarnoNex.Utils
{
    public class ImportDataCalculation
    {
        public void CalculateSoundData(BaseElementChangesModel variantChangesModel, BaseElement baseElement = null)
        {
            // Nothing is recalculated when the adjustment list is null or empty, and this applies
            // to non-adjustable variants too.
            if (variantChangesModel.AdjustmentList != null && variantChangesModel.AdjustmentList.Count > 0)
            {
                // An explicit baseElement overrides the model's element; whichever is used must be
                // a GeneralVentilationVariant, or the cast throws.
                var variant = baseElement == null ? (GeneralVentilationVariant)variantChangesModel.BaseElement: (GeneralVentilationVariant)baseElement;

                int index;
                bool isAQvDpLwUpdate = false;

                // A changed QvDpLwPoints attribute clears three Mcr attributes and marks the run,
                // so the points are later rebuilt with a null curve.
                if (variantChangesModel.ChangedAttributes.TryGetValue("QvDpLwPoints", out index)) {
                    variant.ClearAttributeSafe("McrKoctSupply");
                    variant.ClearAttributeSafe("McrUseKoct");
                    variant.ClearAttributeSafe("McrSoundPointsSupply");

                    isAQvDpLwUpdate = true;
                }

                variant.TryGetAttribute(nameof(GeneralVentilationVariant.QvDpLwPoints), out var QvDpLwPoints);
                variant.QvDpLwPointsList = variant.QvDpLwPointsArrayToList(QvDpLwPoints);

                if (variant.IsAdjustable)
                {

                    int fanIndex = 0;

                    // Speeds map to points by position: with three points, AdjustmentList[0], [1]
                    // and [2] become their FanSpeed values, and fewer entries than points makes
                    // the indexer throw.
                    foreach (var qvDpLwPoint in variant.QvDpLwPointsList)
                    {
                        var fanSpeed = variantChangesModel.AdjustmentList[fanIndex];
                        qvDpLwPoint.FanSpeed = fanSpeed;

                        fanIndex++;
                    }
                    variant.TryGetAttribute(nameof(GeneralVentilationVariant.aDpCurves), out var aDpCurves);
                    variant.ADpCurvesArrayToList(aDpCurves);

                    // A points change takes precedence over a curve change; if neither changed,
                    // the list built above, with its fan speeds, is kept as is.
                    if (isAQvDpLwUpdate)
                        variant.QvDpLwPointsList = variant.UpdateQvDpLwPointsAdj(QvDpLwPoints, null);

                    else
                    {
                        if (variantChangesModel.ChangedAttributes.TryGetValue(nameof(GeneralVentilationVariant.aDpCurves), out index)){
                            variant.TryGetAttribute(nameof(GeneralVentilationVariant.QvDpCurveAX), out var QvDpCurveAX);
                            variant.QvDpLwPointsList = variant.UpdateQvDpLwPointsAdj(QvDpLwPoints, QvDpCurveAX);
                        }

                    }

                }
                else
                {
                    variant.QvDpPointsArrayToList();

                    if (isAQvDpLwUpdate)
                        variant.QvDpLwPointsList = variant.UpdateQvDpLwPointsNonAdj(QvDpLwPoints, null);
                    else
                    {
                        // Non-adjustable variants react to DpCurve rather than aDpCurves.
                        if (variantChangesModel.ChangedAttributes.TryGetValue(nameof(GeneralVentilationVariant.DpCurve), out index))
                        {
                            variant.TryGetAttribute(nameof(GeneralVentilationVariant.QvDpCurveAX), out var QvDpCurveAX);
                            variant.QvDpLwPointsList = variant.UpdateQvDpLwPointsNonAdj(QvDpLwPoints, QvDpCurveAX);
                        }
                    }
                    
                }

                // Both branches end here, so the array attribute always reflects the final list.
                variant.QvDpLwPointsListToArray();
            }
        }

        /// <summary>
        /// Returns the models that have at least one entry with HasErrors, or an empty list if
        /// there are none. A model is added once for each attribute list that contains an error, so
        /// it can appear more than once.
        /// </summary>
        public List<BaseElementChangesModel> IsValidationErrors(List<BaseElementChangesModel> importedVariants)
        {
            var hasErrors = new List<BaseElementChangesModel>();

            foreach (var variantChangeModel in importedVariants)
            {
                foreach (var validationList in variantChangeModel.AttributeValidationDictionary.Values)
                {
                    if (validationList.FirstOrDefault(v => v.HasErrors) != null)
                    {
                        hasErrors.Add(variantChangeModel);
                    }
                }
            }
            return hasErrors;
        }
    }
}
