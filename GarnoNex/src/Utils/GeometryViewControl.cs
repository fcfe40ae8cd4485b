using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using Qdraw;

namespace GarnoNex.Utils
{
    /// <summary>
    /// The Windows Forms control that shows a product's 3D model (qmodel) inside a 3D geometry
    /// view: it loads the model from the database, gives it the dimensions and material colours of
    /// the product or variant shown and draws it through the Qdraw renderer at the control's size.
    /// </summary>
    public class GeometryViewControl : PictureBox
    {
        #region Fields

        private readonly Product3DGeometryVM product3DGeometryVM;

        private readonly C3dGeometry geometry = new C3dGeometry();

        /// <summary>
        /// Whether a model is loaded and can be drawn.
        /// </summary>
        private bool isModelLoaded;

        /// <summary>
        /// The view mode of the last drawing, used again when the control is resized.
        /// </summary>
        private viewMode currentViewMode = viewMode.mode_Model;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the control inside the view model's Windows Forms host control, which it fills.
        /// </summary>
        public GeometryViewControl(Product3DGeometryVM product3DGeometryVM)
        {
            this.product3DGeometryVM = product3DGeometryVM;
            Dock = DockStyle.Fill;
            SizeMode = PictureBoxSizeMode.Normal;
            product3DGeometryVM.View3DControl.Controls.Add(this);
            Resize += (sender, e) => DrawModel(currentViewMode, false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Whether the view shows a product (true) or a variant.
        /// </summary>
        public bool IsProduct { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the product's model and shows it with the dimensions of the variant, or of the
        /// product when no variant is given.
        /// </summary>
        public void Display(Product product, Variant variant, QbaseController qbController, bool isProduct)
        {
            IsProduct = isProduct;
            isModelLoaded = product != null && LoadModel(geometry, product, qbController);
            product3DGeometryVM.IsQModelAvailable = isModelLoaded;
            if (isModelLoaded)
            {
                SetQmodelParameters(variant != null ? (BaseElement)variant : product);
            }
            DrawModel(GetViewMode(product3DGeometryVM.IsLabelsShown));
        }

        /// <summary>
        /// Gives the model the dimensions of the product or variant.
        /// </summary>
        public void SetQmodelParameters(BaseElement element)
        {
            if (element != null)
            {
                SetQmodelParametersFromDimensions(element.Dimensions);
            }
        }

        /// <summary>
        /// Gives the model the values of the dimensions (its parameters of the same names).
        /// </summary>
        public void SetQmodelParametersFromDimensions(List<Dimension> dimensions)
        {
            foreach (Dimension dimension in dimensions)
            {
                geometry.setQmodelParameterValue(dimension.Name, dimension.Value);
            }
        }

        /// <summary>
        /// Gives the model the colours of the materials.
        /// </summary>
        public void SetColorsToQmodel(IEnumerable<MaterialVM> materialVMs)
        {
            foreach (MaterialVM materialVM in materialVMs)
            {
                geometry.setMaterialColor(materialVM.CQmdMaterialColor);
            }
        }

        /// <summary>
        /// Draws the model in the view mode at the control's size; with isFitToView the model is
        /// seen from its default direction again. Without a model the view is empty.
        /// </summary>
        public void DrawModel(viewMode mode, bool isFitToView = true)
        {
            currentViewMode = mode;
            Image oldImage = Image;
            Image = null;
            oldImage?.Dispose();
            if (!isModelLoaded || Width <= 0 || Height <= 0)
            {
                return;
            }

            if (isFitToView)
            {
                geometry.setDefaultViewDirection();
            }
            System.Drawing.Color background = MCCommonUtils.GetQModelBackgroundColor();
            geometry.setRenderBkgColor(background.R, background.G, background.B);
            MemoryStream picture = new MemoryStream();
            if (geometry.drawPng(ref picture, (short)Width, (short)Height))
            {
                using (picture)
                {
                    Image = new Bitmap(picture);
                }
            }
        }

        /// <summary>
        /// Shows or hides the model's labels, keeping the 3D or wireframe view.
        /// </summary>
        public void LabelHandling(bool isLabelsShown)
        {
            DrawModel(GetViewMode(isLabelsShown), false);
        }

        /// <summary>
        /// The materials of the product's model, as the model defines them; empty when the product
        /// has no model.
        /// </summary>
        public static List<CQmdMaterialColor> ReadQmodelMaterials(Product product, QbaseController qbController)
        {
            C3dGeometry model = new C3dGeometry();
            return LoadModel(model, product, qbController)
                ? model.getMaterialColors().ToList()
                : new List<CQmdMaterialColor>();
        }

        /// <summary>
        /// The view mode for the view model's 3D or wireframe view, with or without labels.
        /// </summary>
        private viewMode GetViewMode(bool isLabelsShown)
        {
            if (product3DGeometryVM.IsWireframeShown)
            {
                return isLabelsShown ? viewMode.shadingWithLabels : viewMode.shading;
            }
            return isLabelsShown ? viewMode.mode_ModelWithLabels : viewMode.mode_Model;
        }

        /// <summary>
        /// Loads the product's model attachment from the database into the renderer; false when
        /// the product names no model or the database does not hold it.
        /// </summary>
        private static bool LoadModel(C3dGeometry model, Product product, QbaseController qbController)
        {
            string modelName = GetModelName(product);
            if (string.IsNullOrEmpty(modelName) || qbController == null)
            {
                return false;
            }
            MemoryStream buffer = new MemoryStream();
            qbController.Get3DGeometry(modelName, ref buffer);
            return model.setQModel(ref buffer);
        }

        /// <summary>
        /// The id of the product's model attachment: the model attachment attribute, or the front
        /// view and then the isometric mesh that the product pictures use.
        /// </summary>
        private static string GetModelName(Product product)
        {
            string[] names =
            {
                nameof(Properties.Settings.Default.AttributeID_Model_Attachement),
                nameof(ProductAttributeId.FrontView),
                nameof(ProductAttributeId.IsometricMesh)
            };
            foreach (string name in names)
            {
                if (product.TryGetAttribute(name, out ProductAttribute attribute) && !string.IsNullOrEmpty(attribute.GetValue<string>()))
                {
                    return attribute.GetValue<string>();
                }
            }
            return null;
        }

        #endregion
    }
}
