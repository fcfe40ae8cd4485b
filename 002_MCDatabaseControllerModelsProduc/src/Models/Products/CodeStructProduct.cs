using System.Collections.Generic;
using System.Linq;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Utils;

namespace MCDatabaseController.Models.Products
{
    /// <summary>
    /// A product whose sizes come from a code structure (sizing modes 3 to 5): its shapes
    /// (cylinders in mode 4, rectangles in modes 3 and 5), the distinct rectangles and the
    /// rectangle ranges. They are stored as object arrays in the attributes Shape, DistinctShape
    /// and RectangleRange and edited as lists; the *ArrayToList methods read the arrays, the
    /// *ListToArray methods write the lists back.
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

        public List<Cylinder> CylinderArrayToList()
        {
            return ArrayOf(CommonUtils.GetName(new { QbaseInternalAttributeID.Shape })).OfType<Cylinder>().ToList();
        }

        public List<Rectangles> RectanglesArrayToList()
        {
            return ArrayOf(CommonUtils.GetName(new { QbaseInternalAttributeID.Shape })).OfType<Rectangles>().ToList();
        }

        public List<Shape> DistinctRectanglesArrayToList()
        {
            return ArrayOf(CommonUtils.GetName(new { QbaseInternalAttributeID.DistinctShape })).OfType<Rectangles>().ToList<Shape>();
        }

        public List<RectangleRange> RectangleRangeArrayToList()
        {
            return ArrayOf(CommonUtils.GetName(new { QbaseInternalAttributeID.RectangleRange })).OfType<RectangleRange>().ToList();
        }

        public void ShapeListToArray()
        {
            SetArray(CommonUtils.GetName(new { QbaseInternalAttributeID.Shape }), ShapeList);
        }

        public void DistinctShapeListToArray()
        {
            SetArray(CommonUtils.GetName(new { QbaseInternalAttributeID.DistinctShape }), DistinctShapeList);
        }

        public void RectangleRangeListToArray()
        {
            SetArray(CommonUtils.GetName(new { QbaseInternalAttributeID.RectangleRange }), RectangleRangeList);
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

        private object[] ArrayOf(string name)
        {
            TryGetAttribute(name, out ProductAttribute attribute);
            return attribute?.GetValue<object[]>() ?? new object[0];
        }

        private void SetArray<T>(string name, List<T> list)
        {
            if (TryGetAttribute(name, out ProductAttribute attribute))
            {
                attribute.SetValue(list?.Cast<object>().ToArray());
            }
        }

        #endregion
    }
}
