/*
 * Edits a fan variant's per-stream tables: two pressure point lists (supply and extract) and four
 * lists each of sound generation rows and Koct rows. Each Set* method wraps one model list of
 * FanVariant in an observable collection of row view models that hold the same model objects. The
 * selected sound tab fixes CurrentStructType, and the current collections (QvDpPointsCurrentVMs,
 * QvDpLwPointsVMs, KoctVMs) are pointed at that stream. Every edit writes the model list and the
 * current collection in parallel, then asks CheckFanChanges to compare the stream with its stored
 * originals and recomputes the button flags. With the Koct table in use, CalculateSoundLevels
 * derives band levels from a reference level plus the Koct corrections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using GarnoNex.Utils;
using GarnoNex.ViewModels.GeneralViewModels;
using MCDatabaseController.Models.OverridedMagiQpd;
using MCDatabaseController.Models.Variants;

namespace GarnoNex.ViewModels.VariantViewModels
{
    /// <summary>
    /// A fan or air handling unit variant. Its data is kept per air stream (structure): pressure
    /// points for supply and extract, sound generation rows and Koct rows for supply, extract,
    /// outdoor and exhaust. The sound tab chosen decides the stream edited: its rows are the
    /// current ones (QvDpPointsCurrentVMs, QvDpLwPointsVMs, KoctVMs); outdoor goes with the supply
    /// pressure points and exhaust with the extract ones.
    /// </summary>
    public class FanVariantVM : VariantVM
    {
        #region Types

        /// <summary>
        /// The air streams of a fan.
        /// </summary>
        public enum StructTypes
        {
            /// <summary>
            /// Only FAN_SUPPLY and FAN_EXTRACT own pressure point lists; FAN_OUTDOOR maps onto the
            /// supply list and FAN_EXHAUST onto the extract list, both in CurrentPressureStructType
            /// and in GetQvDpPointsList.
            /// </summary>
            FAN_SUPPLY,
            FAN_EXTRACT,
            FAN_OUTDOOR,
            FAN_EXHAUST
        }

        /// <summary>
        /// Copies of data between the streams when the fan's device type changes.
        /// </summary>
        public enum CopyDirection
        {
            EXTRACT_TO_SUPPLY,
            SUPPLY_TO_EXTRACT,
            OUTDOOR_TO_EXHAUST,
            EXHAUST_TO_OUTDOOR
        }

        #endregion

        #region Fields

        /// <summary>
        /// Marker for an unset cell in every row type; the long fields get (long)Empty, which is
        /// -999. Filters such as Qv != Empty treat a row as filled only when the cell differs from
        /// this exact value.
        /// </summary>
        private const float Empty = -999f;

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the fan variant and builds the rows of every stream; the supply stream is shown
        /// first.
        /// </summary>
        public FanVariantVM(FanVariant fanVariant, MainVM mainVM) : base(fanVariant, mainVM)
        {
            // Starts both error texts as empty strings rather than null; ClearValidationErrors
            // resets them the same way.
            MinMaxFanSpeedMissingInSoundDataTableError = string.Empty;
            SoundValueForEveryFanSpeedError = string.Empty;
            RemoveQvDpRow = new CRelayCommand(param => RemoveQvDpRowCmdExecute());
            RemoveQvDpLwRow = new CRelayCommand(param => RemoveQvDpLwRowCmdExecute());
            RemoveKoctRow = new CRelayCommand(param => RemoveKoctRowCmdExecute());
            ClearQvDpRows = new CRelayCommand(param => ClearQvDpRowsCmdExecute());
            ClearQvDpLwRows = new CRelayCommand(param => ClearQvDpLwRowsCmdExecute());
            // Selected before the rows are built, so the Set* calls below point the current
            // collections at the supply stream; the setter also clears the other three tab flags.
            IsSoundSupplyTabSelected = true;
            SetVariantViewModels();
            // Created after the rows; InitializeWithOriginalValues later only refreshes its bound
            // properties.
            PowerSupplyVM = new PowerSupplyVM(this);
            VentilationTabDynamicStyle = (Style)Application.Current.FindResource("ValidationOkTab");
            // Switched on only once the rows and the power supply data exist.
            IsValidationAllowed = true;
        }

        #endregion

        #region Data

        /// <summary>
        /// The fan variant.
        /// </summary>
        public FanVariant FanVariant
        {
            // Null when the wrapped variant is not a FanVariant; every list accessor in this class
            // goes through it.
            get => Variant as FanVariant;
            set => Variant = value;
        }

        /// <summary>
        /// The change checker of the fan class.
        /// </summary>
        public CheckFanChanges CheckFanChanges => MainVM.CheckChanges as CheckFanChanges;

        /// <summary>
        /// The stream edited, chosen by the sound tab.
        /// </summary>
        public StructTypes CurrentStructType
        {
            get
            {
                // Tab flags are tested in the order extract, outdoor, exhaust; with no tab
                // selected the result is FAN_SUPPLY. Example: only the outdoor flag true gives
                // FAN_OUTDOOR.
                if (IsSoundExtractTabSelected)
                {
                    return StructTypes.FAN_EXTRACT;
                }
                if (IsSoundOutdoorTabSelected)
                {
                    return StructTypes.FAN_OUTDOOR;
                }
                return IsSoundExhaustTabSelected ? StructTypes.FAN_EXHAUST : StructTypes.FAN_SUPPLY;
            }
        }

        /// <summary>
        /// The stream whose pressure points go with the edited stream.
        /// </summary>
        public StructTypes CurrentPressureStructType =>
            CurrentStructType == StructTypes.FAN_EXTRACT || CurrentStructType == StructTypes.FAN_EXHAUST ? StructTypes.FAN_EXTRACT : StructTypes.FAN_SUPPLY;

        /// <summary>
        /// Whether the fan keeps a constant air flow: its smallest and largest flow are the same.
        /// </summary>
        public bool IsConstantFlowFan
        {
            get
            {
                // A missing attribute, or a value that is not AirDeviceDimData, gives null and so
                // false.
                AirDeviceDimData dimData = Variant.Attributes.TryGetValue("AirDeviceDimData", out var attribute) ? attribute.GetValue<object>() as AirDeviceDimData : null;
                // qvmax must be positive so that an unset pair of zero flows does not count.
                // Example: qvmin 200, qvmax 200 gives true; 0 and 0 gives false; 150 and 200 gives
                // false.
                return dimData != null && dimData.qvmax > 0 && dimData.qvmin == dimData.qvmax;
            }
        }

        /// <summary>
        /// Whether the sound levels of the edited stream are calculated from a reference level and
        /// the Koct table (the supply flag covers supply and extract, the outdoor flag outdoor and
        /// exhaust).
        /// </summary>
        public bool IsKoctTableInUse
        {
            get
            {
                // A missing attribute or a value of another type makes the getter report false.
                CMcrUseKoct useKoct = Variant.Attributes.TryGetValue("McrUseKoct", out var attribute) ? attribute.GetValue<object>() as CMcrUseKoct : null;
                if (useKoct == null)
                {
                    return false;
                }
                // The two stream types agree for supply and extract (each maps to itself) and
                // differ for outdoor and exhaust, so this picks the Supply flag for the first pair
                // and the Outdoor flag for the second. Any non-zero value means in use.
                return CurrentPressureStructType == CurrentStructType ? useKoct.Supply != 0 : useKoct.Outdoor != 0;
            }
            set
            {
                // Reads the getter first, so setting the current value does nothing; without a
                // McrUseKoct attribute the setter neither creates one nor raises a change.
                if (value == IsKoctTableInUse || !Variant.Attributes.TryGetValue("McrUseKoct", out var attribute))
                {
                    return;
                }
                // An attribute holding null gets a fresh CMcrUseKoct, so only the flag of the
                // edited pair is written here.
                CMcrUseKoct useKoct = attribute.GetValue<object>() as CMcrUseKoct ?? new CMcrUseKoct();
                if (CurrentPressureStructType == CurrentStructType)
                {
                    useKoct.Supply = value ? 1 : 0;
                }
                else
                {
                    useKoct.Outdoor = value ? 1 : 0;
                }
                attribute.SetValue<object>(useKoct);
                // The change check is skipped while checking is disabled, e.g. during a restore of
                // original values.
                if (!checkChanges.IsDisableChangeChecking)
                {
                    checkChanges.CheckAttributeChanges();
                }
                NotifyPropertyChanged(nameof(IsKoctTableInUse));
                // Recalculates every fan speed of the edited stream's Koct rows; when the flag was
                // just turned off, CalculateSoundLevels returns at once, so the band levels stay
                // as they were.
                foreach (KoctVM koctVM in KoctVMs)
                {
                    CalculateSoundLevels(koctVM.A);
                }
                CheckIfKoctButtonsEnabled();
                ValidateKoctAndSound();
            }
        }

        /// <summary>
        /// Rebuilt on each SetVariantViewModels call with the variant and the shared change
        /// checker.
        /// </summary>
        public AirDeviceDimDataVM AirDeviceDimDataVM { get => PropertyValue(() => AirDeviceDimDataVM); set => SetPropertyValue(() => AirDeviceDimDataVM, value); }
        public PowerSupplyVM PowerSupplyVM { get => PropertyValue(() => PowerSupplyVM); set => SetPropertyValue(() => PowerSupplyVM, value); }

        #endregion

        #region Rows

        /// <summary>
        /// Plain auto-properties that raise no change notification; the view reaches the edited
        /// stream through QvDpPointsCurrentVMs and the base's QvDpLwPointsVMs and KoctVMs, which
        /// the Set-current methods reassign. Each collection must stay parallel to its FanVariant
        /// list, so every add or remove below touches both.
        /// </summary>
        public ObservableCollection<QvDpPointsFanVM> QvDpPointsSupplyVMs { get; private set; }
        public ObservableCollection<QvDpPointsFanVM> QvDpPointsExtractVMs { get; private set; }
        public ObservableCollection<QvDpLwPointsGeneralVM> QvDpLwPointsSupplyVMs { get; private set; }
        public ObservableCollection<QvDpLwPointsGeneralVM> QvDpLwPointsExtractVMs { get; private set; }
        public ObservableCollection<QvDpLwPointsGeneralVM> QvDpLwPointsOutdoorVMs { get; private set; }
        public ObservableCollection<QvDpLwPointsGeneralVM> QvDpLwPointsExhaustVMs { get; private set; }
        public ObservableCollection<KoctVM> KoctSupplyVMs { get; private set; }
        public ObservableCollection<KoctVM> KoctExtractVMs { get; private set; }
        public ObservableCollection<KoctVM> KoctOutdoorVMs { get; private set; }
        public ObservableCollection<KoctVM> KoctExhaustVMs { get; private set; }

        /// <summary>
        /// The pressure points of the edited stream.
        /// </summary>
        public ObservableCollection<QvDpPointsFanVM> QvDpPointsCurrentVMs
        {
            get => PropertyValue(() => QvDpPointsCurrentVMs);
            set => SetPropertyValue(() => QvDpPointsCurrentVMs, value);
        }

        /// <summary>
        /// The Remove and Copy commands act on these selections, and the CheckIf...ButtonsEnabled
        /// methods read them to enable those buttons.
        /// </summary>
        public QvDpPointsFanVM SelectedQvDpRow { get => PropertyValue(() => SelectedQvDpRow); set => SetPropertyValue(() => SelectedQvDpRow, value); }
        public QvDpLwPointsGeneralVM SelectedQvDpLwRow { get => PropertyValue(() => SelectedQvDpLwRow); set => SetPropertyValue(() => SelectedQvDpLwRow, value); }
        public KoctVM SelectedKoctRow { get => PropertyValue(() => SelectedKoctRow); set => SetPropertyValue(() => SelectedKoctRow, value); }

        /// <summary>
        /// Created in the constructor, each bound to a private handler in the Helpers region.
        /// </summary>
        public CRelayCommand RemoveQvDpRow { get; set; }
        public CRelayCommand RemoveQvDpLwRow { get; set; }
        public CRelayCommand RemoveKoctRow { get; set; }
        public CRelayCommand ClearQvDpRows { get; set; }
        public CRelayCommand ClearQvDpLwRows { get; set; }

        #endregion

        #region Editor state

        /// <summary>
        /// All four setters go through SelectSoundTab, so selecting one tab clears the other three.
        /// The setter only updates the flags; the current collections follow when
        /// SetCurrentPressureData, SetCurrentSoundDataAndDiagram and SetCurrentKoctData run.
        /// </summary>
        public bool IsSoundSupplyTabSelected { get => PropertyValue<bool>(); set => SelectSoundTab(nameof(IsSoundSupplyTabSelected), value); }
        public bool IsSoundExtractTabSelected { get => PropertyValue<bool>(); set => SelectSoundTab(nameof(IsSoundExtractTabSelected), value); }
        public bool IsSoundOutdoorTabSelected { get => PropertyValue<bool>(); set => SelectSoundTab(nameof(IsSoundOutdoorTabSelected), value); }
        public bool IsSoundExhaustTabSelected { get => PropertyValue<bool>(); set => SelectSoundTab(nameof(IsSoundExhaustTabSelected), value); }

        /// <summary>
        /// The selected sound generation tab (0 supply, 1 extract, 2 outdoor, 3 exhaust).
        /// </summary>
        public int CurrentSoundGenerationTabIndex { get => PropertyValue(() => CurrentSoundGenerationTabIndex); set => SetPropertyValue(() => CurrentSoundGenerationTabIndex, value); }

        /// <summary>
        /// Written in CheckSummaryValidationErrors only while the second tab is selected.
        /// </summary>
        public Style VentilationTabDynamicStyle { get => PropertyValue(() => VentilationTabDynamicStyle); set => SetPropertyValue(() => VentilationTabDynamicStyle, value); }

        /// <summary>
        /// In this class these flags are written only by the CheckIf...ButtonsEnabled methods; the
        /// Remove handlers test their flag again before acting.
        /// </summary>
        public bool IsRemoveQvDpRowEnabled { get => PropertyValue(() => IsRemoveQvDpRowEnabled); set => SetPropertyValue(() => IsRemoveQvDpRowEnabled, value); }
        public bool IsClearQvDpRowEnabled { get => PropertyValue(() => IsClearQvDpRowEnabled); set => SetPropertyValue(() => IsClearQvDpRowEnabled, value); }
        public bool IsAddQvDpLwRowEnabled { get => PropertyValue(() => IsAddQvDpLwRowEnabled); set => SetPropertyValue(() => IsAddQvDpLwRowEnabled, value); }
        public bool IsRemoveQvDpLwRowEnabled { get => PropertyValue(() => IsRemoveQvDpLwRowEnabled); set => SetPropertyValue(() => IsRemoveQvDpLwRowEnabled, value); }
        public bool IsCopyQvDpLwRowEnabled { get => PropertyValue(() => IsCopyQvDpLwRowEnabled); set => SetPropertyValue(() => IsCopyQvDpLwRowEnabled, value); }
        public bool IsRemoveKoctRowEnabled { get => PropertyValue(() => IsRemoveKoctRowEnabled); set => SetPropertyValue(() => IsRemoveKoctRowEnabled, value); }
        public bool IsCopyKoctRowEnabled { get => PropertyValue(() => IsCopyKoctRowEnabled); set => SetPropertyValue(() => IsCopyKoctRowEnabled, value); }

        #endregion

        #region Validation state

        /// <summary>
        /// Combined in CheckSummaryValidationErrors into the ventilation tab's error state and
        /// reset together by ClearValidationErrors.
        /// </summary>
        public bool IsAirDeviceDimDataValidationErrors { get => PropertyValue(() => IsAirDeviceDimDataValidationErrors); set => SetPropertyValue(() => IsAirDeviceDimDataValidationErrors, value); }
        public bool IsQvdpValidationErrors { get => PropertyValue(() => IsQvdpValidationErrors); set => SetPropertyValue(() => IsQvdpValidationErrors, value); }
        public bool IsQvdplwValidationErrors { get => PropertyValue(() => IsQvdplwValidationErrors); set => SetPropertyValue(() => IsQvdplwValidationErrors, value); }
        public bool IsKoctTableValidationErrors { get => PropertyValue(() => IsKoctTableValidationErrors); set => SetPropertyValue(() => IsKoctTableValidationErrors, value); }

        /// <summary>
        /// The error of sound data missing for the smallest or largest fan speed.
        /// </summary>
        public string MinMaxFanSpeedMissingInSoundDataTableError { get; set; }

        /// <summary>
        /// The error of sound data missing for a fan speed of the pressure points.
        /// </summary>
        public string SoundValueForEveryFanSpeedError { get; set; }

        #endregion

        #region Diagrams

        /// <summary>
        /// SetCurrentSoundDataAndDiagram shows the supply images for the supply and outdoor streams
        /// and the extract images for extract and exhaust.
        /// </summary>
        public BitmapImage SupplyDiagram { get => PropertyValue(() => SupplyDiagram); set => SetPropertyValue(() => SupplyDiagram, value); }
        public BitmapImage ExtractDiagram { get => PropertyValue(() => ExtractDiagram); set => SetPropertyValue(() => ExtractDiagram, value); }
        public BitmapImage SupplySoundLevels { get => PropertyValue(() => SupplySoundLevels); set => SetPropertyValue(() => SupplySoundLevels, value); }
        public BitmapImage ExtractSoundLevels { get => PropertyValue(() => ExtractSoundLevels); set => SetPropertyValue(() => ExtractSoundLevels, value); }

        #endregion

        #region Building the rows

        /// <summary>
        /// Builds the rows of every stream and the included view models, and shows the edited
        /// stream.
        /// </summary>
        public void SetVariantViewModels()
        {
            // Each Set* call below also repoints the current collection of its family, so
            // intermediate calls may point at a collection not yet rebuilt (or null, which the
            // fallbacks replace with an empty one); only after the last call of each family do the
            // current collections hold the fresh rows of the edited stream.
            AirDeviceDimDataVM = new AirDeviceDimDataVM(MainVM, Variant, MainVM.CheckChanges);
            SetQvDpPointsSupplyVMs();
            SetQvDpPointsExtractVMs();
            SetQvDpLwPointsSupplyVMs();
            SetQvDpLwPointsExtractVMs();
            SetQvDpLwPointsOutdoorVMs();
            SetQvDpLwPointsExhaustVMs();
            SetKoctSupplyVMs();
            SetKoctExtractVMs();
            SetKoctOutdoorVMs();
            SetKoctExhaustVMs();
        }

        public void SetQvDpPointsSupplyVMs()
        {
            // A null model list is replaced by an empty one stored back on the variant, so later
            // adds through GetQvDpPointsList always find a list.
            FanVariant.QvDpPointsSupplyList = FanVariant.QvDpPointsSupplyList ?? new List<QvDpPointsGeneral>();
            QvDpPointsSupplyVMs = new ObservableCollection<QvDpPointsFanVM>(FanVariant.QvDpPointsSupplyList.Select(point => new QvDpPointsFanVM(point, this, CheckFanChanges)));
            // Re-chooses the displayed pressure points, which may now be this new collection.
            SetCurrentPressureData();
        }

        public void SetQvDpPointsExtractVMs()
        {
            FanVariant.QvDpPointsExtractList = FanVariant.QvDpPointsExtractList ?? new List<QvDpPointsGeneral>();
            QvDpPointsExtractVMs = new ObservableCollection<QvDpPointsFanVM>(FanVariant.QvDpPointsExtractList.Select(point => new QvDpPointsFanVM(point, this, CheckFanChanges)));
            SetCurrentPressureData();
        }

        public void SetQvDpLwPointsSupplyVMs()
        {
            FanVariant.QvDpLwPointsSupplyList = FanVariant.QvDpLwPointsSupplyList ?? new List<QvDpLwPointsGeneral>();
            // Each sound row view model is tagged with its stream so its own edits are checked
            // against that stream.
            QvDpLwPointsSupplyVMs = NewSoundRows(FanVariant.QvDpLwPointsSupplyList, StructTypes.FAN_SUPPLY);
            SetCurrentSoundData();
        }

        public void SetQvDpLwPointsExtractVMs()
        {
            FanVariant.QvDpLwPointsExtractList = FanVariant.QvDpLwPointsExtractList ?? new List<QvDpLwPointsGeneral>();
            QvDpLwPointsExtractVMs = NewSoundRows(FanVariant.QvDpLwPointsExtractList, StructTypes.FAN_EXTRACT);
            SetCurrentSoundData();
        }

        public void SetQvDpLwPointsOutdoorVMs()
        {
            FanVariant.QvDpLwPointsOutdoorList = FanVariant.QvDpLwPointsOutdoorList ?? new List<QvDpLwPointsGeneral>();
            QvDpLwPointsOutdoorVMs = NewSoundRows(FanVariant.QvDpLwPointsOutdoorList, StructTypes.FAN_OUTDOOR);
            SetCurrentSoundData();
        }

        public void SetQvDpLwPointsExhaustVMs()
        {
            FanVariant.QvDpLwPointsExhaustList = FanVariant.QvDpLwPointsExhaustList ?? new List<QvDpLwPointsGeneral>();
            QvDpLwPointsExhaustVMs = NewSoundRows(FanVariant.QvDpLwPointsExhaustList, StructTypes.FAN_EXHAUST);
            SetCurrentSoundData();
        }

        /// <summary>
        /// The four Koct builders follow the same pattern as the sound builders: null list replaced
        /// by an empty one, rows tagged with their stream, then the current Koct collection
        /// re-chosen.
        /// </summary>
        public void SetKoctSupplyVMs()
        {
            FanVariant.KoctSupplyList = FanVariant.KoctSupplyList ?? new List<KoctGeneral>();
            KoctSupplyVMs = NewKoctRows(FanVariant.KoctSupplyList, StructTypes.FAN_SUPPLY);
            SetCurrentKoctData();
        }

        public void SetKoctExtractVMs()
        {
            FanVariant.KoctExtractList = FanVariant.KoctExtractList ?? new List<KoctGeneral>();
            KoctExtractVMs = NewKoctRows(FanVariant.KoctExtractList, StructTypes.FAN_EXTRACT);
            SetCurrentKoctData();
        }

        public void SetKoctOutdoorVMs()
        {
            FanVariant.KoctOutdoorList = FanVariant.KoctOutdoorList ?? new List<KoctGeneral>();
            KoctOutdoorVMs = NewKoctRows(FanVariant.KoctOutdoorList, StructTypes.FAN_OUTDOOR);
            SetCurrentKoctData();
        }

        public void SetKoctExhaustVMs()
        {
            FanVariant.KoctExhaustList = FanVariant.KoctExhaustList ?? new List<KoctGeneral>();
            KoctExhaustVMs = NewKoctRows(FanVariant.KoctExhaustList, StructTypes.FAN_EXHAUST);
            SetCurrentKoctData();
        }

        /// <summary>
        /// Shows the pressure points of the edited stream.
        /// </summary>
        public void SetCurrentPressureData()
        {
            // Example: the exhaust tab gives FAN_EXTRACT here, so the extract points are shown;
            // the outdoor tab shows the supply points.
            QvDpPointsCurrentVMs = CurrentPressureStructType == StructTypes.FAN_EXTRACT ? QvDpPointsExtractVMs : QvDpPointsSupplyVMs;
            CheckIfQvDpButtonsEnabled();
        }

        /// <summary>
        /// Shows the sound rows of the edited stream with its diagram and sound spectrum.
        /// </summary>
        public void SetCurrentSoundDataAndDiagram()
        {
            SetCurrentSoundData();
            // True for supply and outdoor, since CurrentPressureStructType maps both to
            // FAN_SUPPLY.
            bool isSupplySide = CurrentPressureStructType == StructTypes.FAN_SUPPLY;
            VentilationDiagram = isSupplySide ? SupplyDiagram : ExtractDiagram;
            CurrentSoundLevels = isSupplySide ? SupplySoundLevels : ExtractSoundLevels;
        }

        /// <summary>
        /// Shows the Koct rows of the edited stream.
        /// </summary>
        public void SetCurrentKoctData()
        {
            // The empty fallback only covers a stream whose collection is not built yet; it is not
            // attached to any FanVariant list.
            KoctVMs = GetKoctVMs(CurrentStructType) ?? new ObservableCollection<KoctVM>();
            // The getter reads the Supply or the Outdoor flag depending on the stream, so a stream
            // switch can change its answer without the attribute changing.
            NotifyPropertyChanged(nameof(IsKoctTableInUse));
            CheckIfKoctButtonsEnabled();
        }

        #endregion

        #region Row commands

        /// <summary>
        /// Adds an empty pressure point to the edited stream; an empty list gets the two points a
        /// fan speed needs. Returns the number of points added.
        /// </summary>
        public int AddQvDpRow()
        {
            List<QvDpPointsGeneral> points = GetQvDpPointsList(CurrentPressureStructType);
            // A fan speed needs at least two points, which is also why CheckIfQvDpButtonsEnabled
            // forbids removal at two. Example: an empty list gets 2 points and returns 2; a list
            // of 3 gets 1 and returns 1.
            int needed = points.Count == 0 ? 2 : 1;
            for (int i = 0; i < needed; i++)
            {
                // All four fields (fan speed, voltage, Qv, Dp) start as Empty.
                QvDpPointsGeneral point = new QvDpPointsGeneral(Empty, Empty, Empty, Empty);
                points.Add(point);
                // QvDpPointsCurrentVMs is the collection of the same pressure stream only if
                // SetCurrentPressureData ran after the last tab change.
                QvDpPointsCurrentVMs.Add(new QvDpPointsFanVM(point, this, CheckFanChanges));
            }
            CheckFanChanges.CheckQvDpPointsChangesFan(CurrentPressureStructType);
            CheckIfQvDpButtonsEnabled();
            // Sound rows can be added only when a pressure point has both Qv and Dp, so the sound
            // buttons depend on this table too.
            CheckIfQvDpLwButtonsEnabled();
            return needed;
        }

        /// <summary>
        /// Adds an empty sound generation row to the edited stream.
        /// </summary>
        public void AddQvDpLwRow()
        {
            IsValidationAllowed = false;
            // Arguments in constructor order: fan speed, reference level, Qv, Dp, then the bands
            // 63 to 8000 Hz; every cell is Empty.
            AddSoundRow(new QvDpLwPointsGeneral(Empty, (long)Empty, Empty, Empty, (long)Empty, (long)Empty, (long)Empty, (long)Empty, (long)Empty, (long)Empty, (long)Empty, (long)Empty));
            IsValidationAllowed = true;
        }

        /// <summary>
        /// Adds a copy of the selected sound generation row.
        /// </summary>
        public void CopyQvDpLwRow()
        {
            if (SelectedQvDpLwRow == null)
            {
                return;
            }
            IsValidationAllowed = false;
            // Values are read from the row's model and passed to a new object, so the copy shares
            // no model instance with the original.
            QvDpLwPointsGeneral row = SelectedQvDpLwRow.QvDpLwPointsGeneral;
            AddSoundRow(new QvDpLwPointsGeneral(row.FanSpeedAsFloat, row.RefLwAsLong, row.QvAsFloat, row.DpAsFloat, row.Lw63AsLong, row.Lw125AsLong,
                row.Lw250AsLong, row.Lw500AsLong, row.Lw1000AsLong, row.Lw2000AsLong, row.Lw4000AsLong, row.Lw8000AsLong));
            IsValidationAllowed = true;
            ValidateKoctAndSound();
        }

        /// <summary>
        /// Adds the pressure points of the edited stream that have a flow and a pressure to the
        /// sound generation table, as rows without sound levels; points already there are skipped.
        /// </summary>
        public void ImportPressure()
        {
            IsValidationAllowed = false;
            // Uses the pressure stream paired with the edited one: the outdoor tab imports supply
            // points and the exhaust tab extract points. Points lacking Qv or Dp are ignored.
            foreach (QvDpPointsGeneral point in GetQvDpPointsList(CurrentPressureStructType).Where(p => p.Qv != Empty && p.Dp != Empty))
            {
                // Duplicates are matched by exact float equality of fan speed, Qv and Dp against
                // the current sound rows, including rows added earlier in this loop. Example: two
                // identical points (2, 300, 150) produce one row; a point (3, 300, 150) is added
                // next to an existing (2, 300, 150).
                bool isThere = QvDpLwPointsVMs.Any(row => row.QvDpLwPointsGeneral.FanSpeedAsFloat == point.FanSpeed
                    && row.QvDpLwPointsGeneral.QvAsFloat == point.Qv && row.QvDpLwPointsGeneral.DpAsFloat == point.Dp);
                if (!isThere)
                {
                    // The imported row keeps the point's fan speed, Qv and Dp; reference level and
                    // all bands are Empty.
                    AddSoundRow(new QvDpLwPointsGeneral(point.FanSpeed, (long)Empty, point.Qv, point.Dp, (long)Empty, (long)Empty, (long)Empty, (long)Empty,
                        (long)Empty, (long)Empty, (long)Empty, (long)Empty));
                }
            }
            IsValidationAllowed = true;
            ValidateKoctAndSound();
        }

        /// <summary>
        /// Adds a Koct row for the first fan speed of the pressure points that has none yet (or the
        /// last row's fan speed plus one) and calculates the sound levels of that fan speed.
        /// </summary>
        public void AddKoctRow()
        {
            IsValidationAllowed = false;
            // Fan speeds are formatted with the invariant culture and compared as strings with
            // each Koct row's A. Example: point speeds 1, 1, 2, 3 and Koct rows "1" and "2" give
            // "3"; unset speeds are skipped.
            string fanSpeed = GetQvDpPointsList(CurrentPressureStructType)
                .Where(point => point.FanSpeed != Empty)
                .Select(point => point.FanSpeed.ToString(CultureInfo.InvariantCulture))
                .FirstOrDefault(speed => KoctVMs.All(koct => koct.A != speed));
            // When every speed already has a row, the new speed is the last row's speed plus one
            // (last 3 gives 4); with no rows and no usable point speed it is 1.
            float a = fanSpeed != null
                ? float.Parse(fanSpeed, CultureInfo.InvariantCulture)
                : (KoctVMs.Count > 0 ? KoctVMs[KoctVMs.Count - 1].KoctGeneral.AAsFloat + 1 : 1);
            // A new row starts with all eight band corrections at 0, so the calculated levels
            // equal the reference level.
            KoctGeneral row = new KoctGeneral(a, 0, 0, 0, 0, 0, 0, 0, 0);
            AddKoct(row);
            IsValidationAllowed = true;
            // Runs after validation is switched back on; CalculateSoundLevels switches it off and
            // on again itself.
            CalculateSoundLevels(row.A);
        }

        /// <summary>
        /// Adds a copy of the selected Koct row for the next fan speed.
        /// </summary>
        public void CopyKoctRow()
        {
            if (SelectedKoctRow == null)
            {
                return;
            }
            IsValidationAllowed = false;
            KoctGeneral koct = SelectedKoctRow.KoctGeneral;
            // The copy moves to the next fan speed (2 gives 3); an unset speed stays Empty instead
            // of becoming -998.
            float a = koct.AAsFloat != Empty ? koct.AAsFloat + 1 : Empty;
            AddKoct(new KoctGeneral(a, koct.Lw63AsLong, koct.Lw125AsLong, koct.Lw250AsLong, koct.Lw500AsLong, koct.Lw1000AsLong, koct.Lw2000AsLong,
                koct.Lw4000AsLong, koct.Lw8000AsLong));
            IsValidationAllowed = true;
            ValidateKoctAndSound();
        }

        /// <summary>
        /// Copies the pressure points, sound rows and Koct rows of one stream over those of another
        /// (a stream without pressure points, outdoor or exhaust, copies its sound and Koct rows).
        /// </summary>
        public void CopyQvDpData(CopyDirection direction)
        {
            StructTypes from;
            StructTypes to;
            switch (direction)
            {
                case CopyDirection.EXTRACT_TO_SUPPLY:
                    from = StructTypes.FAN_EXTRACT;
                    to = StructTypes.FAN_SUPPLY;
                    break;
                case CopyDirection.SUPPLY_TO_EXTRACT:
                    from = StructTypes.FAN_SUPPLY;
                    to = StructTypes.FAN_EXTRACT;
                    break;
                case CopyDirection.OUTDOOR_TO_EXHAUST:
                    from = StructTypes.FAN_OUTDOOR;
                    to = StructTypes.FAN_EXHAUST;
                    break;
                // Every value not matched above, EXHAUST_TO_OUTDOOR included, lands here.
                default:
                    from = StructTypes.FAN_EXHAUST;
                    to = StructTypes.FAN_OUTDOOR;
                    break;
            }

            // Outdoor and exhaust have no pressure lists of their own; without this test
            // OUTDOOR_TO_EXHAUST would overwrite the extract points with the supply ones, because
            // GetQvDpPointsList maps outdoor to supply and exhaust to extract.
            if (from == StructTypes.FAN_SUPPLY || from == StructTypes.FAN_EXTRACT)
            {
                List<QvDpPointsGeneral> points = GetQvDpPointsList(to);
                // The target list is emptied in place and refilled with new point objects, so
                // source and target share no points.
                points.Clear();
                points.AddRange(GetQvDpPointsList(from).Select(p => new QvDpPointsGeneral(p.FanSpeed, p.Voltage, p.Qv, p.Dp)));
            }
            List<QvDpLwPointsGeneral> sound = GetQvDpLwPointsList(to);
            sound.Clear();
            // Sound and Koct rows are cloned by the change checker's helpers, again keeping the
            // two streams independent.
            sound.AddRange(CheckFanChanges.CloneQvDpLwPointsList(GetQvDpLwPointsList(from)));
            List<KoctGeneral> koct = GetKoctList(to);
            koct.Clear();
            koct.AddRange(CheckFanChanges.CloneKoctList(GetKoctList(from)));
            // The old row view models wrap objects no longer in the lists, so every collection is
            // rebuilt. No change check is run here.
            SetVariantViewModels();
        }

        /// <summary>
        /// Empties the pressure points, sound rows and Koct rows of every stream.
        /// </summary>
        public void ClearQvDpLists()
        {
            // New lists are assigned instead of clearing the old ones, so any list object held
            // elsewhere keeps its contents, and the row collections still wrap the old rows until
            // SetVariantViewModels runs.
            FanVariant.QvDpPointsSupplyList = new List<QvDpPointsGeneral>();
            FanVariant.QvDpPointsExtractList = new List<QvDpPointsGeneral>();
            FanVariant.QvDpLwPointsSupplyList = new List<QvDpLwPointsGeneral>();
            FanVariant.QvDpLwPointsExtractList = new List<QvDpLwPointsGeneral>();
            FanVariant.QvDpLwPointsOutdoorList = new List<QvDpLwPointsGeneral>();
            FanVariant.QvDpLwPointsExhaustList = new List<QvDpLwPointsGeneral>();
            FanVariant.KoctSupplyList = new List<KoctGeneral>();
            FanVariant.KoctExtractList = new List<KoctGeneral>();
            FanVariant.KoctOutdoorList = new List<KoctGeneral>();
            FanVariant.KoctExhaustList = new List<KoctGeneral>();
        }

        #endregion

        #region Buttons

        public void CheckIfQvDpButtonsEnabled()
        {
            // Covers a call made before the edited stream's pressure collection exists, e.g. while
            // SetVariantViewModels is building.
            if (QvDpPointsCurrentVMs == null)
            {
                return;
            }
            // Example: 3 points with a selection enables Remove; 2 points never do, keeping the
            // minimum of two points.
            IsRemoveQvDpRowEnabled = QvDpPointsCurrentVMs.Count > 2 && SelectedQvDpRow != null;
            // Clear needs only one filled cell: a point with Qv but no Dp is enough. Freshly added
            // all-Empty points leave it disabled.
            IsClearQvDpRowEnabled = QvDpPointsCurrentVMs.Any(row => row.QvDpPointsGeneral.Qv != Empty || row.QvDpPointsGeneral.Dp != Empty);
        }

        public void CheckIfQvDpLwButtonsEnabled()
        {
            // Unlike Clear above, a point must have both Qv and Dp before a sound row can be
            // added.
            IsAddQvDpLwRowEnabled = QvDpPointsCurrentVMs != null && QvDpPointsCurrentVMs.Any(row => row.QvDpPointsGeneral.Qv != Empty && row.QvDpPointsGeneral.Dp != Empty);
            // The last sound row cannot be removed one by one; Clear still empties the table.
            IsRemoveQvDpLwRowEnabled = QvDpLwPointsVMs.Count > 1 && SelectedQvDpLwRow != null;
            IsCopyQvDpLwRowEnabled = SelectedQvDpLwRow != null;
        }

        public void CheckIfKoctButtonsEnabled()
        {
            // Same rule as for sound rows: at least one Koct row stays unless the table is emptied
            // another way.
            IsRemoveKoctRowEnabled = KoctVMs.Count > 1 && SelectedKoctRow != null;
            IsCopyKoctRowEnabled = SelectedKoctRow != null;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Rebuilds the rows of the newly chosen variant and drops the previous validation state.
        /// </summary>
        public override void OnVariantChange()
        {
            // The base runs first, then the rows of the newly wrapped variant are built;
            // validation flags of the previous variant would otherwise remain.
            base.OnVariantChange();
            SetVariantViewModels();
            ClearValidationErrors();
        }

        /// <summary>
        /// Restores the stored data, rebuilds the rows and redraws; the restored data become the
        /// originals again.
        /// </summary>
        public override void InitializeWithOriginalValues()
        {
            // Change checking is off during the restore so the writes back to the original values
            // are not recorded as edits, and the overall change state is then cleared.
            CheckFanChanges.IsDisableChangeChecking = true;
            CheckFanChanges.ReturnToOriginalValues();
            CheckFanChanges.ClearOverallChanges();
            CheckFanChanges.IsDisableChangeChecking = false;
            // The restore may replace the model lists, so all collections are rebuilt from the
            // variant afterwards.
            SetVariantViewModels();
            PowerSupplyVM.NotifyAllQpdElectConnDimDataProperties();
            MainVM.DiagramControl.DrawDiagram(this);
            ClearValidationErrors();
            // The restored state becomes the new reference, so later edits are compared against
            // it.
            CheckFanChanges.StoreOriginalProductValues();
            CheckFanChanges.StoreOriginalVariantValues();
        }

        /// <summary>
        /// With the Koct table in use, the sound levels of the rows of the fan speed (all rows with
        /// a single Koct row) are the reference level plus the Koct correction; the diagram is then
        /// redrawn.
        /// </summary>
        public override void CalculateSoundLevels(string fanSpeed)
        {
            // With the table not in use the rows keep their entered levels, and no check or redraw
            // happens.
            if (!IsKoctTableInUse)
            {
                return;
            }
            // The band writes below run with change checking and validation off; a single check
            // for the whole stream follows at the end.
            CheckFanChanges.IsDisableChangeChecking = true;
            IsValidationAllowed = false;
            // Only rows with both Qv and Dp are calculated; rows with either unset are left alone.
            foreach (QvDpLwPointsGeneralVM row in QvDpLwPointsVMs.Where(r => r.QvDpLwPointsGeneral.QvAsFloat != Empty && r.QvDpLwPointsGeneral.DpAsFloat != Empty))
            {
                // A single Koct row applies to every sound row regardless of fan speed; with
                // several, a row uses the Koct row whose A equals its fan speed string.
                KoctVM koct = KoctVMs.Count == 1 ? KoctVMs[0] : KoctVMs.FirstOrDefault(k => k.A.Equals(row.FanSpeed));
                // With several Koct rows only rows of the given fan speed change. Example: Koct
                // rows "1" and "2", argument "2": a speed-2 row is recalculated, a speed-1 row is
                // skipped, and a speed-3 row finds no Koct row and stays.
                if (koct != null && (KoctVMs.Count == 1 || row.FanSpeed.Equals(fanSpeed)))
                {
                    // An unset reference level is -999, so the sums drop below zero and Level
                    // clamps them to "0".
                    long refLw = row.QvDpLwPointsGeneral.RefLwAsLong;
                    KoctGeneral k = koct.KoctGeneral;
                    row.Lw63 = Level(k.Lw63AsLong, refLw);
                    row.Lw125 = Level(k.Lw125AsLong, refLw);
                    row.Lw250 = Level(k.Lw250AsLong, refLw);
                    row.Lw500 = Level(k.Lw500AsLong, refLw);
                    row.Lw1000 = Level(k.Lw1000AsLong, refLw);
                    row.Lw2000 = Level(k.Lw2000AsLong, refLw);
                    row.Lw4000 = Level(k.Lw4000AsLong, refLw);
                    row.Lw8000 = Level(k.Lw8000AsLong, refLw);
                    // The overall level is recomputed from the eight new band values.
                    row.CalculateCommonSoundLevel();
                }
            }
            IsValidationAllowed = true;
            CheckFanChanges.IsDisableChangeChecking = false;
            // Checks the edited stream, the one whose rows QvDpLwPointsVMs holds.
            CheckFanChanges.CheckQvDpLwPointsChangesFan(CurrentStructType);
            MainVM.DiagramControl.DrawDiagram(this);
        }

        /// <summary>
        /// Updates the tab styles and the save button from the error flags; the ventilation data
        /// are on the second tab and the power supply on the third.
        /// </summary>
        public override void CheckSummaryValidationErrors()
        {
            IsTabErrors = false;
            // A negative weight is the only error counted outside the tabs here.
            IsErrorsOutsideTabs = IsWeightNegativeError;
            if (IsSecondTabSelected)
            {
                // The ventilation flags count only while the second tab is selected; with another
                // tab selected they neither restyle that tab nor make the variant invalid.
                bool isErrors = IsAirDeviceDimDataValidationErrors || IsQvdpValidationErrors || IsQvdplwValidationErrors || IsKoctTableValidationErrors;
                VentilationTabDynamicStyle = (Style)Application.Current.FindResource(isErrors ? "ValidationErrorTab" : "ValidationOkTab");
                IsTabErrors = isErrors;
            }
            // The power tab is restyled when it is selected or has errors, so its error state
            // shows from any tab; IsTabErrors then takes the power flag.
            if (IsThirdTabSelected || IsPowerTabValidationErrors)
            {
                PowerTabDynamicStyle = (Style)Application.Current.FindResource(IsPowerTabValidationErrors ? "ValidationErrorTab" : "ValidationOkTab");
                IsTabErrors = IsPowerTabValidationErrors;
            }

            bool isInvalid = IsTabErrors || IsErrorsOutsideTabs;
            // A localized tooltip text when invalid, an empty string when valid.
            ValidationErrors = isInvalid ? App.LocalStr("Tooltip_ValidationErrors") : string.Empty;
            // The change checker's IsValid and the save button's style follow the same combined
            // result.
            checkChanges.IsValid = !isInvalid;
            MainVM.SaveButtonDynamicStyle = (Style)Application.Current.FindResource(isInvalid ? "ValidationErrorButton" : "PMButton");
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Clears the validation flags and updates the summary.
        /// </summary>
        public void ClearValidationErrors()
        {
            // Resets every flag and error text of this class and the power flag, then refreshes
            // the tab styles and save button from the cleared state.
            IsAirDeviceDimDataValidationErrors = false;
            IsQvdpValidationErrors = false;
            IsQvdplwValidationErrors = false;
            IsKoctTableValidationErrors = false;
            IsPowerTabValidationErrors = false;
            MinMaxFanSpeedMissingInSoundDataTableError = string.Empty;
            SoundValueForEveryFanSpeedError = string.Empty;
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Selects a sound tab (deselecting the others).
        /// </summary>
        private void SelectSoundTab(string tab, bool isSelected)
        {
            // Selecting a tab sets it and clears the other three; deselecting clears only that
            // tab. Example: deselecting the extract tab leaves none selected, so CurrentStructType
            // falls back to FAN_SUPPLY.
            string[] tabs = { nameof(IsSoundSupplyTabSelected), nameof(IsSoundExtractTabSelected), nameof(IsSoundOutdoorTabSelected), nameof(IsSoundExhaustTabSelected) };
            foreach (string other in tabs)
            {
                if (other == tab)
                {
                    SetPropertyValue(other, isSelected);
                }
                else if (isSelected)
                {
                    SetPropertyValue(other, false);
                }
            }
        }

        private void SetCurrentSoundData()
        {
            // A stream whose collection is not built yet gets a detached empty collection.
            QvDpLwPointsVMs = GetQvDpLwPointsVMs(CurrentStructType) ?? new ObservableCollection<QvDpLwPointsGeneralVM>();
            CheckIfQvDpLwButtonsEnabled();
        }

        /// <summary>
        /// Requires QvDpLwPointsVMs to be the collection of CurrentStructType; otherwise the model
        /// row and its view model would land in different streams.
        /// </summary>
        private void AddSoundRow(QvDpLwPointsGeneral row)
        {
            GetQvDpLwPointsList(CurrentStructType).Add(row);
            // The view model is tagged with the stream so its own edits are checked there.
            QvDpLwPointsVMs.Add(new QvDpLwPointsFanVM(row, this, CheckFanChanges, CurrentStructType));
            CheckFanChanges.CheckQvDpLwPointsChangesFan(CurrentStructType);
            CheckIfQvDpLwButtonsEnabled();
        }

        private void AddKoct(KoctGeneral row)
        {
            // Same pairing rule as AddSoundRow, for the Koct list and KoctVMs.
            GetKoctList(CurrentStructType).Add(row);
            KoctVMs.Add(new KoctVM(row, this, CheckFanChanges, CurrentStructType));
            CheckFanChanges.CheckKoctChanges(CurrentStructType);
            CheckIfKoctButtonsEnabled();
        }

        private void RemoveQvDpRowCmdExecute()
        {
            // The enabled flag is tested again, so the handler never drops a stream below the two
            // points allowed by CheckIfQvDpButtonsEnabled.
            if (SelectedQvDpRow == null || !IsRemoveQvDpRowEnabled)
            {
                return;
            }
            // The index is taken before removal so the selection can move to the row that takes
            // its place.
            int index = QvDpPointsCurrentVMs.IndexOf(SelectedQvDpRow);
            // Removal is by reference from the pressure list paired with the edited stream.
            GetQvDpPointsList(CurrentPressureStructType).Remove(SelectedQvDpRow.QvDpPointsGeneral);
            QvDpPointsCurrentVMs.Remove(SelectedQvDpRow);
            CheckFanChanges.CheckQvDpPointsChangesFan(CurrentPressureStructType);
            if (QvDpPointsCurrentVMs.Count > 0)
            {
                // Runs the first remaining row's ValidationHandler after the table changed;
                // skipped when no row is left.
                QvDpPointsCurrentVMs[0].ValidationHandler();
            }
            // Example: removing index 1 of 4 selects the new row at 1; removing index 3 of 4
            // leaves 3 rows, so the last one (index 2) is selected.
            SelectedQvDpRow = QvDpPointsCurrentVMs.Count > index ? QvDpPointsCurrentVMs[index] : QvDpPointsCurrentVMs.LastOrDefault();
            CheckIfQvDpButtonsEnabled();
            CheckIfQvDpLwButtonsEnabled();
        }

        /// <summary>
        /// Empties the pressure points of the edited stream.
        /// </summary>
        private void ClearQvDpRowsCmdExecute()
        {
            // The list is emptied in place, and no rows remain to carry pressure errors, so that
            // flag is reset before the summary is refreshed.
            GetQvDpPointsList(CurrentPressureStructType).Clear();
            QvDpPointsCurrentVMs.Clear();
            CheckFanChanges.CheckQvDpPointsChangesFan(CurrentPressureStructType);
            IsQvdpValidationErrors = false;
            CheckIfQvDpButtonsEnabled();
            CheckIfQvDpLwButtonsEnabled();
            CheckSummaryValidationErrors();
        }

        /// <summary>
        /// Empties the sound generation rows of the edited stream.
        /// </summary>
        private void ClearQvDpLwRowsCmdExecute()
        {
            // Empties only the edited stream's sound rows, in place; the other three streams keep
            // theirs.
            GetQvDpLwPointsList(CurrentStructType).Clear();
            QvDpLwPointsVMs.Clear();
            CheckFanChanges.CheckQvDpLwPointsChangesFan(CurrentStructType);
            IsQvdplwValidationErrors = false;
            CheckIfQvDpLwButtonsEnabled();
            CheckSummaryValidationErrors();
        }

        private void RemoveQvDpLwRowCmdExecute()
        {
            if (SelectedQvDpLwRow == null || !IsRemoveQvDpLwRowEnabled)
            {
                return;
            }
            // The same index rule as for pressure rows picks the next selection.
            int index = QvDpLwPointsVMs.IndexOf(SelectedQvDpLwRow);
            GetQvDpLwPointsList(CurrentStructType).Remove(SelectedQvDpLwRow.QvDpLwPointsGeneral);
            QvDpLwPointsVMs.Remove(SelectedQvDpLwRow);
            CheckFanChanges.CheckQvDpLwPointsChangesFan(CurrentStructType);
            // Koct and sound data are checked together, so removing a sound row revalidates both.
            ValidateKoctAndSound();
            SelectedQvDpLwRow = QvDpLwPointsVMs.Count > index ? QvDpLwPointsVMs[index] : QvDpLwPointsVMs.LastOrDefault();
            CheckIfQvDpLwButtonsEnabled();
        }

        private void RemoveKoctRowCmdExecute()
        {
            if (SelectedKoctRow == null || !IsRemoveKoctRowEnabled)
            {
                return;
            }
            // Selection follows the same index rule as the other Remove handlers.
            int index = KoctVMs.IndexOf(SelectedKoctRow);
            GetKoctList(CurrentStructType).Remove(SelectedKoctRow.KoctGeneral);
            KoctVMs.Remove(SelectedKoctRow);
            CheckFanChanges.CheckKoctChanges(CurrentStructType);
            // Every remaining fan speed is recalculated: when only one Koct row remains it now
            // applies to every sound row, e.g. removing one of two Koct rows changes rows of both
            // fan speeds.
            foreach (KoctVM koct in KoctVMs)
            {
                CalculateSoundLevels(koct.A);
            }
            ValidateKoctAndSound();
            SelectedKoctRow = KoctVMs.Count > index ? KoctVMs[index] : KoctVMs.LastOrDefault();
            CheckIfKoctButtonsEnabled();
        }

        private ObservableCollection<QvDpLwPointsGeneralVM> NewSoundRows(List<QvDpLwPointsGeneral> rows, StructTypes structType)
        {
            // Each row is wrapped as a QvDpLwPointsFanVM tagged with the given stream.
            return new ObservableCollection<QvDpLwPointsGeneralVM>(rows.Select(row => new QvDpLwPointsFanVM(row, this, CheckFanChanges, structType)));
        }

        private ObservableCollection<KoctVM> NewKoctRows(List<KoctGeneral> rows, StructTypes structType)
        {
            return new ObservableCollection<KoctVM>(rows.Select(row => new KoctVM(row, this, CheckFanChanges, structType)));
        }

        private List<QvDpPointsGeneral> GetQvDpPointsList(StructTypes structType)
        {
            // Outdoor maps to the supply list and exhaust to the extract list, the same pairing as
            // CurrentPressureStructType.
            return structType == StructTypes.FAN_EXTRACT || structType == StructTypes.FAN_EXHAUST ? FanVariant.QvDpPointsExtractList : FanVariant.QvDpPointsSupplyList;
        }

        private List<QvDpLwPointsGeneral> GetQvDpLwPointsList(StructTypes structType)
        {
            // Any value not listed, FAN_SUPPLY included, returns the supply list.
            switch (structType)
            {
                case StructTypes.FAN_EXTRACT:
                    return FanVariant.QvDpLwPointsExtractList;
                case StructTypes.FAN_OUTDOOR:
                    return FanVariant.QvDpLwPointsOutdoorList;
                case StructTypes.FAN_EXHAUST:
                    return FanVariant.QvDpLwPointsExhaustList;
                default:
                    return FanVariant.QvDpLwPointsSupplyList;
            }
        }

        private List<KoctGeneral> GetKoctList(StructTypes structType)
        {
            // Same mapping as the sound lists, with supply as the default.
            switch (structType)
            {
                case StructTypes.FAN_EXTRACT:
                    return FanVariant.KoctExtractList;
                case StructTypes.FAN_OUTDOOR:
                    return FanVariant.KoctOutdoorList;
                case StructTypes.FAN_EXHAUST:
                    return FanVariant.KoctExhaustList;
                default:
                    return FanVariant.KoctSupplyList;
            }
        }

        private ObservableCollection<QvDpLwPointsGeneralVM> GetQvDpLwPointsVMs(StructTypes structType)
        {
            // May return null for a stream whose collection is not built yet; the callers replace
            // that with an empty collection.
            switch (structType)
            {
                case StructTypes.FAN_EXTRACT:
                    return QvDpLwPointsExtractVMs;
                case StructTypes.FAN_OUTDOOR:
                    return QvDpLwPointsOutdoorVMs;
                case StructTypes.FAN_EXHAUST:
                    return QvDpLwPointsExhaustVMs;
                default:
                    return QvDpLwPointsSupplyVMs;
            }
        }

        /// <summary>
        /// May return null before SetKoctSupplyVMs and its siblings have run; SetCurrentKoctData
        /// handles that.
        /// </summary>
        private ObservableCollection<KoctVM> GetKoctVMs(StructTypes structType)
        {
            switch (structType)
            {
                case StructTypes.FAN_EXTRACT:
                    return KoctExtractVMs;
                case StructTypes.FAN_OUTDOOR:
                    return KoctOutdoorVMs;
                case StructTypes.FAN_EXHAUST:
                    return KoctExhaustVMs;
                default:
                    return KoctSupplyVMs;
            }
        }

        /// <summary>
        /// A band's level: the Koct correction plus the reference level, not below 0.
        /// </summary>
        private static string Level(long correction, long refLw)
        {
            // Example: correction 3 with reference 60 gives "63"; correction -70 with reference 60
            // gives -10, shown as "0". The invariant culture keeps the text the same in every
            // locale.
            long level = correction + refLw;
            return level < 0 ? "0" : level.ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
