using GarnoNex.Utils;
using GarnoNex.Views.GeneralViews;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// View model of the dialog that replaces one 3D geometry by another across products: the
    /// geometry the products use now (From) and the one they get instead (To), which can also be
    /// added from a .qmd file or the product browser first. The chosen geometries are shown in
    /// the previews, as the 3D geometry selection shows its choice.
    /// </summary>
    public class Update3DGeometryVM : BaseVM
    {
        #region Fields
        private readonly MainVM mainVM;
        private readonly External3DGeometryControl external3DGeometryControl;
        #endregion Fields

        #region Constructors
        public Update3DGeometryVM(MainVM mainVM)
        {
            this.mainVM = mainVM;
            external3DGeometryControl = new External3DGeometryControl(mainVM);
            QmodelAttachmentsFrom = new ObservableCollection<string>();
            QmodelAttachmentsTo = new ObservableCollection<string>();
            AddFromFile = new CRelayCommand(param => Add3DGeometryFromFileCmdExecute(null));
            AddFromBrowser = new CRelayCommand(param => Add3DGeometryFromBrowserCmdExecute());
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// The 3D geometries that products of the current class use.
        /// </summary>
        public ObservableCollection<string> QmodelAttachmentsFrom
        {
            get => PropertyValue(() => QmodelAttachmentsFrom);
            set => SetPropertyValue(() => QmodelAttachmentsFrom, value);
        }

        /// <summary>
        /// Every 3D geometry attached to the current class.
        /// </summary>
        public ObservableCollection<string> QmodelAttachmentsTo
        {
            get => PropertyValue(() => QmodelAttachmentsTo);
            set => SetPropertyValue(() => QmodelAttachmentsTo, value);
        }

        public string SelectedQmodelIdFrom
        {
            get => PropertyValue(() => SelectedQmodelIdFrom);
            set
            {
                SetPropertyValue(() => SelectedQmodelIdFrom, value);
                ShowQmodel(Selection3DGeometryVMFrom, value);
                CheckIfOkEnabled();
            }
        }

        public string SelectedQmodelIdTo
        {
            get => PropertyValue(() => SelectedQmodelIdTo);
            set
            {
                SetPropertyValue(() => SelectedQmodelIdTo, value);
                ShowQmodel(Selection3DGeometryVMTo, value);
                CheckIfOkEnabled();
            }
        }

        /// <summary>
        /// The preview of the From geometry (in SelectQmodelGridFrom).
        /// </summary>
        public Product3DGeometryVM Selection3DGeometryVMFrom { get; set; }

        /// <summary>
        /// The preview of the To geometry (in SelectQmodelGridTo).
        /// </summary>
        public Product3DGeometryVM Selection3DGeometryVMTo { get; set; }

        /// <summary>
        /// True when both geometries are chosen and differ.
        /// </summary>
        public bool IsOkEnabled
        {
            get => PropertyValue(() => IsOkEnabled);
            set => SetPropertyValue(() => IsOkEnabled, value);
        }

        public CRelayCommand AddFromFile { get; }

        public CRelayCommand AddFromBrowser { get; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Reads the geometries of the current class: all attachments as the To list, and those
        /// that some product's render id names as the From list.
        /// </summary>
        public void ReadQmodelAttachments()
        {
            uint classId = mainVM.CurrentClass.QbaseClass;
            List<string> attachments = new List<string>();
            mainVM.QbController.ReadQmodelAttachments(attachments, classId);
            QmodelAttachmentsTo = new ObservableCollection<string>(attachments.OrderBy(id => id));

            QmodelAttachmentsFrom = new ObservableCollection<string>(mainVM.QbController.ReadLightProducts(classId)
                .Select(GetRenderId)
                .Where(id => !string.IsNullOrEmpty(id))
                .Distinct()
                .OrderBy(id => id));
        }

        /// <summary>
        /// Adds the .qmd files (a file dialog when null) as geometries of the current class and
        /// chooses the last one added as the To geometry.
        /// </summary>
        public void Add3DGeometryFromFileCmdExecute(string[] fileNames)
        {
            SelectAdded(external3DGeometryControl.Add3DGeometryFromFileCmdExecute(fileNames, true));
        }

        private void Add3DGeometryFromBrowserCmdExecute()
        {
            SelectAdded(external3DGeometryControl.Add3DGeometryFromBrowserCmdExecute());
        }

        /// <summary>
        /// An empty id means nothing was added; the lists are read again otherwise.
        /// </summary>
        private void SelectAdded(string qmodelId)
        {
            if (qmodelId != string.Empty)
            {
                string from = SelectedQmodelIdFrom;
                ReadQmodelAttachments();
                SelectedQmodelIdFrom = from;
                SelectedQmodelIdTo = QmodelAttachmentsTo.FirstOrDefault(id => id.Equals(qmodelId));
            }
        }

        /// <summary>
        /// Lists the products that use the From geometry, grouped by class, for the user to
        /// choose from; the chosen ones get the To geometry. With every product chosen, the user
        /// may also have the From geometry removed from the database.
        /// </summary>
        public void OKPressedCmdExecute(Update3DGeometryV update3DGeometryV)
        {
            string fromId = SelectedQmodelIdFrom;
            string toId = SelectedQmodelIdTo;
            Dictionary<uint, List<Product>> productsByClass = mainVM.QbController.ReadLightProducts()
                .Where(product => fromId.Equals(GetRenderId(product)))
                .GroupBy(product => product.ClassID)
                .ToDictionary(group => group.Key, group => group.ToList());

            Update3DSelectionVM update3DSelectionVM = new Update3DSelectionVM(productsByClass, fromId, toId);
            Update3DSelectionV update3DSelectionV = new Update3DSelectionV(update3DSelectionVM) { Owner = update3DGeometryV };
            if (update3DSelectionV.ShowDialog() != true)
            {
                return;
            }

            string renderIdName = nameof(HVAC_PARAMETER.QMODEL_RENDER_ID);
            foreach (SelectableProductSimpleVM selectableProduct in update3DSelectionVM.SelectableClassVms.SelectMany(c => c.Products).Where(p => p.IsSelected))
            {
                selectableProduct.Product.Attributes[renderIdName].SetValue(toId);
                mainVM.QbController.SaveAttribute(selectableProduct.Product, new List<string> { renderIdName });
                mainVM.QbController.UpdateVersionId(selectableProduct.Product);
            }

            if (update3DSelectionVM.RemoveUnsed3DGeometry)
            {
                mainVM.QbController.RemoveUnusedAttachments(new SortedSet<string> { fromId });
            }

            ConfirmRemoveDialogV completeDialog = new ConfirmRemoveDialogV(ConfirmQuestion.GEOMETRY_REPLACE_COMPLETE, false) { Owner = update3DGeometryV };
            completeDialog.ShowDialog();
            update3DGeometryV.DialogResult = true;
            update3DGeometryV.Close();
        }

        /// <summary>
        /// Shows the geometry in the preview on a template product of the current class, as
        /// SelectQmodelVM does; only for the classes whose models are shown.
        /// </summary>
        private void ShowQmodel(Product3DGeometryVM preview, string qmodelId)
        {
            if (preview == null || mainVM.CurrentClass == null || !MCCommonUtils.IsSupportedClass(mainVM.CurrentClass.QbaseClass))
            {
                return;
            }

            Product product = new ProductFactory().GetProductTemplate(mainVM.CurrentClass.QbaseClass);
            if (product.TryGetAttribute(nameof(Properties.Settings.Default.AttributeID_Model_Attachement), out ProductAttribute qmodelAttribute))
            {
                qmodelAttribute.SetValue(qmodelId);
            }
            preview.GeometryViewControl.Display(product, null, mainVM.QbController, true);
        }

        private void CheckIfOkEnabled()
        {
            IsOkEnabled = !string.IsNullOrEmpty(SelectedQmodelIdFrom) && !string.IsNullOrEmpty(SelectedQmodelIdTo)
                && !SelectedQmodelIdFrom.Equals(SelectedQmodelIdTo);
        }

        private static string GetRenderId(Product product)
        {
            return product.TryGetAttribute(nameof(HVAC_PARAMETER.QMODEL_RENDER_ID), out ProductAttribute renderId)
                ? renderId.GetValue<string>()
                : null;
        }
        #endregion Methods
    }
}
