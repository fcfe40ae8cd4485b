// Stand-in for the outside Qdraw 3D model renderer, which can't be had: it keeps the model it is
// handed and draws a blank picture of the requested size in the background colour. Its model format
// is its own: a text whose lines
// "material <id> <name> <red> <green> <blue> <shininess> <transparency>" give the model's materials;
// other lines (and a model that is no such text) carry none.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Qdraw
{
    /// <summary>
    /// A 3D model (.qmd) with its parameter values, drawn into pictures.
    /// </summary>
    public class C3dGeometry
    {
        private byte[] model;
        private Color backgroundColor = Color.White;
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
            // The blank picture has no view direction.
        }

        /// <summary>
        /// Loads the model held in the buffer. False when the buffer is empty.
        /// </summary>
        public bool setQModel(ref MemoryStream buffer)
        {
            model = buffer == null ? null : buffer.ToArray();
            materialColors.Clear();
            if (model != null)
            {
                materialColors.AddRange(ReadMaterials(model));
            }
            return model != null && model.Length > 0;
        }

        /// <summary>
        /// Sets the value of a model parameter (a dimension); the blank picture doesn't show it.
        /// False without a model or a name.
        /// </summary>
        public bool setQmodelParameterValue(string name, string value)
        {
            return model != null && !string.IsNullOrEmpty(name);
        }

        /// <summary>
        /// The material colours of the model: those the model defines, with the colours set since.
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
            int index = materialColors.FindIndex(existing => existing.id == color.id);
            if (index >= 0)
            {
                materialColors[index] = color;
            }
            else
            {
                materialColors.Add(color);
            }
        }

        /// <summary>
        /// The materials of the model's "material" lines, in their order.
        /// </summary>
        private static List<CQmdMaterialColor> ReadMaterials(byte[] model)
        {
            var materials = new List<CQmdMaterialColor>();
            foreach (string line in Encoding.UTF8.GetString(model).Split('\n'))
            {
                string[] parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 8 || parts[0] != "material")
                {
                    continue;
                }

                int last = parts.Length - 1;
                if (short.TryParse(parts[1], out short id)
                    && short.TryParse(parts[last - 4], out short red)
                    && short.TryParse(parts[last - 3], out short green)
                    && short.TryParse(parts[last - 2], out short blue)
                    && short.TryParse(parts[last - 1], out short shininess)
                    && short.TryParse(parts[last], out short transparency))
                {
                    materials.Add(new CQmdMaterialColor
                    {
                        id = id,
                        name = string.Join(" ", parts, 2, last - 6),
                        red = red,
                        green = green,
                        blue = blue,
                        shininess = shininess,
                        transparency = transparency
                    });
                }
            }
            return materials;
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
