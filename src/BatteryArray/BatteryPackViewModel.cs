/*
 * Holds one pack's live values and its history counts. The history needs three steps in order: the
 * Init...HistorySegments methods fill the four segment lists from query tables,
 * UpdateHistoryIndexValue sizes HistoryBytes and IsHistoryDataReceived and works out where each
 * kind starts, and once frames are in HistoryBytes, UpdateHistoryData decodes one 32-bit count per
 * segment. The start offsets are private state shared by the last two steps, so changing a segment
 * list means running UpdateHistoryIndexValue again. The cell list comes from a data service chosen
 * by design mode.
 */
using System.Collections.ObjectModel;
using System.Data;
using BatteryArraySimulator.Design;
using BatteryArraySimulator.Interface;
using BatteryArraySimulator.Service;
using BatteryArraySimulator.ViewModel;
using GalaSoft.MvvmLight;

namespace ViewModel
{
    /// <summary>
    /// One battery pack of a string: its cells, values, warranty data and history.
    /// </summary>
    public class BatteryPackViewModel : ViewModelBase
    {
        /// <summary>
        /// The history is one 32-bit big-endian count for each segment: first the current
        /// segments, then power, temperature and voltage.
        /// </summary>
        private const int BytesPerSegment = 4;

        /// <summary>
        /// Each history frame carries six bytes of the history.
        /// </summary>
        private const int BytesPerHistoryMsg = 6;

        /// <summary>
        /// Byte offsets into HistoryBytes where the power, temperature and voltage counts begin;
        /// the current counts always begin at 0. All three stay 0 until UpdateHistoryIndexValue
        /// runs.
        /// </summary>
        private int powerStartIndex;
        private int temperatureStartIndex;
        private int voltageStartIndex;

        public BatteryPackViewModel(int packNumber)
        {
            PackNumber = packNumber;
            QueriedStatistics = new StatisticsViewModel();
            Warranty = new WarrantyViewModel();
            CurrentHistory = new ObservableCollection<HistorySegmentViewModel>();
            PowerHistory = new ObservableCollection<HistorySegmentViewModel>();
            TemperatureHistory = new ObservableCollection<HistorySegmentViewModel>();
            VoltageHistory = new ObservableCollection<HistorySegmentViewModel>();
            // Empty arrays rather than null, so their Length can be read before the history is
            // sized; UpdateHistoryIndexValue replaces both.
            HistoryBytes = new byte[0];
            IsHistoryDataReceived = new bool[0];

            IBatteryPackDataService dataService;
            // In a designer the design-time service supplies the cells; at run time
            // BatteryPackDataService does.
            if (IsInDesignModeStatic)
            {
                dataService = new DesignBatteryPackDataService();
            }
            else
            {
                dataService = new BatteryPackDataService();
            }
            dataService.GetBatteryCellList((item, error) =>
            {
                // On error CellList is left unchanged, which for a new pack means null, so
                // anything bound to it must cope with null.
                if (error == null)
                {
                    CellList = item;
                }
            });
        }

        /// <summary>
        /// 0-based position of the pack in its string.
        /// </summary>
        public int PackNumber { get; private set; }

        public StatisticsViewModel QueriedStatistics { get; private set; }

        public WarrantyViewModel Warranty { get; private set; }

        public const string IsInitializedPropertyName = "IsInitialized";
        private bool isInitialized;

        public bool IsInitialized
        {
            get { return isInitialized; }
            set
            {
                if (isInitialized == value) { return; }
                isInitialized = value;
                RaisePropertyChanged(IsInitializedPropertyName);
            }
        }

        public const string MaxCellDeltaTempPropertyName = "MaxCellDeltaTemp";
        private ushort? maxCellDeltaTemp;

        public ushort? MaxCellDeltaTemp
        {
            get { return maxCellDeltaTemp; }
            set
            {
                if (maxCellDeltaTemp == value) { return; }
                maxCellDeltaTemp = value;
                RaisePropertyChanged(MaxCellDeltaTempPropertyName);
            }
        }

