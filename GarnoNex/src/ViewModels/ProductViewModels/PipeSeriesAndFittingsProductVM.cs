/*
 * Presents a pipe or sewer product to the UI as a set of class-ID flags, a stored RFA file name
 * and a list of selectable Revit versions. Each type flag compares ClassID with one fixed value,
 * and the tab and parameter flags are OR-combinations of those flags. RfaFileName reads and writes
 * the qpdRfaFileName attribute on the product, and each write re-runs change checking and notifies
 * the UI.
 */
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using GarnoNex.Views.Dialog;
using MCDatabaseController.Models;
using MCDatabaseController.Models.Products;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GarnoNex.ViewModels.ProductViewModels
{
    public class PipeSeriesAndFittingsProductVM : ProductVM
    {
        #region Declaration
        public string RfaFileName
        {
            get
            {
                // Returns an empty string when the attribute is missing; the setter then adds it.
                if (base.Product.Attributes.ContainsKey("qpdRfaFileName"))
                    return base.Product.Attributes["qpdRfaFileName"].GetValue<string>();
                else
                    return string.Empty;
            }
            set
            {
                // SetValue fills the attribute that AddAttribute returns; the write happens before
                // CheckAttributeChanges and the property notification, so both see the new value.
                base.Product.AddAttribute((short)QbaseInternalAttributeID.qpdRfaFileName, typeof(string), "qpdRfaFileName", null).SetValue<string>(value);
                CheckChanges.CheckAttributeChanges();
                NotifyPropertyChanged("RfaFileName");
            }
        }

        public List<string> RevitVersions { get; set; }

        public string SelectedRevitVersion { get; set; }
        #endregion

        #region Properties
        /// <summary>
        /// IsPipeType accepts 6243408 and 6243411, while IsOnlyPipeType below accepts only 6243408.
        /// </summary>
        public bool IsPipeType => base.Product.ClassID == 6243408 || base.Product.ClassID == 6243411;

        public bool IsDuctType => base.Product.ClassID == 6243394;

        public bool IsOnlyPipeType => base.Product.ClassID == 6243408;

        public bool IsElbowOrSewerBendType => IsElbowType || IsSewerBendType;

        public bool IsSewerBendType => base.Product.ClassID == 6242899;

        public bool IsElbowType => base.Product.ClassID == 6242896;

        /// <summary>
        /// IsTBranchType and IsPipeTBranchType test the same class ID, 6247504, so they are always
        /// equal.
        /// </summary>
        public bool IsTBranchType => base.Product.ClassID == 6247504;

        public bool IsTBranchOrReductionType => IsTBranchType || IsReductionType;

        public bool IsReductionType => base.Product.ClassID == 6246992;

        public bool IsPipeJointType => base.Product.ClassID == 6244944;

        public bool IsPipeFlangePartType => base.Product.ClassID == 5260880;

        public bool IsPipeTBranchType => base.Product.ClassID == 6247504;

        public bool IsPipeXBranchType => base.Product.ClassID == 6248528;

        public bool IsPipeYBranchType => base.Product.ClassID == 6248784;

        public bool IsPipeNBranchType => base.Product.ClassID == 6245968;

        public bool IsPipePlugType => base.Product.ClassID == 6246480;

        public bool IsPipeOutletType => base.Product.ClassID == 6246224;

        public bool IsSewerOutletType => base.Product.ClassID == 6246227;

        public bool IsSewerJointType => base.Product.ClassID == 6244947;

        public bool IsSewerPlugType => base.Product.ClassID == 6246483;

        public bool IsSewerReductionType => base.Product.ClassID == 6246995;

        public bool IsSewerTBranchType => base.Product.ClassID == 6247507;

        public bool IsSewerXBranchType => base.Product.ClassID == 6248531;

        public bool IsSewerYBranchType => base.Product.ClassID == 6248787;

        public bool IsSewerNBranchType => base.Product.ClassID == 6245971;

        /// <summary>
        /// This is a constant false, so no class ID makes the flag true.
        /// </summary>
        public bool IsOtherType => false;

        /// <summary>
        /// Includes every type in IsFittingParameterOnlyType, plus elbow, sewer bend, both pipe
        /// IDs, reduction, T-branch and pipe joint; a ClassID of 6243394, matched by IsDuctType,
        /// shows no technical data tab here.
        /// </summary>
        public bool IsTechnicalDataTabVisible => IsElbowOrSewerBendType || IsPipeType || IsReductionType || IsTBranchType || IsSewerPlugType || IsSewerTBranchType || IsPipeFlangePartType || IsPipeXBranchType || IsPipePlugType || IsPipeOutletType || IsSewerJointType || IsSewerReductionType || IsSewerXBranchType || IsSewerNBranchType || IsPipeJointType || IsPipeYBranchType || IsPipeNBranchType || IsPipeTBranchType || IsSewerYBranchType || IsSewerOutletType;

        /// <summary>
        /// Every type listed here also sets IsTechnicalDataTabVisible; for example, a sewer plug
        /// (6246483) sets both flags, while a pipe joint (6244944) sets only the tab flag.
        /// </summary>
        public bool IsFittingParameterOnlyType => IsPipeFlangePartType || IsPipeXBranchType || IsPipePlugType || IsPipeOutletType || IsSewerJointType || IsSewerReductionType || IsSewerXBranchType || IsSewerNBranchType || IsSewerPlugType || IsSewerTBranchType || IsPipeYBranchType || IsPipeNBranchType || IsSewerYBranchType || IsSewerOutletType;
        #endregion

        public CRelayCommand OpenSelectRfaFolder { get; set; }

        public PipeSeriesAndFittingsProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {
            // Seven versions from 2012 to 2018 are offered, and "2012", index 0, starts selected.
            RevitVersions = new List<string>() { "2012", "2013", "2014", "2015", "2016", "2017", "2018" };
            SelectedRevitVersion = RevitVersions[0];
            OpenSelectRfaFolder = new CRelayCommand(param => OpenSelectRfaFolderExecute());
        }

        private void OpenSelectRfaFolderExecute()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.ShowDialog();
        }
    }
}
