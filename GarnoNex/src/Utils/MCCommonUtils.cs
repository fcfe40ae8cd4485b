using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GarnoNex.Interfaces;
using GarnoNex.Models;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Utils;

namespace GarnoNex.Utils
{
    /// <summary>
    /// The program's shared helpers: attribute names, class lists and names, text joining, stream
    /// comparison and data grid keyboard handling.
    /// </summary>
    public static class MCCommonUtils
    {
        #region Class codes

        // A class id is the class's three-letter code read as little-endian bytes: the
        // accessories class 5522241 is "ACT". The package and accessory family classes below are
        // not among the classes the program edits (MainVM.Disciplines); the 3D thumbnails of their
        // products take the model directory from a variant.

        /// <summary>
        /// Class id of package modules ("PKM").
        /// </summary>
        public const uint PackageModule = 5065552;

        /// <summary>
        /// Class id of package families ("PKF").
        /// </summary>
        public const uint PackageFamily = 4606800;

        /// <summary>
        /// Class id of accessory types ("ACT", the accessories class).
        /// </summary>
        public const uint AccessoryType = 5522241;

        /// <summary>
        /// Class id of accessory groups ("ACG").
        /// </summary>
        public const uint AccessoryGroup = 4670273;

        /// <summary>
        /// Class id of accessory families ("ACF").
        /// </summary>
        public const uint AccessoryFamily = 4604737;

        /// <summary>
        /// Sizing modes of a product, as stored in its sizing mode attribute.
        /// </summary>
        public enum CalcMode : short
        {
            MODE0 = 0,
            MODE1 = 1,
            MODE2Q = 2,
            MODE3 = 3,
            MODE4 = 4,
            MODE5 = 5
        }

        /// <summary>
        /// The program's classes (id and shown name) in the order of the product tree, read once
        /// from MainVM.Disciplines.
        /// </summary>
        private static List<ProductClass> programClasses;

        #endregion

        #region Names

        /// <summary>
        /// The name of an enum value, of the single property of an anonymous object
        /// (GetName(new { Holder.NAME }) gives "NAME"), or, for an attribute id given as a short,
        /// the name of the attribute with that id.
        /// </summary>
        public static string GetName<T>(T item)
        {
            return item is short attributeId ? eaid.GetMCName(attributeId) : CommonUtils.GetName(item);
        }

        /// <summary>
        /// The name of the member the expression reads: GetName(() => Holder.NAME) gives "NAME".
        /// </summary>
        public static string GetName<T>(Expression<Func<T>> expression)
        {
            System.Linq.Expressions.Expression body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }

        #endregion

        #region Classes

        /// <summary>
        /// The classes of the product tree, read once.
        /// </summary>
        private static List<ProductClass> ProgramClasses
        {
            get
            {
                if (programClasses == null)
                {
                    programClasses = MainVM.Instance.Disciplines
                        .SelectMany(discipline => discipline.Categories)
                        .SelectMany(category => category.Classes)
                        .ToList();
                }
                return programClasses;
            }
        }

        /// <summary>
        /// The ids of the classes the program edits, each once, in the order of the product tree.
        /// </summary>
        public static List<uint> DistinctClassList()
        {
            return ProgramClasses.Select(productClass => productClass.QbaseClass).Distinct().ToList();
        }

        /// <summary>
        /// Whether the program has views for the class (it is in the product tree).
        /// </summary>
        public static bool IsSupportedClass(uint qbaseClass)
        {
            return ProgramClasses.Any(productClass => productClass.QbaseClass == qbaseClass);
        }

        /// <summary>
        /// The shown name of each class of the product tree, keyed by the data library's class
        /// name (ecid.GetClassName); classes sharing a library name keep the first shown name.
        /// </summary>
        public static Dictionary<string, string> ClassTypeDictionary()
        {
            Dictionary<string, string> classTypes = new Dictionary<string, string>();
            foreach (ProductClass productClass in ProgramClasses)
            {
                string className = ecid.GetClassName(productClass.QbaseClass);
                if (!classTypes.ContainsKey(className))
                {
                    classTypes.Add(className, productClass.ShortText);
                }
            }
            return classTypes;
        }

        /// <summary>
        /// The shown name of the class: the database header, the product groups and the 3D models
        /// by their own names, a product class by its name in the product tree, or the data
        /// library's class name for a class the program does not edit.
        /// </summary>
        public static string GetQbaseClassName(uint qbaseClass)
        {
            switch (qbaseClass)
            {
                case EstabConst.HeaderQCls:
                    return App.LocalStr("Class_QpdHeader");
                case Ecid.ecidLSymbol:
                    return App.LocalStr("Class_ProductGroups");
                case Ecid.ecid3DModel:
                    return App.LocalStr("Class_3DModels");
            }
            ProductClass productClass = ProgramClasses.FirstOrDefault(c => c.QbaseClass == qbaseClass);
            return productClass != null ? productClass.ShortText : ecid.GetClassName(qbaseClass);
        }

        /// <summary>
        /// The readable description of each attribute that has one in the string dictionary
        /// (key "Attribute_" + attribute name), keyed by the attribute name.
        /// </summary>
        public static Dictionary<string, string> AttributeToDescriptionDictionary()
        {
            const string prefix = "Attribute_";
            Dictionary<string, string> descriptions = new Dictionary<string, string>();
            if (System.Windows.Application.Current != null)
            {
                AddDescriptions(System.Windows.Application.Current.Resources, prefix, descriptions);
            }
            return descriptions;
        }

