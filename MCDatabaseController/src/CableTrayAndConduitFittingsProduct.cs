/*
 * Builds shape lists from stored arrays after a read and writes them back before a save, choosing
 * by sizing mode. Before the base save, dimensions go into model parameters. It also picks default
 * application exclusions from the class name and manufacturer, and clones as its own type.
 */
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MCDatabaseController.Models.Products
{
    public class CableTrayAndConduitFittingsProduct : CodeStructProduct
    {
        public override void ProductUpdateAfterRead(uint classId, QbaseController qbaseController, bool isCreateMissingQmodelParams = true)
        {
            UpdateDimensionsFromQmodelParams(isCreateMissingQmodelParams);
            base.ProductUpdateAfterRead(classId, qbaseController, isCreateMissingQmodelParams);
            if (IsSizingMode4())
            {
                ShapeList = new List<OverridedMagiQpd.Shape>(CylinderArrayToList());
            }
            // This check runs after the mode 4 check, so if both matched, the rectangle list would
            // replace the cylinder list.
            if (IsSizingMode5() || IsSizingMode3())
            {
                ShapeList = new List<OverridedMagiQpd.Shape>(RectanglesArrayToList());
            }

            DistinctShapeList = DistinctRectanglesArrayToList();
            RectangleRangeList = RectangleRangeArrayToList();

            // When only a plain shape list exists, every shape is copied into the distinct list,
            // so that list is not left empty beside a non-empty shape list.
            if (ShapeList?.Count > 0 && DistinctShapeList.Count == 0 && RectangleRangeList.Count == 0)
            {
                ShapeList?.ForEach(shape =>
                {
                    DistinctShapeList.Add(shape);
                });
            }
        }
        public override void ProductUpdateBeforeSave(bool updateVersion = true)
        {

            UpdateQmodelParamsFromDimensions();

            if (IsSizingMode3Or4Or5())
            {
                ShapeListToArray();
                DistinctShapeListToArray();
                RectangleRangeListToArray();
            }
            base.ProductUpdateBeforeSave(updateVersion);
        }

        public override void HandleExcludeApplication(string exclude = "")
        {
            var defaultAll = "MC";

            // The substring checks are case-sensitive and exclusive. For example, a generic
            // manufacturer on a cableTray class yields MC,MRV172,CLOUD.
            if (ecid.GetClassName(ClassID).Contains("cableTray"))
            {
                defaultAll += ",MRV172";
            }
            else if (ecid.GetClassName(ClassID).Contains("Conduit"))
            {
                defaultAll += ",MRV173";
            }
            if (CommonUtils.IsGenericOrStandard(QbaseController.Current.Manufacturer))
            {
                defaultAll += ",CLOUD";
            }
            base.HandleExcludeApplication(defaultAll);

        }


        public override Product? Clone<T>(Dictionary<string, ProductAttribute>? selectedAttributes = null, uint? cloneClassID = null, List<Dataset>? selectedDatasets = null)
        {
            // Passes its own type rather than T, so a clone keeps this product type.
            return base.Clone<CableTrayAndConduitFittingsProduct>(selectedAttributes, cloneClassID, selectedDatasets);
        }
    }
}
