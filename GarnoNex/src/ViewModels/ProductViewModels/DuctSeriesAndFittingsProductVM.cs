/*
 * Exposes a duct product to the UI as flags built from its ClassID and its round or rectangular
 * shape, plus a stored RFA file name. Each type check compares ClassID with fixed values, and
 * these checks are combined into tab, grid and connection-type flags. The connection flags widen
 * step by step, so a class that enables the fourth connection also enables the second and third.
 * RfaFileName reads and writes the product's qpdRfaFileName attribute, and the constructor fills
 * the selectable Revit versions and preselects the first.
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
    public class DuctSeriesAndFittingsProductVM : ProductVM
    {
        public string RfaFileName
        {
            get
            {
                // A missing key yields string.Empty, so the indexer is used only when the
                // attribute is present.
                if (base.Product.Attributes.ContainsKey("qpdRfaFileName"))
                    return base.Product.Attributes["qpdRfaFileName"].GetValue<string>();
                else
                    return string.Empty;
            }
            set
            {
                // The setter adds the attribute when the product has none.
                base.Product.AddAttribute((short)QbaseInternalAttributeID.qpdRfaFileName, typeof(string), "qpdRfaFileName", null).SetValue<string>(value);
                // The value is stored on the product before change checking runs, so
                // CheckAttributeChanges and the RfaFileName notification both see the new
                // attribute value.
                CheckChanges.CheckAttributeChanges();
                NotifyPropertyChanged("RfaFileName");
            }
        }

        public bool IsPipeType => base.Product.ClassID == 6243408 || base.Product.ClassID == 6243411;

        public bool IsElbowType => base.Product.ClassID == 6242882;

        public bool IsDuctType => base.Product.ClassID == 6243394;

        public bool IsPlugType => base.Product.ClassID == 6246466;

        public bool IsDuctOrPlugType => IsDuctType || IsPlugType;

        /// <summary>
        /// IsNotDuctType, UseDimensionsAndParams and IsGeometryDimensionsGridVisible are all the
        /// negation of the 6243394 test, so exactly one of UseSizes and UseDimensionsAndParams is
        /// true for any product.
        /// </summary>
        public bool IsNotDuctType => base.Product.ClassID != 6243394;

        public bool UseSizes => IsDuctType;

        public bool UseDimensionsAndParams => IsNotDuctType;

        public bool IsGeometryDimensionsGridVisible => base.Product.ClassID != 6243394;

        /// <summary>
        /// True for duct, elbow, joint, reduction, plug and the five branch/outlet class IDs;
        /// IsTechnicalDataTabVisible below tests the same set in a different order.
        /// </summary>
        public bool IsTabVisible => (IsDuctType || IsElbowType || IsJointType || IsBranchOutletOrSpartType || IsReductionType) || IsPlugType;

        public bool Is3DTabVisible => IsDuctType;

        public bool IsTechnicalDataTabVisible => (IsElbowType || IsJointType || IsBranchOutletOrSpartType || IsReductionType || IsDuctType) || IsPlugType;

        public bool IsCircularElbowType => IsElbowType && base.Product.IsRoundDuct;

        public bool IsRectangularElbowType => IsElbowType && base.Product.IsRectangleDuct;

        public bool IsJointType => base.Product.ClassID == 6244930;

        /// <summary>
        /// Matches five class IDs, including 6248770, so every product with IsYBranchType true is
        /// also counted here.
        /// </summary>
        public bool IsBranchOutletOrSpartType => (((base.Product.ClassID == 6247490 || base.Product.ClassID == 6248514) || base.Product.ClassID == 6248770) || base.Product.ClassID == 6246210) || base.Product.ClassID == 6247234;

        public bool IsYBranchType => base.Product.ClassID == 6248770;

        public bool IsNotYBranchType => base.Product.ClassID != 6248770;

        public bool IsRectangleYBranch => base.Product.ClassID == 6248770 && base.Product.IsRectangleDuct;

        public bool IsSecondConnectionTypeEnabled
        {
            get
            {
                if (base.Product.IsRoundDuct)
                {
                    // By De Morgan the negated chain is true when ClassID equals any of 6242882,
                    // 6247234, 6244930, 6246978, 6247490 or 6248514, and the trailing test adds
                    // 6248770; the round and non-round branches apply this same test, so shape
                    // does not change the result.
                    if (!(((((base.Product.ClassID != 6242882 && base.Product.ClassID != 6247234) && base.Product.ClassID != 6244930) && base.Product.ClassID != 6246978) && base.Product.ClassID != 6247490) && base.Product.ClassID != 6248514) || base.Product.ClassID == 6248770)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (!(((((base.Product.ClassID != 6242882 && base.Product.ClassID != 6247234) && base.Product.ClassID != 6244930) && base.Product.ClassID != 6246978) && base.Product.ClassID != 6247490) && base.Product.ClassID != 6248514) || base.Product.ClassID == 6248770)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }

        public bool IsThirdConnectionTypeEnabled
        {
            get
            {
                if (base.Product.IsRoundDuct)
                {
                    // True for 6247490, 6248514 and 6248770, a subset of the IDs that enable the
                    // second connection, for either duct shape.
                    if (!(base.Product.ClassID != 6247490 && base.Product.ClassID != 6248514) || base.Product.ClassID == 6248770)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (!(base.Product.ClassID != 6247490 && base.Product.ClassID != 6248514) || base.Product.ClassID == 6248770)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }

        public bool IsFourthConnectionTypeEnabled
        {
            get
            {
                if (base.Product.IsRoundDuct)
                {
                    // Only 6248514 enables a fourth connection; that class ID yields true for the
                    // second, third and fourth connection flags, while 6248770 stops at the third.
                    if (base.Product.ClassID == 6248514)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (base.Product.ClassID == 6248514)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Each flange flag adds the rectangle-duct condition to the matching connection flag, so a
        /// round 6248514 product has all three connection flags true but no flange flag.
        /// </summary>
        public bool IsSecondFlangeConnectionTypeEnabled => IsSecondConnectionTypeEnabled && base.Product.IsRectangleDuct;

        public bool IsThirdFlangeConnectionTypeEnabled => IsThirdConnectionTypeEnabled && base.Product.IsRectangleDuct;

        public bool IsFourthFlangeConnectionTypeEnabled => IsFourthConnectionTypeEnabled && base.Product.IsRectangleDuct;

        public bool IsReductionType => base.Product.ClassID == 6246978;

        /// <summary>
        /// The rectangular and circular reduction flags rely on separate IsRectangleDuct and
        /// IsRoundDuct checks of the product rather than on each other.
        /// </summary>
        public bool IsRectangularReductionType => base.Product.ClassID == 6246978 && base.Product.IsRectangleDuct;

        public bool IsCircularReductionType => base.Product.ClassID == 6246978 && base.Product.IsRoundDuct;

        public List<string> RevitVersions { get; set; }

        public string SelectedRevitVersion { get; set; }

        public CRelayCommand OpenSelectRfaFolder { get; set; }

        public DuctSeriesAndFittingsProductVM(Product product, MainVM mainVM)
            : base(product, mainVM)
        {
            // Versions 2014 to 2018 are offered, and index 0, "2014", starts selected.
            RevitVersions = new List<string>() { "2014", "2015", "2016", "2017", "2018" };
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
