using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A product whose sizes come from a code structure (sizing modes 3 to 5): its shapes
    /// (cylinders in mode 4, rectangles in modes 3 and 5), the distinct rectangles and the
    /// rectangle ranges. They are stored as arrays in the attributes McrShapes,
    /// McrDistinctShapes and RectangleRange and edited as lists; the *ArrayToList methods read the
    /// arrays, the *ListToArray methods write the lists back. The lists are read after a read and
    /// written back before a save.
    /// </summary>
    public class CodeStructProduct : Product
    {
        #region Properties

        /// <summary>
        /// The sizes.
        /// </summary>
        public List<Shape> ShapeList { get; set; } = new List<Shape>();

        /// <summary>
        /// The distinct rectangles.
        /// </summary>
        public List<Shape> DistinctShapeList { get; set; } = new List<Shape>();

        /// <summary>
        /// The rectangle ranges.
        /// </summary>
        public List<RectangleRange> RectangleRangeList { get; set; } = new List<RectangleRange>();

        protected override short[] SizingModes
        {
            get { return new short[] { 3, 4, 5, 2 }; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the dimensions and the size lists: the sizes are cylinders in mode 4 and
        /// rectangles in modes 3 and 5.
        /// </summary>
        public override void ProductUpdateAfterRead(uint classId, QbaseController qbaseController, bool isCreateMissingQmodelParams = true)
        {
            base.ProductUpdateAfterRead(classId, qbaseController, isCreateMissingQmodelParams);
            UpdateDimensionsFromQmodelParams(isCreateMissingQmodelParams);
            ShapeList = IsSizingMode4() ? CylinderArrayToList().ToList<Shape>() : RectanglesArrayToList().ToList<Shape>();
            DistinctShapeList = GetAttributeItems<Shape>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrDistinctShapes }));
            RectangleRangeList = RectangleRangeArrayToList();
        }

        /// <summary>
        /// Writes the dimensions back into the qmodel parameters and, in modes 3 to 5, the size
        /// lists into their attributes.
        /// </summary>
        public override void ProductUpdateBeforeSave(bool andUpdateMainAttributes = true)
        {
            UpdateQmodelParamsFromDimensions();
            if (IsSizingMode3Or4Or5())
            {
                ShapeListToArray();
                DistinctShapeListToArray();
                RectangleRangeListToArray();
            }
            base.ProductUpdateBeforeSave(andUpdateMainAttributes);
        }

        public List<Cylinder> CylinderArrayToList()
        {
            return GetAttributeItems<Cylinder>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrShapes }));
        }

        public List<Rectangles> RectanglesArrayToList()
        {
            return GetAttributeItems<Rectangles>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrShapes }));
        }

        public List<Shape> DistinctRectanglesArrayToList()
        {
            return GetAttributeItems<Rectangles>(CommonUtils.GetName(new { QbaseInternalAttributeID.McrDistinctShapes })).ToList<Shape>();
        }

        public List<RectangleRange> RectangleRangeArrayToList()
        {
            return GetAttributeItems<RectangleRange>(CommonUtils.GetName(new { QbaseInternalAttributeID.RectangleRange }));
        }

        public void ShapeListToArray()
        {
            SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.McrShapes }), ShapeList?.ToArray());
        }

        public void DistinctShapeListToArray()
        {
            SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.McrDistinctShapes }), DistinctShapeList?.ToArray());
        }

        public void RectangleRangeListToArray()
        {
            SetAttributeValue(CommonUtils.GetName(new { QbaseInternalAttributeID.RectangleRange }), RectangleRangeList?.ToArray());
        }

        /// <summary>
        /// The cylinders among the sizes.
        /// </summary>
        public List<Cylinder> GetCylinderList()
        {
            return ShapeList.OfType<Cylinder>().ToList();
        }

        /// <summary>
        /// The rectangles among the sizes.
        /// </summary>
        public List<Rectangles> GetRectangleList()
        {
            return ShapeList.OfType<Rectangles>().ToList();
        }

        #endregion
    }
}
