/*
 * Wraps one row of flow (Qv), pressure (Dp) and octave-band sound power (Lw63 to Lw8000) data for
 * a fan or general-ventilation variant, so that a data grid can bind, edit, paste and validate it.
 * Each setter writes its text into the wrapped QvDpLwPointsGeneral model and may fill other cells
 * with zeros. It then recomputes dependent values: Dp from Qv or fan speed, Qv back from Dp, and
 * the sound levels held by the owning variant view model. Finally it calls the CheckQvDpLwChanges
 * hook and raises change notifications. Validation methods run the MCDatabaseValidator rules over
 * every row of VariantVM.QvDpLwPointsVMs and write localized tooltip text into each row's error
 * properties. Unset cells are held in the model as -999.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GarnoNex.Interfaces;
using GarnoNex.ViewModels.VariantViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Variants;
using MCDatabaseController.Utils;
using MCDatabaseValidator.ValidatorEnums;
using MCDatabaseValidator.Validators;

using GarnoNex.Utils;
using TorviLix;

namespace GarnoNex.ViewModels.GeneralViewModels
{
    public class QvDpLwPointsGeneralVM : BaseVM, IDataGridValidator, IDataGridPasteable
    {
        #region Fields

        /// <summary>
        /// Cached results of CalculateCommonSoundLevel: the combined level and the level with
        /// attenuation. Only that method writes them, and the Lw and LwA getters show a value of
        /// exactly 0 as an empty cell.
        /// </summary>
        private double lw;
        private double lwwithAttenuation;
        /// <summary>
        /// Variant-kind flags fixed once in the constructor from the runtime type of VariantVM, so
        /// the setters test these flags instead of the type. isConstantFlowDamper can only be true
        /// when isGeneralVentilation is.
        /// </summary>
        private bool isGeneralVentilation;
        private bool isConstantFlowDamper;
        private bool isFan;
        /// <summary>
        /// Created only for general-ventilation variants that are not constant flow dampers. The
        /// Qv, Dp and FanSpeed setters use it only under isGeneralVentilation &amp;&amp;
        /// !isConstantFlowDamper, the same condition under which it was created.
        /// </summary>
        private SearchItemRetriever searchItemRetriver;

        #endregion
        #region Constructors

        /// <summary>
        /// The model, the owning variant view model and the change tracker are stored first,
        /// because the type checks and the closing CalculateCommonSoundLevel call read VariantVM
        /// and the model.
        /// </summary>
        public QvDpLwPointsGeneralVM(QvDpLwPointsGeneral qvdpPointsGeneral,
                                     VariantVM variantVM,
                                     CheckChanges checkChanges)
        {
            QvDpLwPointsGeneral = qvdpPointsGeneral;
            VariantVM = variantVM;
            CheckChanges = checkChanges;

            // A general-ventilation variant is either calculatable/adjustable or a constant flow
            // damper. Which one it is decides whether the setters later derive Dp and Qv through
            // the product's flow calculator.
            if (VariantVM is GeneralVentilationVariantVM)
            {
                isGeneralVentilation = true;
                var generalVentilationVariantVm = VariantVM as GeneralVentilationVariantVM;
                if (!generalVentilationVariantVm.IsConstantQvDamper)
                {
                    // If the device is a calculatable/adjustable device.
                    searchItemRetriver = new SearchItemRetriever();
                }
                else
                {
                    // If the device is a constant flow damper.
                    isConstantFlowDamper = true;
                }
            }

            // A fan variant only gets its sound levels recalculated on edits. No pressure or flow
            // is derived for it in this class.
            if (VariantVM is FanVariantVM)
            {
                isFan = true;
            }

            // Subscribes to its own notifications, so every NotifyPropertyChanged raised by the
            // setters below also reaches the overridable ValidationEventHandler.
            PropertyChanged += ValidationEventHandler;
            IsMinimumSoundValuePairs = true;

            // Fills lw and lwwithAttenuation from the data the row was loaded with, so Lw and LwA
            // show values before any edit.
            CalculateCommonSoundLevel();
        }
        #endregion

        #region Properties

        public QvDpLwPointsGeneral QvDpLwPointsGeneral
        {
            get;
            set;
        }

        public VariantVM VariantVM
        {
            get;
            set;
        }
        public CheckChanges CheckChanges
        {
            get;
            set;
        }
        public string EqualFlowError
        {
            get;
            set;
        }
        public string IncreasingLwError
        {
            get;
            set;
        }
        public string MinimumValuePairError
        {
            get;
            set;
        }
        public string FanSpeedMissingInKoctTableError
        {
            get;
            set;
        }
        public string ZeroSoundLevelError
        {
            get;
            set;
        }
        public string SoundLevelOutOfRangeError
        {
            get;
            set;
        }
        public string ZeroValueError
        {
            get;
            set;
        }
        public string QvMinMaxError
        {
            get;
            set;
        }
        public string TwoPressurePointsReqError
        {
            get;
            set;
        }
        /// <summary>
        /// The other error strings are plain auto-properties and raise no change notification of
        /// their own. This one instead stores its value through the base class's
        /// PropertyValue/SetPropertyValue pair.
        /// </summary>
        public string IndependentRowError
        {
            get { return PropertyValue<string>("IndependentRowError"); }
            set { SetPropertyValue("IndependentRowError", value); }
        }
        /// <summary>
        /// Gets or sets the fan speed
        /// </summary>
        /// <value>
        /// The fan speed
        /// </value>
        public string FanSpeed
        {
            get
            {
               // Normalizes a comma decimal separator to a dot. The setters pass this getter's
               // result to CalculateSoundLevels, so a stored "1,5" is handed on as "1.5".
               return QvDpLwPointsGeneral.FanSpeed.Replace(",", ".");
            }
            set
            {
                // If initial values are empty, then default all other values.
                SetDefaultValuesIfDummy();
                // The text is written after the defaulting step, so the user's value overwrites
                // the "0" that SetDefaultValuesIfDummy may just have placed in this cell.
                QvDpLwPointsGeneral.FanSpeed = value;

                // Calculate sound level only if value of fan speed is changed.
                if (isFan)
                {
                    // isFan is set in the constructor only when VariantVM is a FanVariantVM, which
                    // matches this cast.
                    var fanVM = (FanVariantVM) this.VariantVM;
                    fanVM.CalculateSoundLevels(FanSpeed);
                }

                if (isGeneralVentilation && !isConstantFlowDamper)
                {
                    var generalVentilationVM = (GeneralVentilationVariantVM)this.VariantVM;
                    generalVentilationVM.CalculateSoundLevels(this.FanSpeed);
                    CProductSearch productSearch = null;
                    CProductSearchItem searchItem = null;
                    // Looks up the product search item and its flow calculator for the variant. On
                    // success, Dp is recomputed for the current Qv, using the new fan speed as the
                    // adjustment position.
                    searchItemRetriver.GetSearchItem(VariantVM.Variant, ref productSearch, ref searchItem, false, true);
                    CFlowProductCalculator flowCalculator = new CFlowProductCalculator();
                    if (productSearch.getAsFlowProduct(ref searchItem, ref flowCalculator))
                    {
                        float dptot = 0;
                        float dpStatic = 0;
                        flowCalculator.getDpTotAtAdjPos(processId.selPoint, QvDpLwPointsGeneral.QvAsFloat,
                            QvDpLwPointsGeneral.FanSpeedAsFloat, ref dptot);
                        var variant = (GeneralVentilationVariant) VariantVM.Variant;
                        // A total-pressure-drop variant keeps the calculator's total pressure as
                        // Dp. Otherwise the total is converted to static pressure at the same
                        // flow.
                        if(variant.IsTotalPressureDrop)
                        {
                            dpStatic = dptot;
                        }
                        else
                        {
                            flowCalculator.dpTotToDpSt(processId.selPoint, QvDpLwPointsGeneral.QvAsFloat, dptot,
                                                       ref dpStatic);
                        }
                        // Rounded to 2 decimals, so 123.456 becomes 123.46. The Qv setter rounds
                        // its derived Dp to 8 decimals instead.
                        QvDpLwPointsGeneral.DpAsFloat = (float) Math.Round(dpStatic, 2);
                        NotifyPropertyChanged("Dp");
                    }
                }

                // The change hook and the FanSpeed notification come last, after Dp and the
                // variant's sound levels are already updated.
                CheckQvDpLwChanges();
                NotifyPropertyChanged("FanSpeed");
            }
        }
        /// <summary>
        /// Gets or sets the reference lw.
        /// </summary>
        /// <value>
        /// The reference lw.
        /// </value>
        public string RefLw
        {
            get
            {
                return QvDpLwPointsGeneral.RefLw.Replace(",", ".");
            }
            set
            {
                // Unlike the band setters, this setter does not call SetDefaultValuesIfDummy.
                QvDpLwPointsGeneral.RefLw = value;

                if (isFan)
                {
                    var fanVM = (FanVariantVM)this.VariantVM;
                    fanVM.CalculateSoundLevels(this.FanSpeed);
                }

                // Runs for every general-ventilation variant, constant flow dampers included,
                // unlike the Dp derivation in the FanSpeed setter.
                if (isGeneralVentilation)
                {
                    var generalVentilationVM = (GeneralVentilationVariantVM)this.VariantVM;
                    generalVentilationVM.CalculateSoundLevels(this.FanSpeed);
                }

                // Refreshes the row's combined Lw and LwA after the variant-level recalculation.
                CalculateCommonSoundLevel();
                CheckQvDpLwChanges();

                NotifyPropertyChanged("RefLw");
            }
        }
        /// <summary>
        /// Gets the qv (flow).
        /// </summary>
        /// <value>
        /// The qv.
        /// </value>
        public float QvAsFloat
        {
            get
            {
                return QvDpLwPointsGeneral.QvAsFloat;
            }
        }
        /// <summary>
        /// Gets or sets the qv (flow).
        /// </summary>
        /// <value>
        /// The qv.
        /// </value>
        public string Qv
        {
            get
            {
                return QvDpLwPointsGeneral.Qv;
            }
            set
            {
                // Calculate sound level if either Qv or Dp is modified.
                bool isCalculateSoundLevel = (QvDpLwPointsGeneral.QvAsFloat == -999f ||
                                              QvDpLwPointsGeneral.DpAsFloat == -999f) ||
                                             QvDpLwPointsGeneral.Lw1000AsLong == -999L;

                // isCalculateSoundLevel was taken before this write, so it is true only when Qv,
                // Dp or Lw1000 was still -999 before the edit. For example, a row with only Dp
                // filled has Qv at -999, so entering Qv triggers the recalculation below. A row
                // that already held all three values keeps its variant sound levels unchanged.
                QvDpLwPointsGeneral.Qv = value;

                // Dp is derived only when the new Qv is not the -999 unset value. Otherwise Dp
                // keeps its current text.
                if (isGeneralVentilation && !isConstantFlowDamper && QvDpLwPointsGeneral.QvAsFloat != -999f)
                {
                    CProductSearch productSearch = null;
                    CProductSearchItem searchItem = null;
                    searchItemRetriver.GetSearchItem( VariantVM.Variant, ref productSearch, ref searchItem, false, true);
                    CFlowProductCalculator flowCalculator = new CFlowProductCalculator();

                    if (productSearch.getAsFlowProduct(ref searchItem, ref flowCalculator))
                    {
                        float dptot = 0;
                        float dpStatic = 0;

                        // The pressure calculation reads the fan speed, so an unset fan speed is
                        // replaced by 0 and the grid is told about it.
                        if( QvDpLwPointsGeneral.FanSpeedAsFloat == -999f)
                        {
                            QvDpLwPointsGeneral.FanSpeedAsFloat = 0;
                            NotifyPropertyChanged("FanSpeed");
                        }
                      
                        var generalVm = this.VariantVM as GeneralVentilationVariantVM;
                        if (generalVm != null)
                        {
                            // Adjustable devices take the pressure from the product's calculator
                            // at the row's fan speed. Other devices use the variant's k-value and
                            // exponent in a power law.
                            if (generalVm.IsAdjustable)
                            {
                                flowCalculator.getDpTotAtAdjPos(processId.selPoint, QvDpLwPointsGeneral.QvAsFloat,
                                    QvDpLwPointsGeneral.FanSpeedAsFloat, ref dptot);
                                var variant = (GeneralVentilationVariant) VariantVM.Variant;
                                if(variant.IsTotalPressureDrop)
                                {
                                    dpStatic = dptot;
                                }
                                else
                                {
                                    flowCalculator.dpTotToDpSt(processId.selPoint, QvDpLwPointsGeneral.QvAsFloat, dptot,
                                                               ref dpStatic);
                                }
                            }
                            else
                            {
                                // Take KValue from VM since it holds data also from Variant.
                                double k = generalVm.GeneralVentilationVariant.CalculateKValue();
                                // When CalculateKValue returns -999, dpStatic stays 0, and Dp is
                                // still written below as 0.
                                if (k != -999d)
                                {
                                    double qv = QvDpLwPointsGeneral.QvAsFloat;
                                    double n = generalVm.GeneralVentilationVariant.DefineExponent();
                                    // Computes dp = k * (3.6 * qv)^n * 100000. Example: k = 1e-7,
                                    // n = 2 and qv = 100 give 360^2 = 129600; times 1e-7 that is
                                    // 0.01296, and times 100000 it is Dp 1296. The Dp setter
                                    // applies this law in reverse.
                                    dpStatic = (float)(k * Math.Pow(qv * 3.6f,
                                        n) * 100000d);
                                }
                            }
                        }
                        
                        // Any path that leaves dpStatic at 0 still overwrites Dp with 0 here.
                        QvDpLwPointsGeneral.DpAsFloat = (float) Math.Round(dpStatic, 8);
                        NotifyPropertyChanged("Dp");
                    }
                }

                // Calculate sound level if either Qv or Dp is modified.
                if (isCalculateSoundLevel)
                {
                    // Each variant view model recomputes its own sound levels from the current fan
                    // speed. The row's combined Lw is not recalculated in this setter.
                    if (isFan)
                    {
                        var fanVm = this.VariantVM as FanVariantVM;
                        if (fanVm != null)
                        {
                            fanVm.CalculateSoundLevels(this.FanSpeed);
                        }
                    }

                    if (isGeneralVentilation)
                    {
                        var gaVm = this.VariantVM as GeneralVentilationVariantVM;
                        if (gaVm != null)
                        {
                            gaVm.CalculateSoundLevels(this.FanSpeed);
                        }
                    }
                }

                CheckQvDpLwChanges();
                NotifyPropertyChanged("Qv");
            }
        }
        /// <summary>
        /// Gets or sets the dp.
        /// </summary>
        /// <value>
        /// The dp.
        /// </value>
        public string Dp
        {
            get
            {
                return QvDpLwPointsGeneral.Dp;
            }
            set
            {
                //calculate sound level only if Qv or Dp is modified.
                bool isCalculateSoundLevel = (QvDpLwPointsGeneral.QvAsFloat == -999f ||
                                              QvDpLwPointsGeneral.DpAsFloat == -999f) ||
                                             QvDpLwPointsGeneral.Lw1000AsLong == -999L;
                
                // As in the Qv setter, isCalculateSoundLevel above describes the row before this
                // value is written.
                QvDpLwPointsGeneral.Dp = value;
                // Replaces an unset fan speed with 0 before CalculateKValue reads FanSpeedAsFloat
                // below.
                if (QvDpLwPointsGeneral.FanSpeedAsFloat == -999f)
                {
                    QvDpLwPointsGeneral.FanSpeedAsFloat = 0;
                    NotifyPropertyChanged("FanSpeed");
                }
                
                if (isGeneralVentilation && !isConstantFlowDamper)
                {
                    CProductSearch productSearch = null;
                    CProductSearchItem searchItem = null;

                    searchItemRetriver.GetSearchItem( VariantVM.Variant, ref productSearch, ref searchItem, false, true);
                    var generalVm = this.VariantVM as GeneralVentilationVariantVM;
                    float qv = 0;

                    if (generalVm != null)
                    {
                        // The midpoint of the device's qvmin and qvmax is used only as the flow
                        // passed to CalculateKValue and as a guard. With qvmin 20 and qvmax 80 it
                        // is 50. With both at 0 it is 0, and Qv is then left as it was.
                        qv = generalVm.AirDeviceDimDataVM.AirDeviceDimData.qvmin + generalVm.AirDeviceDimDataVM.AirDeviceDimData.qvmax;
                        qv = qv / 2;
                    }

                    if (qv != 0)
                    {
                        if (generalVm != null)
                        {
                            double k = generalVm.GeneralVentilationVariant.CalculateKValue(qv,
                                QvDpLwPointsGeneral.FanSpeedAsFloat);
                            if (k != -999d && QvDpLwPointsGeneral.DpAsFloat >= 0)
                            {
                                var dp = QvDpLwPointsGeneral.DpAsFloat;
                                double n = generalVm.GeneralVentilationVariant.DefineExponent();
                                // This inverts the power law used in the Qv setter: qv = (dp /
                                // 100000 / k)^(1/n) / 3.6. For example, dp = 1296, k = 1e-7 and n
                                // = 2 give sqrt(12960) / 3.6 = 113.84 / 3.6, about 31.6. A
                                // negative dp would give NaN, so only non-negative dp reaches here.
                                double qvNew = Math.Pow(dp / 100000f / k, 1 / n) /
                                               3.6;
                                // Qv is written through the model, not through the Qv setter, so
                                // this back-calculation does not in turn start a Dp calculation
                                // from Qv.
                                QvDpLwPointsGeneral.QvAsFloat = (float) Math.Round(qvNew, 8);
                            }
                        }
                    }
                }
                // Qv is announced even when it was not changed, so the grid refreshes that cell
                // after every Dp edit.
                NotifyPropertyChanged("Qv");

                //calculate sound level only if Qv or Dp is modified.
                if (isCalculateSoundLevel)
                {
                    if (isFan)
                    {
                        var fanVm = this.VariantVM as FanVariantVM;
                        if (fanVm != null)
                        {
                            fanVm.CalculateSoundLevels(this.FanSpeed);
                        }
                    }

                    if (isGeneralVentilation)
                    {
                        var gaVm = this.VariantVM as GeneralVentilationVariantVM;
                        if (gaVm != null)
                        {
                            gaVm.CalculateSoundLevels(this.FanSpeed);
                        }
                    }
                }

                CheckQvDpLwChanges();
                NotifyPropertyChanged("Dp");
            }
        }
        /// <summary>
        /// Gets or sets the lw63.
        /// </summary>
        /// <value>
        /// The lw63.
        /// </value>
        public string Lw63
        {
            get
            {
                string lw63 = QvDpLwPointsGeneral.Lw63.Replace(",", ".");
                return lw63;
            }
            set
            {
                // If initial values are empty, then default all other values.
                SetDefaultValuesIfDummy();
                // Every band setter follows the same order: fill defaults, write the value, run
                // the change hook, then recompute the combined level so that Lw and LwA follow the
                // new band value.
                QvDpLwPointsGeneral.Lw63 = value;

                CheckQvDpLwChanges();
                // CalculateCommonSoundLevel raises the Lw and LwA notifications before this setter
                // announces Lw63 itself.
                CalculateCommonSoundLevel();

                NotifyPropertyChanged("Lw63");
            }
        }
        /// <summary>
        /// Gets or sets the lw125.
        /// </summary>
        /// <value>
        /// The lw125.
        /// </value>
        public string Lw125
        {
            get
            {
                string lw125 = QvDpLwPointsGeneral.Lw125.Replace(",", ".");
                return lw125;
            }
            set
            {
                // If initial values are empty, then default all other values.
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw125 = value;

                CheckQvDpLwChanges();
                CalculateCommonSoundLevel();

                NotifyPropertyChanged("Lw125");
            }
        }
        /// <summary>
        /// Gets or sets the lw250.
        /// </summary>
        /// <value>
        /// The lw250.
        /// </value>
        public string Lw250
        {
            get
            {
                string lw250 = QvDpLwPointsGeneral.Lw250.Replace(",", ".");
                return lw250;
            }
            set
            {
                // If initial values are empty, then default all other values.
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw250 = value;

                CheckQvDpLwChanges();
                CalculateCommonSoundLevel();

                NotifyPropertyChanged("Lw250");
            }
        }
        /// <summary>
        /// Gets or sets the lw500.
        /// </summary>
        /// <value>
        /// The lw500.
        /// </value>
        public string Lw500
        {
            get
            {
                string lw500 = QvDpLwPointsGeneral.Lw500.Replace(",", ".");
                return lw500;
            }
            set
            {
                // If initial values are empty, then default all other values.
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw500 = value;

                CheckQvDpLwChanges();
                CalculateCommonSoundLevel();

                NotifyPropertyChanged("Lw500");
            }
        }
        /// <summary>
        /// Gets or sets the lw1000.
        /// </summary>
        /// <value>
        /// The lw1000.
        /// </value>
        public string Lw1000
        {
            get
            {
                string lw1000 = QvDpLwPointsGeneral.Lw1000.Replace(",", ".");
                return lw1000;
            }
            set
            {
                // If initial values are empty, then default all other values.
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw1000 = value;

                CheckQvDpLwChanges();
                CalculateCommonSoundLevel();

                NotifyPropertyChanged("Lw1000");
            }
        }
        /// <summary>
        /// Gets or sets the lw2000.
        /// </summary>
        /// <value>
        /// The lw2000.
        /// </value>
        public string Lw2000
        {
            get
            {
                string lw2000 = QvDpLwPointsGeneral.Lw2000.Replace(",", ".");
                return lw2000;
            }
            set
            {
                // If initial values are empty, then default all other values.
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw2000 = value;

                CheckQvDpLwChanges();
                CalculateCommonSoundLevel();

                NotifyPropertyChanged("Lw2000");
            }
        }
        /// <summary>
        /// Gets or sets the lw4000.
        /// </summary>
        /// <value>
        /// The lw4000.
        /// </value>
        public string Lw4000
        {
            get
            {
                string lw4000 = QvDpLwPointsGeneral.Lw4000.Replace(",", ".");
                return lw4000;
            }
            set
            {
                // If initial values are empty, then default all other values.
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw4000 = value;

                CheckQvDpLwChanges();
                CalculateCommonSoundLevel();

                NotifyPropertyChanged("Lw4000");
            }
        }
        /// <summary>
        /// Gets or sets the lw8000.
        /// </summary>
        /// <value>
        /// The lw8000.
        /// </value>
        public string Lw8000
        {
            get
            {
                string lw8000 = QvDpLwPointsGeneral.Lw8000.Replace(",", ".");
                return lw8000;
            }
            set
            {
                // If initial values are empty, then default all other values.
                SetDefaultValuesIfDummy();
                QvDpLwPointsGeneral.Lw8000 = value;

                CheckQvDpLwChanges();
                CalculateCommonSoundLevel();

                NotifyPropertyChanged("Lw8000");
            }
        }
        /// <summary>
        /// Gets the LW.
        /// </summary>
        /// <value>
        /// The LW.
        /// </value>
        public string Lw
        {
            get
            {
                // A combined level of exactly 0 is shown as an empty cell. Any other value is
                // formatted with the current culture and then comma-normalized, so "54,3" becomes
                // "54.3".
                if (this.lw == 0)
                {
                  return String.Empty;
                }
                else
                {
                    string lwValue = this.lw.ToString().Replace(",", ".");
                    return lwValue;
                }
           }
        }
        /// <summary>
        /// Gets the lw with attenuation.
        /// </summary>
        /// <value>
        /// The lw with attenuation.
        /// </value>
        public string LwA
        {
            get
            {                
                if (this.lwwithAttenuation == 0)
                {
                    return String.Empty;
                }
                else
                {
                    string lwa = this.lwwithAttenuation.ToString().Replace(",", ".");
                    return lwa;
                }
            }
        }

        /// <summary>
        /// Exposes the raw cached level for validation. ValidateForZeroSoundLevel tests it for
        /// zero.
        /// </summary>
        public float LwAsFloat => (float) this.lw;

        #endregion
        public bool IsMinimumSoundValuePairs
        {
            get;
            set;
        }
        #region Methods

        /// <summary>
        /// True only when Dp, Qv and all eight band levels are -999. FanSpeed and RefLw are not
        /// checked, so a row holding just a fan speed still counts as empty. The validation methods
        /// use this to skip blank rows.
        /// </summary>
        public static bool IsEmpty(QvDpLwPointsGeneralVM qvdplwPointsGeneralVM)
        {
            return qvdplwPointsGeneralVM.QvDpLwPointsGeneral.DpAsFloat == -999f &&
                   qvdplwPointsGeneralVM.QvDpLwPointsGeneral.QvAsFloat == -999f &&
                   qvdplwPointsGeneralVM.QvDpLwPointsGeneral.Lw63AsLong == -999L &&
                   qvdplwPointsGeneralVM.QvDpLwPointsGeneral.Lw125AsLong == -999L &&
                   qvdplwPointsGeneralVM.QvDpLwPointsGeneral.Lw250AsLong == -999L &&
                   qvdplwPointsGeneralVM.QvDpLwPointsGeneral.Lw500AsLong == -999L &&
                   qvdplwPointsGeneralVM.QvDpLwPointsGeneral.Lw1000AsLong == -999L &&
                   qvdplwPointsGeneralVM.QvDpLwPointsGeneral.Lw2000AsLong == -999L &&
                   qvdplwPointsGeneralVM.QvDpLwPointsGeneral.Lw4000AsLong == -999L &&
                   qvdplwPointsGeneralVM.QvDpLwPointsGeneral.Lw8000AsLong == -999L;
        }

        /// <summary>
        /// Calculates the common sound level.
        /// </summary>
        public void CalculateCommonSoundLevel()
        {
            // The calculation receives both the variant and this row's model. Item1 becomes the
            // combined level and Item2 the attenuated one. Lw and LwA are get-only values computed
            // from these fields, so they are announced here.
            Tuple<double, double> soundLevelTuple = CalculationUtils.CalculateCommonSoundLevel(this.VariantVM.Variant, QvDpLwPointsGeneral);
            this.lw = soundLevelTuple.Item1;
            this.lwwithAttenuation = soundLevelTuple.Item2;

            this.NotifyPropertyChanged("Lw");
            this.NotifyPropertyChanged("LwA");
        }

        /// <summary>
        /// Validates for equal flow.
        /// </summary>
        public void ValidateForEqualFlow(string currentFanSpeedValue)
        {
            // Every row is cleared first, so rows that are now valid lose their old tooltip.
            VariantVM.QvDpLwPointsVMs.ForEach(x => x.EqualFlowError = String.Empty);
            // The model list keeps the grid order, which is why the validator's dictionary keys
            // can index QvDpLwPointsVMs directly.
            List<QvDpLwPointsGeneral> qvdplwPntsGeneral = VariantVM.QvDpLwPointsVMs.Select(x => x.QvDpLwPointsGeneral).ToList();

            QvDpLwPointsValidator.ValidateForEqualFlow(qvdplwPntsGeneral).RowErrorMessageDictionary.ForEach(x =>
                {
                    if (x.Value == ErrorMessage.TWO_EQUAL_FLOW_VALUES_NOT_ALLOWED)
                    {
                        VariantVM.QvDpLwPointsVMs[x.Key].EqualFlowError = App.LocalStr("Tooltip_TwoEqualFlowValuesAreNotAllowed");
                    }
                });
        }

        /// <summary>
        /// Validates for zero.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="qvdplwPointsGeneralVM">The qvdplw points general vm.</param>
        /// <returns></returns>
        public string ValidateZero(string propertyName, QvDpLwPointsGeneralVM qvdplwPointsGeneralVM)
        {
            string zeroValue = string.Empty;

            // Blank rows never get a zero or negative-value message.
            if (IsEmpty(qvdplwPointsGeneralVM))
            {
                return zeroValue;
            }

            // Fan speed is checked only for negative values; a fan speed of zero passes.
            if (propertyName.Equals("FanSpeed"))
            {
                if (GeneralValidations.ValidateForNegativeValue(qvdplwPointsGeneralVM.QvDpLwPointsGeneral.FanSpeedAsFloat)
                     .SimpleErrorMessage == ErrorMessage.VALUE_NEGATIVE)
                {
                    zeroValue = App.LocalStr("Tooltip_Value_Negative");
                }
            }

            if (propertyName.Equals("Dp"))
            {
                // A zero Dp, or a blank Dp next to a filled Qv, adds the pressure message. A
                // negative Dp then replaces the whole text with the negative-value message instead
                // of appending to it.
                if (GeneralValidations.ValidateForZero(qvdplwPointsGeneralVM.QvDpLwPointsGeneral.DpAsFloat)
                     .SimpleErrorMessage == ErrorMessage.VALUE_SHOULD_NOT_BE_ZERO ||
                    (qvdplwPointsGeneralVM.Dp.Equals(string.Empty) && !qvdplwPointsGeneralVM.Qv.Equals(string.Empty)))
                {
                    zeroValue += App.LocalStr("Tooltip_ValueForPressureCantBeZero");
                }

                if (GeneralValidations.ValidateForNegativeValue(qvdplwPointsGeneralVM.QvDpLwPointsGeneral.DpAsFloat)
                     .SimpleErrorMessage == ErrorMessage.VALUE_NEGATIVE)
                {
                    zeroValue = App.LocalStr("Tooltip_Value_Negative");
                }
            }

            // Flow follows the same pattern as pressure with Qv and Dp swapped. For example, a
            // blank Qv next to a Dp of "120" yields the flow message.
            if (propertyName.Equals("Qv"))
            {
                if (GeneralValidations.ValidateForZero(qvdplwPointsGeneralVM.QvDpLwPointsGeneral.QvAsFloat)
                     .SimpleErrorMessage == ErrorMessage.VALUE_SHOULD_NOT_BE_ZERO ||
                    (qvdplwPointsGeneralVM.Qv.Equals(string.Empty) && !qvdplwPointsGeneralVM.Dp.Equals(string.Empty)))
                {
                    zeroValue += App.LocalStr("Tooltip_ValueForFlowCantBeZero");
                }

                if (GeneralValidations.ValidateForNegativeValue(qvdplwPointsGeneralVM.QvDpLwPointsGeneral.QvAsFloat)
                     .SimpleErrorMessage == ErrorMessage.VALUE_NEGATIVE)
                {
                    zeroValue = App.LocalStr("Tooltip_Value_Negative");
                }
            }

            return zeroValue;
        }


        public void ValidateForZeroSoundLevel()
        {
            foreach(var qvdpLwPointsGeneralVM in VariantVM.QvDpLwPointsVMs)
            {
                if (IsEmpty(qvdpLwPointsGeneralVM))
                {
                    continue;
                }
                // Checks the cached combined level of each non-empty row, so that level is only as
                // current as the last CalculateCommonSoundLevel call on that row.
                if(GeneralValidations.ValidateForZero(qvdpLwPointsGeneralVM.LwAsFloat)
                       .SimpleErrorMessage == ErrorMessage.VALUE_SHOULD_NOT_BE_ZERO)
                {
                    qvdpLwPointsGeneralVM.ZeroSoundLevelError = App.LocalStr("Tooltip_ValueForSoundLevelCantBeZero");
                }
            }
        }

        public void ValidateForFanSpeedMissingInKoctTable()
        {
            // Both tables are passed to the validator as model lists. Row errors come back keyed
            // by position in the Qv-Dp-Lw list.
            var koctVMGeneralCollection = VariantVM.KoctVMs.Select(x => x.KoctGeneral).ToList();

            var qvdpLwPointsGeneralVmCollection = VariantVM.QvDpLwPointsVMs.Select(x => x.QvDpLwPointsGeneral).ToList();
            QvDpLwPointsValidator.ValidateForFanSpeedMissingInKoctTable(qvdpLwPointsGeneralVmCollection, koctVMGeneralCollection).RowErrorMessageDictionary.ForEach(x =>
            {
                if (x.Value == ErrorMessage.ADJUSTMENT_VALUE_MISSING)
                {
                    VariantVM.QvDpLwPointsVMs[x.Key].FanSpeedMissingInKoctTableError = App.LocalStr("Tooltip_AdjustmentValueMissing");
                }
            });
        }

        public void ValidateForMinimumValuePairs()
        {
            var qvdplwGeneralCollection = VariantVM.QvDpLwPointsVMs.Select(x => x.QvDpLwPointsGeneral).ToList();
            var errors = QvDpLwPointsValidator.ValidateForMinimumValuePairs(qvdplwGeneralCollection).RowErrorMessageDictionary;

            // Every row is written: it gets an empty string when the validator reported nothing or
            // a different message, so this loop also clears earlier minimum-pair errors.
            for (int i = 0; i < VariantVM.QvDpLwPointsVMs.Count; i++)
            {
                var minValuePairError = String.Empty;
                if (errors.ContainsKey(i))
                {
                    if (errors[i] == ErrorMessage.NEED_ATLEAST_2_VALUE_PAIRS)
                    {
                        minValuePairError = App.LocalStr("Tooltip_AtLeastTwoValuePairsNeeded");
                    }
                }
                VariantVM.QvDpLwPointsVMs[i].MinimumValuePairError = minValuePairError;
            }
        }

        public string ValidateMinMaxAirFlow(List<QvDpLwPointsGeneralVM> qvdpLwPointsGeneralVms )
        {
            string errorString = string.Empty;

            // When no row has a flow yet, there is nothing to compare with qvmin and qvmax, so no
            // message is produced.
            if (VariantVM.QvDpLwPointsVMs.All(x => x.Qv == string.Empty))
            {
                return errorString;
            }

            var qvdplwGeneralCollection = qvdpLwPointsGeneralVms.Select(x => x.QvDpLwPointsGeneral).ToList();
            // The cast requires a general-ventilation variant, since qvmin and qvmax come from its
            // air-device dimension data.
            var generalVm = ((GeneralVentilationVariantVM)VariantVM);
            var airDeviceDimData = generalVm.AirDeviceDimDataVM.AirDeviceDimData;
            // Each failed bound adds its tooltip through JoinStringsWithCR, so both messages can
            // appear together in one string.
            QvDpLwPointsValidator.ValidateMinMaxAirFlow(qvdplwGeneralCollection, airDeviceDimData).SimpleErrorMessageList.ForEach(x =>
            {
                switch (x)
                {
                    case ErrorMessage.QV_MIN_VALUE_SHOULD_BE_LOWEST_FLOW:
                        MCCommonUtils.JoinStringsWithCR(ref errorString, App.LocalStr("Tooltip_LowestFlowMustEqualQvMin"));
                        break;
                    case ErrorMessage.QV_MAX_VALUE_SHOULD_BE_HIGHEST_FLOW:
                        MCCommonUtils.JoinStringsWithCR(ref errorString, App.LocalStr("Tooltip_HighestFlowMustEqualQvMax"));
                        break;
                }
            });

            return errorString;
        }

        public void ValidateForAtLeastTwoPressurePoints()
        {
            VariantVM.QvDpLwPointsVMs.ForEach(x => x.MinimumValuePairError = String.Empty);
            var qvdplwGeneralCollection = VariantVM.QvDpLwPointsVMs.Select(x => x.QvDpLwPointsGeneral).ToList();
           
            // This validator reports by flow value rather than by row index. Every row whose
            // QvAsFloat exactly equals a reported flow gets the message, so two rows with the same
            // flow are marked together.
            QvDpLwPointsValidator.ValidateForAtLeastTwoPressurePoints(qvdplwGeneralCollection)
                .FloatValueErrorMessageDictionary.ForEach(errorMessage =>
            {
                if (errorMessage.Value == ErrorMessage.TWO_PRESSURE_LOSS_VALUES_REQUIRED)
                {
                    foreach (var qvdplwPntsVm in VariantVM.QvDpLwPointsVMs.Where(x => x.QvAsFloat == errorMessage.Key))
                    {
                        qvdplwPntsVm.MinimumValuePairError = App.LocalStr("Tooltip_TwoPressureLossPointsRequired");
                    }
                }
            });
        }

        public void ValidateEqualPressureValues()
        {
            // Skipped entirely when no row has a flow, so any existing TwoPressurePointsReqError
            // text stays as it was.
            if (VariantVM.QvDpLwPointsVMs.All(x => x.Qv == string.Empty))
            {
                return;
            }

            VariantVM.QvDpLwPointsVMs.ForEach(x => x.TwoPressurePointsReqError = String.Empty);
            var qvdplwGeneralCollection = VariantVM.QvDpLwPointsVMs.Select(x => x.QvDpLwPointsGeneral).ToList();

            QvDpLwPointsValidator.ValidateEqualPressureValues(qvdplwGeneralCollection)
                .FloatValueErrorMessageDictionary.ForEach(errorMessage =>
                {
                    if (errorMessage.Value == ErrorMessage.PRESSURE_LOSS_VALUES_CANNOT_BE_EQUAL)
                    {
                        // Rows are matched by exact float equality with the reported flow, as in
                        // ValidateForAtLeastTwoPressurePoints.
                        VariantVM.QvDpLwPointsVMs.Where(x => x.QvAsFloat == errorMessage.Key).ForEach(z =>
                               z.TwoPressurePointsReqError = App.LocalStr("Tooltip_PressureLossValuesCannotBeEqual"));
                    }
                });
        }

        /// <summary>
        /// These validation hooks are empty here and can be overridden. CheckQvDpLwChanges is
        /// called from every setter, and ValidationEventHandler is subscribed in the constructor,
        /// so an override of either runs on each edit.
        /// </summary>
        public virtual void ValidateForIncreasingLw(string currentFanSpeedValue)
        {

        }

        public virtual void ValidateForSoundLevelOutOfRange()
        {

        }

        public virtual void ValidateForSoundDataMissingForMaxMinPressure()
        {
            
        }

        public virtual void ValidationHandler()
        {
            
        }

        public virtual void ValidationEventHandler(object sender, PropertyChangedEventArgs e)
        {
            
        }

        public virtual void ValidateQvDpLw()
        {
            
        }

        public virtual void CheckQvDpLwChanges()
        {
            
        }

        /// <summary>
        /// Called when paste operation was done in Qv-Dp-Lw values grid,
        /// </summary>
        /// <param name="clipBoardContentArray"></param>
        public virtual void OnPaste(List<string> clipBoardContentArray, int startIndex, int endIndex)
        {
            // Grid column order: 0 FanSpeed, 1 RefLw, 2 Qv, 3 Dp, and 4 to 11 the bands Lw63 to
            // Lw8000. Starting from the row's current values means columns the paste does not
            // reach keep their text.
            string[] cellValues = new string[] { FanSpeed, RefLw, Qv, Dp, Lw63, Lw125, Lw250, Lw500, Lw1000, Lw2000, Lw4000, Lw8000 };
            // Copies clipboard items into the columns from startIndex on. When the paste starts at
            // FanSpeed and no KOCT table is in use, column 1 (RefLw) is skipped. Example:
            // startIndex 0, endIndex 3 and clipboard "1","2","3" give FanSpeed "1", Qv "2" and Dp
            // "3".
            for (int i = 0; i < endIndex; i++)
            {
                cellValues[startIndex] = clipBoardContentArray[i];
                //Limit condition is not allowed to enter fanspeed if the KOCT is present.
                if (startIndex == 0 && !( (GeneralVentilationVariantVM)VariantVM).IsKoctTableInUse)
                {
                    startIndex++;
                    // When the clipboard item count differs from endIndex, the loop also runs one
                    // time fewer.
                    if (!(clipBoardContentArray.Count == endIndex))
                    {
                        endIndex--;
                    }
                }
                startIndex++;
            }
            // The values are assigned through the property setters, so the usual recalculations
            // run. IsDisableChangeChecking is set for the duration, and CheckQvDpLwChanges is
            // called once after it is cleared.
            this.CheckChanges.IsDisableChangeChecking = true;
            // FanSpeed, Qv and Dp are set in that order. A Dp derived from the pasted Qv is
            // therefore overwritten by the pasted Dp, and the Dp setter may in turn recompute Qv.
            FanSpeed = cellValues[0];
            Qv = cellValues[2];
            Dp = cellValues[3];
            // Without a KOCT table, the eight band levels are pasted and RefLw is ignored. With
            // one, only RefLw is taken.
            if (!((GeneralVentilationVariantVM)VariantVM).IsKoctTableInUse)
            {
                Lw63 = cellValues[4];
                Lw125 = cellValues[5];
                Lw250 = cellValues[6];
                Lw500 = cellValues[7];
                Lw1000 = cellValues[8];
                Lw2000 = cellValues[9];
                Lw4000 = cellValues[10];
                Lw8000 = cellValues[11];
            }
            else
            {
                RefLw = cellValues[1];
            }
            this.CheckChanges.IsDisableChangeChecking = false;
            CheckQvDpLwChanges();           
        }

        /// <summary>
        /// Acts only while Lw63 is still -999. In that case, an unset FanSpeed, Qv or Dp becomes
        /// "0", and all eight bands are set to "0", each with its own notification. Because band
        /// setters call this before writing, entering 65 in Lw500 on a blank row leaves Lw500 at 65
        /// and every other band at 0.
        /// </summary>
        private void SetDefaultValuesIfDummy()
        {
            if (QvDpLwPointsGeneral.Lw63AsLong == -999L)
            {
                if (QvDpLwPointsGeneral.FanSpeedAsFloat == -999f)
                {
                    QvDpLwPointsGeneral.FanSpeed = "0";
                    NotifyPropertyChanged("FanSpeed");
                }

                if (QvDpLwPointsGeneral.QvAsFloat == -999f)
                {
                    QvDpLwPointsGeneral.Qv = "0";
                    NotifyPropertyChanged("Qv");
                }

                if (QvDpLwPointsGeneral.DpAsFloat == -999f)
                {
                    QvDpLwPointsGeneral.Dp = "0";
                    NotifyPropertyChanged("Dp");
                }

                // The bands are written straight to the model, so their setters, and with them
                // CalculateCommonSoundLevel and the change hook, do not run for these zeros.
                QvDpLwPointsGeneral.Lw63 = "0";
                NotifyPropertyChanged("Lw63");

                QvDpLwPointsGeneral.Lw125 = "0";
                NotifyPropertyChanged("Lw125");

                QvDpLwPointsGeneral.Lw250 = "0";
                NotifyPropertyChanged("Lw250");

                QvDpLwPointsGeneral.Lw500 = "0";
                NotifyPropertyChanged("Lw500");

                QvDpLwPointsGeneral.Lw1000 = "0";
                NotifyPropertyChanged("Lw1000");

                QvDpLwPointsGeneral.Lw2000 = "0";
                NotifyPropertyChanged("Lw2000");

                QvDpLwPointsGeneral.Lw4000 = "0";
                NotifyPropertyChanged("Lw4000");

                QvDpLwPointsGeneral.Lw8000 = "0";
                NotifyPropertyChanged("Lw8000");
            }
        }

        /// <summary>
        /// Returns a correction in dB for band index fzindex and the value am2. It uses a per-band
        /// curve built from ln(am2), 1/am2 and powers of am2 up to the third.
        /// </summary>
        private double EndReflection(int fzindex, double am2)
        {
            double c0, c1, c2, c3, c4, c5, dB = 0;
            // End reflection is only added for these product classes.
            if (VariantVM.Variant.ClassID != 4474433u &&
                VariantVM.Variant.ClassID != 4610113u &&
                VariantVM.Variant.ClassID != 5462081u &&
                VariantVM.Variant.ClassID != 5724225u)
            {
                // Variants of any other class ID get no correction.
                return 0;
            }

            // Bands 0 to 4 each have their own coefficients and valid am2 range: (0, 2] for band
            // 0, (0, 2) for 1, (0, 0.6) for 2, (0, 0.2) for 3 and (0, 0.05) for 4. Outside its
            // range, or for any other index, the result is 0.
            switch (fzindex)
            {
                case 0:
                    // am2 must be positive because the formula takes its logarithm and its
                    // reciprocal.
                    if (am2 > 0 && am2 <= 2)
                    {
                        c0 = -4.180323; c1 = 0.005358645; c2 = 4.479978; c3 = -2.089967; c4 = 2.89852; c5 = -0.8244423;
                    }
                    else 
                    {
                        return 0;
                    }
                    break;
                case 1:
                    if (am2 > 0 && am2 < 2)
                    {
                        c0 = -5.132286; c1 = -0.006359372; c2 = -4.883283; c3 = 9.80316; c4 = -5.098264; c5 = 1.19296;
                    }
                    else
                    {
                        return 0;
                    }
                    break;
                case 2:
                    if (am2 > 0 && am2 < 0.6f)
                    {
                        c0 = -3.530523; c1 = 0.01298109; c2 = -5.984685; c3 = 8.345772; c4 = -2.697747; c5 = 0.3195841;
                    }
                    else
                    {
                        return 0;
                    }
                    break;
                case 3:
                    if (am2 > 0 && am2 < 0.2f)
                    {
                        c0 = -2.109755; c1 = 0.0184693; c2 = -5.735232; c3 = 12.5837; c4 = -9.256503; c5 = 2.383516;
                    }
                    else
                    {
                        return 0;
                    }
                    break;
                case 4:
                    if (am2 > 0 && am2 < 0.05f)
                    {
                        c0 = -0.06347646; c1 = 0.01996665; c2 = -0.5754496; c3 = 1.910558; c4 = -1.943477; c5 = 0.5582853;
                    }
                    else
                    {
                        return 0;
                    }
                    break;
                default:
                    return 0;
            }

            // Example for band 4 with am2 = 0.01: 0.2923 + 1.9967 - 0.5754 + 0.0191 - 0.0002 gives
            // about 1.73 dB.
            dB = c0 * Math.Log(am2) + c1 * (1 / am2) + c2 + c3 * am2 + c4 * (am2 * am2) + c5 * (am2 * am2 * am2);

            // A negative curve value is clamped to 0, so the result is never negative.
            if (dB < 0)
            {
                dB = 0;
            }
            // The value is narrowed to float precision before being returned as a double.
            return (float)dB;
        }
            

        #endregion

    }
}
