/*
 * Presents an electrical product's IP class and Revit category to the view, reading and writing
 * them on the wrapped ElectricalProduct. IP class text is normalized by ConvertIPClass both when
 * it is read and when it is written. Both setters run the shared attribute change check unless
 * CheckChanges has it disabled. SetRevitCategoryTypeAndIPClass only raises change notifications,
 * so bindings re-read both values after the product changes underneath.
 */
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using System.Collections.Generic;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class ElectricalProductVM : ProductVM
    {
        private ElectricalProduct electricalProduct;
        public ElectricalProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {
            // The cast yields null for any other product type, and every property here
            // dereferences this field, so the view model expects an ElectricalProduct.
            electricalProduct = product as ElectricalProduct;
        }

        #region Properties
        public string IPClass
        {
            get
            {
                if (electricalProduct.Attributes.ContainsKey("IPClass"))
                {
                    return ConvertIPClass(electricalProduct.Attributes["IPClass"].GetValue<string>());
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                // When the product has no IPClass attribute, the assignment is dropped and no
                // change check runs, matching the getter's empty-string result.
                if (electricalProduct.Attributes.ContainsKey("IPClass"))
                {
                    electricalProduct.Attributes["IPClass"].SetValue(ConvertIPClass(value));
                    if (!CheckChanges.IsDisableChangeChecking)
                    {
                        CheckChanges.CheckAttributeChanges();
                    }
                }
            }
        }

        public bool IsIPClassEnabled
        {
            get
            {
                return true;
            }
        }

        public bool IsTechnicalDataTabVisible
        {
            get
            {
                if (Product.ClassID == 3488049U)
                {
                    return false;
                }
                return true;
            }
        }

        public KeyValuePair<short, string> RevitCategoryType
        {
            get
            {
                // A stored code that is missing from the lookup gives a default pair, with key 0
                // and a null name.
                if (electricalProduct.RevitCategoryTypes.ContainsKey(electricalProduct.RevitCategoryType))
                {
                    return new KeyValuePair<short, string>(electricalProduct.RevitCategoryType, electricalProduct.RevitCategoryTypes[electricalProduct.RevitCategoryType]);
                }
                return new KeyValuePair<short, string>();
            }

            set
            {
                electricalProduct.RevitCategoryType = value.Key;
                if (!CheckChanges.IsDisableChangeChecking)
                {
                    CheckChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged("RevitCategoryType");
            }
        }

        public Dictionary<short, string> RevitCategoryTypes
        {
            get
            {
                return electricalProduct.RevitCategoryTypes;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Normalizes free-typed IP class text in this order: uppercase, trim, drop dashes, remove
        /// a slash at index 2, then prefix IP when it is missing and at least two characters
        /// remain. Example: " ip-/54 " becomes "IP-/54", then "IP/54", then "IP54"; "54" becomes
        /// "IP54"; a single "5" stays "5"; null gives an empty string.
        /// </summary>
        public static string ConvertIPClass(string value)
        {
            var ipClass = value;
            if (ipClass != null)
            {
                ipClass = ipClass.ToUpper();
                ipClass = ipClass.Trim();
                ipClass = ipClass.Replace("-", string.Empty);
                if (ipClass.Length > 2 && ipClass.Substring(2, 1).Contains("/"))
                {
                    ipClass = ipClass.Remove(2, 1);
                }
                if (!ipClass.StartsWith("IP") && ipClass.Length > 1)
                {
                    ipClass = "IP" + ipClass;
                }

                return ipClass;
            }
            else
            {
                return string.Empty;
            }
        }

        public void SetRevitCategoryTypeAndIPClass()
        {
            this.NotifyPropertyChanged("RevitCategoryType");
            this.NotifyPropertyChanged("IPClass");
        }
        #endregion
    }
}
