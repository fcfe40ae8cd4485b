/*
 * Holds a plain pipe connection record and a venturi valve variant view model that edits rows of
 * Qv/Dp curve points. The rows are loaded from the variant's "QvDpPoints" attribute when the view
 * model is built and again on reset. Each add, remove or clear writes the rows that are not null
 * back into that attribute, then asks the shared change tracker to recheck the attributes.
 */
using GarnoNex.Interfaces;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Variants;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// Plain data holder with no behaviour of its own; every property is stored and read back
    /// unchanged.
    /// </summary>
    public class PipeConnection
    {
        public short ConnId { get; set; }

        public float Dn { get; set; }

        public float DpRef { get; set; }

        public short FunctionId { get; set; }

        public float QvRef { get; set; }

        public short Reserved1 { get; set; }

        public float Reserved2 { get; set; }

        public short SubItemId { get; set; }

        public string ConnTitle { get; set; }
    }

    public class VenturiValveVariantVM : VariantVM, IHnDeviceDimDataDevice
    {
        #region Properties

        /// <summary>
        /// Typed reference to the same variant passed to the base, kept so the "QvDpPoints"
        /// attribute can be read and written directly.
        /// </summary>
        private VenturiValveVariant variant;

        private ObservableCollection<QvDpPointsVM> dpCurvesPipeComponentVMs;

        public ObservableCollection<QvDpPointsVM> DpCurvesPipeComponentVMs
        {
            get { return dpCurvesPipeComponentVMs; }
            set
            {
                dpCurvesPipeComponentVMs = value;
                NotifyPropertyChanged("DpCurvesPipeComponentVMs");
            }
        }

        /// <summary>
        /// Replaced with a new instance on each InitializeVariantAttributes call, so after a reset
        /// it is built from the restored variant.
        /// </summary>
        public HnDeviceDimDataVM HnDeviceDimDataVM
        {
            get => PropertyValue(() => HnDeviceDimDataVM);
            set => SetPropertyValue(() => HnDeviceDimDataVM, value);
        }

        public bool IsClearEnabled { get; set; }

        public PowerSupplyVM PowerSupplyVM { get; set; }

        public bool IsHnDeviceDimDataValidationErrors { get; set; }

        #endregion Properties

        #region Commands

        public CRelayCommand AddDpCurvesRows { get; private set; }

        public CRelayCommand ClearDpCurveRows { get; private set; }

        #endregion

        #region Methods

        public VenturiValveVariantVM(VenturiValveVariant venturiValveVariant, MainVM mainVM)
            : base(venturiValveVariant, mainVM)
        {
            variant = venturiValveVariant;
            dpCurvesPipeComponentVMs = new ObservableCollection<QvDpPointsVM>();
            PowerSupplyVM = new PowerSupplyVM(this);
            InitializeVariantAttributes();

            ProductAttribute diagramDoc;
            mainVM.CurrentProductVM.Product.TryGetAttribute(eaid.GetMCName(1115), out diagramDoc);

            AddDpCurvesRows = new CRelayCommand(param => AddADpCurvesRow());
            ClearDpCurveRows = new CRelayCommand(param => ClearDpCurveRowsCmdExecute());
        }

        /// <summary>
        /// This is called when AddDpCurvesRows command is executed
        /// </summary>
        public void AddADpCurvesRow()
        {
            // A row built with a null point is filtered out by the IsValueNull check when the
            // attribute is rewritten.
            DpCurvesPipeComponentVMs.Add(new QvDpPointsVM(MainVM.CheckChanges, null));
            CheckDpCurveChanges();
        }

        private void CheckDpCurveChanges()
        {
            // Make an array with all not null values
            object[] qvDpPoints = DpCurvesPipeComponentVMs
                .Where(x => !x.IsValueNull)
                .ToList()
                .ConvertAll(vm => vm.GetQvDPValue())
                .ToArray();
            // Clears the attribute rather than storing an empty array; for example, three rows
            // that are all null give length 0.
            if (qvDpPoints.Length == 0)
            {
                variant.Attributes["QvDpPoints"].Clear();
            }
            else
            {
                variant.Attributes["QvDpPoints"].SetValue(qvDpPoints);
            }
            // Runs after the attribute write so the tracker compares the new value.
            MainVM.CheckChanges.CheckAttributeChanges();
            NotifyPropertyChanged("DpCurvesPipeComponentVMs");
        }

        private void ClearDpCurveRowsCmdExecute()
        {
            // Clearing first and then adding one empty row leaves a single blank row, and
            // CheckDpCurveChanges clears the attribute again.
            variant.Attributes["QvDpPoints"].Clear();
            DpCurvesPipeComponentVMs.Clear();
            AddADpCurvesRow();
            CheckDpCurveChanges();
        }

        public void RemoveDpCurvesRow(QvDpPointsVM qvDpPointsVM)
        {
            // If the row is not in the collection, Remove does nothing, but the attribute is still
            // rewritten.
            dpCurvesPipeComponentVMs.Remove(qvDpPointsVM);
            CheckDpCurveChanges();
        }

        /// <summary>
        /// Fills the curve rows from the variant's stored Qv/Dp points
        /// </summary>
        private void InitializeVariantAttributes()
        {
            dpCurvesPipeComponentVMs.Clear();
            object[] qvDPAsArray = variant.Attributes["QvDpPoints"].GetValue<object[]>();
            // A null or empty stored array still yields one blank row, so the list is never empty
            // after loading.
            if (qvDPAsArray != null && qvDPAsArray.Length > 0)
            {
                // The foreach casts each element to QvDpPoints, so an element of any other type
                // throws InvalidCastException.
                foreach (QvDpPoints item in qvDPAsArray)
                {
                    dpCurvesPipeComponentVMs.Add(new QvDpPointsVM(MainVM.CheckChanges, item));
                }
            }
            else
            {
                dpCurvesPipeComponentVMs.Add(new QvDpPointsVM(MainVM.CheckChanges, null));
            }
            NotifyPropertyChanged("DpCurvesPipeComponentVMs");
            HnDeviceDimDataVM = new HnDeviceDimDataVM(MainVM, Variant, MainVM.CheckChanges);
        }

        #endregion

        /// <summary>
        /// Initializes VM with original values which were in the variant when opened
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            // The tracker restores the original values before the rows are rebuilt from them, and
            // only then is the overall change state cleared, so the reload does not count as a
            // change.
            MainVM.CheckChanges.ReturnToOriginalValues();
            InitializeVariantAttributes();
            MainVM.CheckChanges.ClearOverallChanges();
        }
    }
}
