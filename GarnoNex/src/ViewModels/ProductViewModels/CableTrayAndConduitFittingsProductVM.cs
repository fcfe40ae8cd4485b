/*
 * Cable tray and conduit fitting view model that fixes which tabs and grids show and stores the
 * RFA file name in a product attribute. The type selection view model is created only after
 * loading and only for products of class 5461059. Its callback, TypeChanged, writes the chosen
 * code back to "qpdSubTypeCode".
 */
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using GarnoNex.Utils;
using System.Collections.Generic;
using System.Windows;
using GarnoNex.ViewModels.GeneralViewModels;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class CableTrayAndConduitFittingsProductVM : ProductVM
    {
        /// <summary>
        /// Stays null for products of any other class, because it is only set in
        /// AfterProductSelectedAndLoaded.
        /// </summary>
        private CableTrayTypeSelectionVM _typeSelectionVM;

        public CableTrayTypeSelectionVM TypeSelectionVM
        {
            get => _typeSelectionVM;
            private set => SetAndRaise(ref _typeSelectionVM, value);
        }

        public CableTrayAndConduitFittingsProductVM(Product product, MainVM mainVM) : base(product, mainVM)
        {
            RevitVersions = new List<string>
            {
                "2014",
                "2015",
                "2016",
                "2017",
                "2018"
            };

            // The first entry, "2014", is the starting selection.
            SelectedRevitVersion = RevitVersions[0];
            OpenSelectRfaFolder = new CRelayCommand(param => OpenSelectRfaFolderExecute());

        }

        /// <summary>
        /// Callback handed to CableTrayTypeSelectionVM that stores the selected sub-type code on
        /// the product.
        /// </summary>
        private void TypeChanged(short type)
        {
            TrySetAttributeVMValue("qpdSubTypeCode", type);
        }
        public string RfaFileName
        {
            get
            {
                // Products without this attribute show an empty name; the setter adds the attribute.
                if (Product.Attributes.ContainsKey("qpdRfaFileName"))
                {
                    return Product.Attributes["qpdRfaFileName"].GetValue<string>();
                }
                else
                    return string.Empty;
            }
            set
            {
                // AddAttribute runs before SetValue so the value can be stored even when the
                // attribute is missing; change tracking and notification follow.
                Product.AddAttribute((short)QbaseInternalAttributeID.qpdRfaFileName, typeof(string), "qpdRfaFileName", null).SetValue(value);
                CheckChanges.CheckAttributeChanges();
                NotifyPropertyChanged(nameof(RfaFileName));
            }
        }
        public bool UseSizes => true;
        public bool UseDimensionsAndParams => false;

        public bool IsGeometryDimensionsGridVisible => false;
        /// <summary>
        /// The tab flags below depend on this class ID check.
        /// </summary>
        public bool IsCableTraySegment => Product.ClassID == 5461059;

        public bool IsTabVisible => IsCableTraySegment;
        public bool Is3DTabVisible => IsCableTraySegment;
        public bool IsTechnicalDataTabVisible => false;
        public List<string> RevitVersions { get; set; }
        public string SelectedRevitVersion { get; set; }
        public CRelayCommand OpenSelectRfaFolder { get; set; }
        

        public override void AfterProductSelectedAndLoaded()
        {
            if (Product?.ClassID == 5461059)
            {
                // A missing sub-type code is passed on as null.
                var type = GetNullableAttributeVMValue<short>("qpdSubTypeCode");
                TypeSelectionVM = new CableTrayTypeSelectionVM(type, TypeChanged);
            }
        }

        private void OpenSelectRfaFolderExecute()
        {
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.ShowDialog();

        }
    }
}