        public const string MeasureBpVoltagePropertyName = "MeasureBpVoltage";
        private ushort? measureBpVoltage;

        public ushort? MeasureBpVoltage
        {
            get { return measureBpVoltage; }
            set
            {
                if (measureBpVoltage == value) { return; }
                measureBpVoltage = value;
                RaisePropertyChanged(MeasureBpVoltagePropertyName);
            }
        }

        public const string BatteryPackStatePropertyName = "BatteryPackState";
        /// <summary>
        /// Starts as Unknown rather than the enum's zero value, so a pack shows Unknown until its
        /// state is first set.
        /// </summary>
        private PackState batteryPackState = PackState.Unknown;

        public PackState BatteryPackState
        {
            get { return batteryPackState; }
            set
            {
                if (batteryPackState == value) { return; }
                batteryPackState = value;
                RaisePropertyChanged(BatteryPackStatePropertyName);
            }
        }

        public const string AlarmAmountPropertyName = "AlarmAmount";
        private ushort? alarmAmount;

        public ushort? AlarmAmount
        {
            get { return alarmAmount; }
            set
            {
                if (alarmAmount == value) { return; }
                alarmAmount = value;
                RaisePropertyChanged(AlarmAmountPropertyName);
            }
        }

        public const string WarningAmountPropertyName = "WarningAmount";
        private ushort? warningAmount;

        public ushort? WarningAmount
        {
            get { return warningAmount; }
            set
            {
                if (warningAmount == value) { return; }
                warningAmount = value;
                RaisePropertyChanged(WarningAmountPropertyName);
            }
        }

        public const string ErrorAmountPropertyName = "ErrorAmount";
        private ushort? errorAmount;

        public ushort? ErrorAmount
        {
            get { return errorAmount; }
            set
            {
                if (errorAmount == value) { return; }
                errorAmount = value;
                RaisePropertyChanged(ErrorAmountPropertyName);
            }
        }

        public const string CellListPropertyName = "CellList";
        private ObservableCollection<BatteryCellViewModel> cellList;

        public ObservableCollection<BatteryCellViewModel> CellList
        {
            get { return cellList; }
            set
            {
                if (cellList == value) { return; }
                cellList = value;
                RaisePropertyChanged(CellListPropertyName);
            }
        }

        public const string BalanceChargerPropertyName = "BalanceCharger";
        private bool balanceCharger;

        public bool BalanceCharger
        {
            get { return balanceCharger; }
            set
            {
                if (balanceCharger == value) { return; }
                balanceCharger = value;
                RaisePropertyChanged(BalanceChargerPropertyName);
            }
        }

        public const string BalanceChargerOnTimePropertyName = "BalanceChargerOnTime";
        /// <summary>
        /// Unsigned 32-bit, unlike the 16-bit values of this class.
        /// </summary>
        private uint balanceChargerOnTime;

        public uint BalanceChargerOnTime
        {
            get { return balanceChargerOnTime; }
            set
            {
                if (balanceChargerOnTime == value) { return; }
                balanceChargerOnTime = value;
                RaisePropertyChanged(BalanceChargerOnTimePropertyName);
            }
        }

        public ObservableCollection<HistorySegmentViewModel> CurrentHistory { get; private set; }

        public ObservableCollection<HistorySegmentViewModel> PowerHistory { get; private set; }

        public ObservableCollection<HistorySegmentViewModel> TemperatureHistory { get; private set; }

        public ObservableCollection<HistorySegmentViewModel> VoltageHistory { get; private set; }

        /// <summary>
        /// The history as it arrives, six bytes a frame.
        /// </summary>
        public byte[] HistoryBytes { get; private set; }

        /// <summary>
        /// One flag for each history frame, set when that frame has arrived.
        /// </summary>
        public bool[] IsHistoryDataReceived { get; private set; }

        /// <summary>
        /// The number of history frames that make up the whole history.
        /// </summary>
        public int HistoryMsgAmount { get; private set; }

