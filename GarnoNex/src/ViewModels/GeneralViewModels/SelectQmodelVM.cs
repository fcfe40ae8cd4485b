using GarnoNex.Utils;
using MCDatabaseController.Models;
using MCDatabaseController.QbaseHandlers;
using MCDatabaseController.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    /// <summary>
    /// Represents a ViewModel of SelectQmodel window and user control
    /// </summary>
    public class SelectQmodelVM : BaseVM
    {
        #region variables

        /// <summary>
        /// Main viewmodel reference
        /// </summary>
        private MainVM mainVM;

        /// <summary>
        /// External3DGeometryControl object.
        /// </summary>
        private External3DGeometryControl external3DGeometryControl;
        #endregion variables

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectQmodelVM"/> class.
        /// </summary>
        /// <param name="mainVM">Main viewmodel reference</param>
        public SelectQmodelVM(MainVM mainVM)
        {
            this.mainVM = mainVM;
            external3DGeometryControl = new External3DGeometryControl(mainVM);
            // The file command always passes null, so no file names are given. Code that calls the
            // method directly may pass names.
            this.Add3DGeometryFromFile = new CRelayCommand((param) => this.Add3DGeometryFromFileCmdExecute(null));
            this.Add3DGeometryFromBrowser = new CRelayCommand((param) => this.Add3DGeometryFromBrowserCmdExecute());
            this.Extract3DGeometry = new CRelayCommand((param) => this.Extract3DGeometryCmdExecute());
            this.QmodelAttachments = new ObservableCollection<string>();
        }
        #endregion constructor

        #region properties

        /// <summary>
        /// Gets a value indicating whether this instance is admin user.
        /// </summary>
        public bool IsAdminUser
        {
            get => this.mainVM.IsAdminUser;
        }

        /// <summary>
        /// Gets or sets existing qmodel attachments
        /// </summary>
        public ObservableCollection<string> QmodelAttachments
        {
            get { return this.PropertyValue(() => this.QmodelAttachments); }
            set { this.SetPropertyValue(() => this.QmodelAttachments, value); }
        }

        /// <summary>
        /// Gets or sets the Product3DGeometryVM for the main window.
        /// </summary>
        public Product3DGeometryVM Selection3DGeometryVM { get; set; }

        /// <summary>
        /// Gets or sets a temporary Product for tempoary use
        /// </summary>
        public Product TemporaryProduct
        {
            get { return this.PropertyValue(() => this.TemporaryProduct); }
            set
            {
                this.SetPropertyValue(() => this.TemporaryProduct, value);

                // The preview is shown only for supported classes. Selection3DGeometryVM must be
                // set before TemporaryProduct is assigned here.
                if (mainVM.CurrentClass != null && MCCommonUtils.IsSupportedClass(this.mainVM.CurrentClass.QbaseClass))
                {
                    this.Selection3DGeometryVM.GeometryViewControl.Display(this.TemporaryProduct, null, mainVM.QbController, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets a temporary product qmodel id for tempoary use
        /// </summary>
        public string TemporaryProductQmodelId
        {
            get { return this.PropertyValue(() => this.TemporaryProductQmodelId); }
            set
            {
                this.SetPropertyValue(() => this.TemporaryProductQmodelId, value);
                // Every assignment, including null, rebuilds the temporary product and refreshes
                // the preview.
                this.OnTemporaryProductQmodelIdChange();
            }
        }

        /// <summary>
        /// Gets or sets a command for adding 3dgeometry via file
        /// </summary>
        public CRelayCommand Add3DGeometryFromFile { get; set; }

        /// <summary>
        /// Gets or sets a command for adding 3dgeometry via browser
        /// </summary>
        public CRelayCommand Add3DGeometryFromBrowser { get; set; }

        /// <summary>
        /// Gets or sets a command for extracting 3dgeometry
        /// </summary>
        public CRelayCommand Extract3DGeometry { get; set; }
        #endregion properties

        #region methods

        /// <summary>
        /// Method executed when the value of temporary product qmodel id key has changed
        /// </summary>
        public void OnTemporaryProductQmodelIdChange()
        {
            // set the temporary product with the selected qmodel attachment
            ProductFactory productFactory = new ProductFactory();
            // A fresh template is used each time, so no values from the previous selection carry
            // over. CurrentClass must not be null.
            Product tempProduct = productFactory.GetProductTemplate(mainVM.CurrentClass.QbaseClass);

            ProductAttribute productAttribute;
            // The result of TryGetAttribute is not checked. The template must contain the model
            // attachment attribute.
            tempProduct.TryGetAttribute(nameof(Properties.Settings.Default.AttributeID_Model_Attachement), out productAttribute);
            productAttribute.SetValue(this.TemporaryProductQmodelId);
            this.TemporaryProduct = tempProduct;
        }

        /// <summary>
        /// Method for reading qmodel attachments.
        /// </summary>
        public void ReadQmodelAttachments()
        {
            List<string> qmodelAttachments = new List<string>();
            this.mainVM.QbController.ReadQmodelAttachments(qmodelAttachments, this.mainVM.CurrentClass.QbaseClass, this.mainVM.SelectedUserDeviceType);
            // The collection is cleared and refilled instead of replaced, so bindings keep the
            // same instance.
            this.QmodelAttachments.Clear();
            foreach (var attach in qmodelAttachments)
            {
                this.QmodelAttachments.Add(attach);
            }
        }

        /// <summary>
        /// Add 3dgeometry from QE file executed command
        /// </summary>
        /// <param name="fileNames">string of array file name</param>
        /// <returns>0 if success, 1 otherwise</returns>
        public int Add3DGeometryFromFileCmdExecute(string[] fileNames = null)
        {
            ResultCode resultCode = ResultCode.OK;
            var qmodelId = external3DGeometryControl.Add3DGeometryFromFileCmdExecute(fileNames, true);
            // An empty id means nothing was added. The method then returns ERR as an int.
            if (qmodelId != String.Empty)
            {
                this.ReadQmodelAttachments();

                // reflect the attachment to combobox of selected qmodel attachment
                if (this.QmodelAttachments != null)
                {
                    // If the new id is not in the list that was read again, FirstOrDefault yields
                    // null and the selection is cleared.
                    var foundQmodelAttachment = QmodelAttachments.Where(attachement => attachement.Equals(qmodelId));

                    // select the transfered qmodel
                    this.TemporaryProductQmodelId = foundQmodelAttachment.FirstOrDefault();
                }
            }
            else
            {
                resultCode = ResultCode.ERR;
            }

            return (int)resultCode;
        }

        /// <summary>
        /// Add 3dgeometry from web browser executed command
        /// </summary>
        private void Add3DGeometryFromBrowserCmdExecute()
        {
            // Same flow as the file command, but it has no return code.
            var qmodelId = external3DGeometryControl.Add3DGeometryFromBrowserCmdExecute();
            if (qmodelId != String.Empty)
            {
                this.ReadQmodelAttachments();

                // reflect the attachment to combobox of selected qmodel attachment
                if (this.QmodelAttachments != null)
                {
                    var foundQmodelAttachment = QmodelAttachments.Where(attachement => attachement.Equals(qmodelId));

                    // select the transfered qmodel
                    this.TemporaryProductQmodelId = foundQmodelAttachment.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Extract 3dgeometry executed command
        /// </summary>
        private void Extract3DGeometryCmdExecute()
        {
            // Extracts the geometry of the currently selected attachment id, which may be null.
            external3DGeometryControl.Extract3DGeometryCmdExecute(this.TemporaryProductQmodelId);
        }
        #endregion methods
    }
}