        /// <summary>
        /// Adds the strings of the dictionary and its merged dictionaries whose key starts with the
        /// prefix.
        /// </summary>
        private static void AddDescriptions(ResourceDictionary dictionary, string prefix, Dictionary<string, string> descriptions)
        {
            foreach (DictionaryEntry entry in dictionary)
            {
                if (entry.Key is string key && key.StartsWith(prefix) && entry.Value is string text)
                {
                    descriptions[key.Substring(prefix.Length)] = text;
                }
            }
            foreach (ResourceDictionary merged in dictionary.MergedDictionaries)
            {
                AddDescriptions(merged, prefix, descriptions);
            }
        }

        /// <summary>
        /// The template database locations that can be chosen, keyed by the name stored in the
        /// registry, with the folder of their templates.
        /// </summary>
        public static Dictionary<string, string> DatabaseLocations()
        {
            return new Dictionary<string, string>
            {
                { "Europe", Path.Combine(App.PluginDataFolder, "Europe") }
            };
        }

        #endregion

        #region Text

        /// <summary>
        /// Appends the text to the target on a new line; an empty text leaves the target as it is
        /// and an empty target simply takes the text.
        /// </summary>
        public static void JoinStringsWithCR(ref string target, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            target = string.IsNullOrEmpty(target) ? text : target + Environment.NewLine + text;
        }

        /// <summary>
        /// Whether the text is null, empty or only white space.
        /// </summary>
        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        /// <summary>
        /// The text, or, if the list already holds it, the text with the first number "(n)" that
        /// makes it unique: "A" becomes "A(1)", then "A(2)".
        /// </summary>
        public static string IncrementNumberUntilUnique(List<string> existing, string text)
        {
            string unique = text;
            int number = 1;
            while (existing.Contains(unique))
            {
                unique = text + "(" + number + ")";
                number++;
            }
            return unique;
        }

        /// <summary>
        /// The number typed in a cell or field (a comma or a dot as decimal separator); null for a
        /// text that is no number.
        /// </summary>
        public static float? ParseNumber(string text)
        {
            float number;
            return float.TryParse((text ?? string.Empty).Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number : (float?)null;
        }

        /// <summary>
        /// A stored number as shown: up to eight decimals, a dot as decimal separator; empty for
        /// none or for -999, the mark of a value not entered.
        /// </summary>
        public static string FormatNumber(float? value)
        {
            return value.HasValue && value.Value != -999 ? value.Value.ToString("0.########", CultureInfo.InvariantCulture) : string.Empty;
        }

        #endregion

        #region Streams and colours

        /// <summary>
        /// Whether the two streams hold the same bytes; two missing streams are equal.
        /// </summary>
        public static bool AreMemoryStreamsEqual(MemoryStream first, MemoryStream second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            return first.ToArray().SequenceEqual(second.ToArray());
        }

        /// <summary>
        /// The background colour of the 3D model pictures: the window colour of the system.
        /// </summary>
        public static System.Drawing.Color GetQModelBackgroundColor()
        {
            return System.Drawing.SystemColors.Window;
        }

        #endregion

        #region Views

        /// <summary>
        /// The nearest ancestor of the element of the given type in the visual tree, or null.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            return Views.PipeSeriesAndFittings.VisualTreeHelpers.FindParent<T>(child);
        }

        /// <summary>
        /// Delete in a data grid that is not editing a cell would remove the row from the grid only,
        /// past the view model; the key is marked handled so rows go through the remove buttons.
        /// </summary>
        public static void HandleDeleteKeyInDatagrid(KeyEventArgs e)
        {
            DataGrid dataGrid = e.Source as DataGrid ?? FindParent<DataGrid>(e.OriginalSource as DependencyObject);
            if (dataGrid != null && !((System.ComponentModel.IEditableCollectionView)dataGrid.Items).IsEditingItem)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Pastes the clipboard's rows (tab-separated cells) into the data grid's rows of type T from
        /// the current row on. Each row takes the cells from the current column on; the grid's
        /// first leadingColumns columns hold no pasteable value, so the current column's index less
        /// them is the row's first value slot.
        /// </summary>
        public static void PasteToDataGrid<T>(object sender, int leadingColumns) where T : IDataGridPasteable
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null || !Clipboard.ContainsText())
            {
                return;
            }

            List<string> rows = Clipboard.GetText()
                .Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                .Where(row => row.Length > 0)
                .ToList();
            int rowIndex = dataGrid.CurrentItem != null ? dataGrid.Items.IndexOf(dataGrid.CurrentItem) : 0;
            int startIndex = dataGrid.CurrentColumn != null ? Math.Max(0, dataGrid.CurrentColumn.DisplayIndex - leadingColumns) : 0;

            foreach (string row in rows)
            {
                if (rowIndex < 0 || rowIndex >= dataGrid.Items.Count)
                {
                    break;
                }
                if (dataGrid.Items[rowIndex] is T item)
                {
                    List<string> cells = row.Split('\t').ToList();
                    item.OnPaste(cells, startIndex, cells.Count);
                }
                rowIndex++;
            }
        }

        #endregion
    }
}
