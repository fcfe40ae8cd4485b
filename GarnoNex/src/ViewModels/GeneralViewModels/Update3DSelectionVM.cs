/*
 * Holds the selection state for replacing 3D geometry from one model with another across a set of
 * products grouped by class. The constructor turns each dictionary entry into a class entry whose
 * products are sorted by name and all selected, then counts the selection. AllSelected pushes a
 * value down to every class, while CountSelected walks back up, rebuilding the total text and the
 * all-selected state; the allSelectionRunning flag keeps the two from overwriting each other.
 * RemoveUnsed3DGeometry is switched off whenever not every product is selected. The copy command
 * writes a plain-text summary of the selected products to the clipboard.
 */
using GarnoNex.Utils;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class Update3DSelectionVM : BaseVM
    {
        public Update3DSelectionVM(Dictionary<uint, List<MCDatabaseController.Models.Product>> products, string fromQmodelName, string toQmodelName)
        {
            SelectableClassVms = new List<SelectableClassVM>();
            var classDict = MCCommonUtils.ClassTypeDictionary();
            foreach (var classContainer in products)
            {
                var selectableClassVM = new SelectableClassVM();
                var className = ecid.GetClassName(classContainer.Key);
                // If className is not a key of classDict, TryGetValue leaves displayedClass at its
                // type's default, and that becomes the class Name.
                classDict.TryGetValue(className, out var displayedClass);


                selectableClassVM.Name = displayedClass;
                var prodList = new List<MCDatabaseController.Models.Product>();
                prodList.AddRange(classContainer.Value);
                // Products are listed in ascending Name order, e.g. names B, A, C are shown as A,
                // B, C.
                prodList = prodList.OrderBy(x => x.Name).ToList();
                var selectableProductVm = new ObservableCollection<SelectableProductSimpleVM>();
                // Every product starts selected, matching the allSelected field's initial true;
                // the view model passes itself to each product entry.
                prodList.ForEach(product => selectableProductVm.Add(new SelectableProductSimpleVM(
                    true, product.Name, product, this)));
                selectableClassVM.Products = selectableProductVm;

                SelectableClassVms.Add(selectableClassVM);
            }

            FromModelName = fromQmodelName;
            ToModelName = toQmodelName;
            // Counting here gives NumberOfSelectedProducts its text and makes AllSelected match
            // the products as soon as the object is built.
            CountSelected();

            CopyToClipboard = new CRelayCommand(param => CopyToClipboardCmdExecute());
        }

        #region properties

        public List<SelectableClassVM> SelectableClassVms { get; set; }

        /// <summary>
        /// True only while the AllSelected setter pushes its value down to the classes;
        /// CountSelected checks it so that it does not overwrite allSelected or turn off
        /// RemoveUnsed3DGeometry in the middle of that update.
        /// </summary>
        private bool allSelectionRunning;
        public string FromModelName
        {
            get => this.PropertyValue(() => FromModelName);
            set => this.SetPropertyValue(() => FromModelName, value);
        }

        public string ToModelName
        {
            get => this.PropertyValue(() => ToModelName);
            set => this.SetPropertyValue(() => ToModelName, value);
        }

        public string NumberOfSelectedProducts
        {
            get => this.PropertyValue(() => NumberOfSelectedProducts);
            set => this.SetPropertyValue(() => NumberOfSelectedProducts, value);
        }

        public bool RemoveUnsed3DGeometry
        {
            get => this.PropertyValue(() => RemoveUnsed3DGeometry);
            set => this.SetPropertyValue(() => RemoveUnsed3DGeometry, value);
        }

        private bool allSelected = true;
        public bool AllSelected
        {
            get => allSelected;
            set
            {
                allSelectionRunning = true;
                allSelected = value;
                foreach (var selectableClassVm in SelectableClassVms)
                {
                    selectableClassVm.AllSelected = allSelected;
                }

                allSelectionRunning = false;
                // Removing unused geometry is only kept on while everything is selected, so
                // clearing the selection also clears that option.
                if (!AllSelected)
                {
                    RemoveUnsed3DGeometry = false;
                }
                NotifyPropertyChanged("AllSelected");
            }
        }

        public string Replace3DGeometry => App.LocalStr("Geometry_Replace3DGeometry");
        public CRelayCommand CopyToClipboard { get; set; }

        #endregion

        #region methods

        public void CountSelected()
        {
            var counter = 0;
            bool all = true;
            // counter adds up each class's own count, while all turns false as soon as any product
            // in any class is unselected; with no classes or no products, all stays true and
            // counter stays 0.
            foreach (var selectableClassVm in SelectableClassVms)
            {
                counter += selectableClassVm.CountSelected();
                foreach (var selectableProduct in selectableClassVm.Products)
                {
                    if (!selectableProduct.IsSelected)
                    {
                        all = false;
                    }
                }
            }

            // Skipped during the AllSelected setter, which sets allSelected and raises its change
            // notification itself.
            if (!allSelectionRunning)
            {
                allSelected = all;
                NotifyPropertyChanged("AllSelected");
                if (!all)
                {
                    RemoveUnsed3DGeometry = false;
                }
            }

            // E.g. 5 selected products give "5 " followed by the localized ProductsSelected text.
            NumberOfSelectedProducts = counter.ToString() + " " + App.LocalStr("ProductsSelected");
        }

        private void CopyToClipboardCmdExecute()
        {
            var content = string.Empty;
            // The text uses CRLF line ends: a heading, the From and To model names each followed
            // by a blank line, then the selected products under their class names.
            content += App.LocalStr("Geometry_Replace3DGeometry") + "\r\n";
            content += App.LocalStr("From") + "\r\n";
            content += FromModelName + "\r\n\r\n";
            content += App.LocalStr("To") + "\r\n";
            content += ToModelName + "\r\n\r\n";
            content += App.LocalStr("InProducts") + "\r\n";

            foreach (var classVM in SelectableClassVms)
            {
                // A class heading is written only if at least one of its products is selected, so
                // classes with nothing selected leave no line.
                var anyFound = classVM.Products.FirstOrDefault(p => p.IsSelected);
                if (anyFound != null)
                {
                    content += classVM.Name + "\r\n";
                }

                foreach (var product in classVM.Products)
                {
                    if (product.IsSelected)
                    {
                        // Each selected product is indented by eight spaces under its class
                        // heading.
                        content += "        " + product.Name + "\r\n";
                    }
                }
            }

            // Clipboard.SetDataObject throws ExternalException when the clipboard cannot be
            // accessed; the error and any inner message are then shown in a message box instead of
            // propagating.
            try
            {
                Clipboard.SetDataObject(content);
            }
            catch (ExternalException x)
            {
                var innerText = string.Empty;
                if (x.InnerException?.Message != null)
                {
                    innerText = x.InnerException.Message;
                }

                MessageBox.Show("Error in Clipboard.SetText() method" + x.Message + "\r\n" + innerText,
                    "BelviLix Create", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
    }
}