        /// <summary>
        /// Replaces the current segments with one per row of table; the three methods below do the
        /// same for their own lists.
        /// </summary>
        public void InitCurrentHistorySegments(DataTable table)
        {
            InitHistorySegments(CurrentHistory, table);
        }

        public void InitPowerHistorySegments(DataTable table)
        {
            InitHistorySegments(PowerHistory, table);
        }

        public void InitTemperatureHistorySegments(DataTable table)
        {
            InitHistorySegments(TemperatureHistory, table);
        }

        public void InitVoltageHistorySegments(DataTable table)
        {
            InitHistorySegments(VoltageHistory, table);
        }

        /// <summary>
        /// Works out where each kind of history starts in HistoryBytes and how many frames the
        /// whole history takes, from the segments loaded so far.
        /// </summary>
        public void UpdateHistoryIndexValue()
        {
            // Worked example: 10 current, 5 power, 4 temperature and 6 voltage segments give start
            // offsets 40, 60 and 76 and a history length of 100 bytes.
            powerStartIndex = CurrentHistory.Count * BytesPerSegment;
            temperatureStartIndex = powerStartIndex + PowerHistory.Count * BytesPerSegment;
            voltageStartIndex = temperatureStartIndex + TemperatureHistory.Count * BytesPerSegment;
            int historyLength = voltageStartIndex + VoltageHistory.Count * BytesPerSegment;

            // Rounds up to whole frames: (100 + 5) / 6 = 17 frames, so HistoryBytes gets 102 bytes
            // and its last two are padding that no segment reads. With no segments at all, both
            // arrays become empty.
            HistoryMsgAmount = (historyLength + BytesPerHistoryMsg - 1) / BytesPerHistoryMsg;
            // Fresh arrays discard any bytes and received flags gathered so far, so this must run
            // before frames are stored, not while they are arriving.
            HistoryBytes = new byte[HistoryMsgAmount * BytesPerHistoryMsg];
            IsHistoryDataReceived = new bool[HistoryMsgAmount];
        }

        /// <summary>
        /// Decodes the received HistoryBytes into the segments' counts.
        /// </summary>
        public void UpdateHistoryData()
        {
            // Needs UpdateHistoryIndexValue to have run since the segment lists last changed;
            // otherwise the offsets or the array length do not match the lists and reads can run
            // past the end of HistoryBytes. Decodes whatever bytes are present, whether or not
            // IsHistoryDataReceived marks every frame as arrived.
            UpdateHistory(CurrentHistory, 0);
            UpdateHistory(PowerHistory, powerStartIndex);
            UpdateHistory(TemperatureHistory, temperatureStartIndex);
            UpdateHistory(VoltageHistory, voltageStartIndex);
        }

        private static void InitHistorySegments(ObservableCollection<HistorySegmentViewModel> history, DataTable table)
        {
            // Clearing first makes a repeated call replace the list instead of appending; new
            // segments keep their default Count until UpdateHistoryData runs.
            history.Clear();
            foreach (DataRow row in table.Rows)
            {
                // Every row must have a Segment column, since the DataRow indexer throws when it
                // is missing; only the segment label is taken from the table.
                history.Add(new HistorySegmentViewModel { Segment = row["Segment"].ToString() });
            }
        }

        private void UpdateHistory(ObservableCollection<HistorySegmentViewModel> history, int startIndex)
        {
            for (int i = 0; i < history.Count; i++)
            {
                int index = startIndex + i * BytesPerSegment;
                // Big-endian, first byte most significant: bytes 00 00 01 2C give 300. Each byte
                // is promoted to int before shifting, so a first byte of 0x80 or more makes the
                // int negative; in the default unchecked context the cast to uint keeps the bits,
                // so 80 00 00 01 gives 2147483649.
                history[i].Count = (uint)((HistoryBytes[index] << 24) | (HistoryBytes[index + 1] << 16) |
                                          (HistoryBytes[index + 2] << 8) | HistoryBytes[index + 3]);
            }
        }
    }
}
