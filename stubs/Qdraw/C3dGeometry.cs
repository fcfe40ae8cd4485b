// Stand-in for the outside Qdraw 3D model renderer, which can't be had: it keeps the model and its
// parameter values it is handed and draws a blank picture of the requested size in the background
// colour.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Qdraw
{
    /// <summary>
    /// A 3D model (.qmd) with its parameter values, drawn into pictures.
    /// </summary>
    public class C3dGeometry
    {
        private byte[] model;
        private readonly Dictionary<string, string> parameterValues = new Dictionary<string, string>();
        private Color backgroundColor = Color.White;
        private bool isDefaultViewDirection;
        private readonly List<CQmdMaterialColor> materialColors = new List<CQmdMaterialColor>();

        /// <summary>
        /// Sets the background colour of the pictures drawn.
        /// </summary>
        public void setRenderBkgColor(short red, short green, short blue)
        {
            backgroundColor = Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Views the model from its default direction.
        /// </summary>
        public void setDefaultViewDirection()
        {
            isDefaultViewDirection = true;
        }

        /// <summary>
        /// Loads the model held in the buffer. False when the buffer is empty.
        /// </summary>
        public bool setQModel(ref MemoryStream buffer)
        {
            model = buffer == null ? null : buffer.ToArray();
            parameterValues.Clear();
            return model != null && model.Length > 0;
        }

        /// <summary>
        /// Sets the value of a model parameter (a dimension). False without a model or a name.
        /// </summary>
        public bool setQmodelParameterValue(string name, string value)
        {
            if (model == null || string.IsNullOrEmpty(name))
            {
                return false;
            }

            parameterValues[name] = value;
            return true;
        }

        /// <summary>
        /// The material colours of the model: those set on it, as the stand-in reads no materials
        /// from the model itself.
        /// </summary>
        public CQmdMaterialColor[] getMaterialColors()
        {
            return materialColors.ToArray();
        }

        /// <summary>
        /// Sets a material's colour, replacing the colour of the material with the same id.
        /// </summary>
        public void setMaterialColor(CQmdMaterialColor color)
        {
            materialColors.RemoveAll(existing => existing.id == color.id);
            materialColors.Add(color);
        }

        /// <summary>
        /// Draws the model into the stream as a PNG picture of the given size. False without a model.
        /// </summary>
        public bool drawPng(ref MemoryStream png, short width, short height)
        {
            if (model == null || model.Length == 0 || width <= 0 || height <= 0)
            {
                return false;
            }

            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(backgroundColor);
                png = png ?? new MemoryStream();
                bitmap.Save(png, ImageFormat.Png);
                png.Position = 0;
            }

            return true;
        }
    }
}
