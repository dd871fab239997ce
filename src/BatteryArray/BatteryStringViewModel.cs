/*
 * Models one string of the array and the packs it holds: the constructor builds packAmount
 * BatteryPackViewModel objects numbered from 0, while NumberOfPacks keeps numberOfPacks as given,
 * independent of PackList's size. SelectedPackIndex and SelectedBatteryPack work as a pair, the
 * index stored and the pack looked up from PackList on every read. QueriedStatistics holds the
 * string's high, low and average readings, and the other properties hold the string's values,
 * states and counts. Every setter raises PropertyChanged only when the stored value differs from
 * the new one.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;

namespace ViewModel
{
    /// <summary>
    /// One string of the array with its packs.
    /// </summary>
    public class BatteryStringViewModel : ViewModelBase
    {
        /// <summary>
        /// Both are raised by the SelectedPackIndex setter; the strings must equal the property
        /// names, or bindings stop updating.
        /// </summary>
        public const string SelectedPackIndexPropertyName = "SelectedPackIndex";
        public const string SelectedBatteryPackPropertyName = "SelectedBatteryPack";

        /// <summary>
        /// 0 by default, so the first pack is selected; with packAmount 0, reading
        /// SelectedBatteryPack throws because PackList is empty.
        /// </summary>
        private int selectedPackIndex;

        public BatteryStringViewModel(int stringNumber, int packAmount, int numberOfPacks)
        {
            StringNumber = stringNumber;
            // Assigned through the property, so a nonzero value raises PropertyChanged here,
            // before any handler outside the constructor can be attached.
            NumberOfPacks = numberOfPacks;
            QueriedStatistics = new StatisticsViewModel();
            PackList = new ObservableCollection<BatteryPackViewModel>();
            // The loop index becomes each pack's PackNumber; all packAmount packs are created even
            // when numberOfPacks is smaller.
            for (int i = 0; i < packAmount; i++)
            {
                PackList.Add(new BatteryPackViewModel(i));
            }
        }

        /// <summary>
        /// 0-based position of the string in the array.
        /// </summary>
        public int StringNumber { get; private set; }

        public ObservableCollection<BatteryPackViewModel> PackList { get; private set; }

        public StatisticsViewModel QueriedStatistics { get; private set; }

        /// <summary>
        /// 0-based index of the selected pack in PackList.
        /// </summary>
        public int SelectedPackIndex
        {
            get { return selectedPackIndex; }
            set
            {
                // No range check; an index outside PackList is kept and only fails on the next
                // read of SelectedBatteryPack.
                if (selectedPackIndex == value) { return; }
                selectedPackIndex = value;
                RaisePropertyChanged(SelectedPackIndexPropertyName);
                // SelectedBatteryPack is computed from the index, so this notification is what
                // makes views bound to it read the new pack.
                RaisePropertyChanged(SelectedBatteryPackPropertyName);
            }
        }

        public BatteryPackViewModel SelectedBatteryPack
        {
            // Throws ArgumentOutOfRangeException when SelectedPackIndex is negative or not less
            // than PackList.Count.
            get { return PackList[SelectedPackIndex]; }
        }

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

        public const string NumberOfPacksPropertyName = "NumberOfPacks";
        private int numberOfPacks;

        /// <summary>
        /// How many packs of PackList the string has in use.
        /// </summary>
        public int NumberOfPacks
        {
            get { return numberOfPacks; }
            set
            {
                // The count is stored as given; a value larger than PackList.Count is accepted
                // here.
                if (numberOfPacks == value) { return; }
                numberOfPacks = value;
                RaisePropertyChanged(NumberOfPacksPropertyName);
            }
        }

        public const string StringPowerControlSelectedIndexPropertyName = "StringPowerControlSelectedIndex";
        private int stringPowerControlSelectedIndex;

        /// <summary>
        /// The power control choice that SetStringPowerCommand sends for this string.
        /// </summary>
        public int StringPowerControlSelectedIndex
        {
            get { return stringPowerControlSelectedIndex; }
            set
            {
                // Starts at 0, the first choice, until another index is set.
                if (stringPowerControlSelectedIndex == value) { return; }
                stringPowerControlSelectedIndex = value;
                RaisePropertyChanged(StringPowerControlSelectedIndexPropertyName);
            }
        }

        /// <summary>
        /// These targets belong to this string alone; BatteryArrayViewModel keeps its own
        /// TargetVoltage and TargetSoc for the whole array.
        /// </summary>
        public const string TargetVoltagePropertyName = "TargetVoltage";
        private ushort? targetVoltage;

        public ushort? TargetVoltage
        {
            get { return targetVoltage; }
            set
            {
                if (targetVoltage == value) { return; }
                targetVoltage = value;
                RaisePropertyChanged(TargetVoltagePropertyName);
            }
        }

        public const string TargetSocPropertyName = "TargetSoc";
        private ushort? targetSoc;

        public ushort? TargetSoc
        {
            get { return targetSoc; }
            set
            {
                if (targetSoc == value) { return; }
                targetSoc = value;
                RaisePropertyChanged(TargetSocPropertyName);
            }
        }

        public const string StringCurrentPropertyName = "StringCurrent";
        /// <summary>
        /// Signed, unlike the other 16-bit readings here, so it can hold negative values down to
        /// -32768.
        /// </summary>
        private short? stringCurrent;

        public short? StringCurrent
        {
            get { return stringCurrent; }
            set
            {
                if (stringCurrent == value) { return; }
                stringCurrent = value;
                RaisePropertyChanged(StringCurrentPropertyName);
            }
        }

        /// <summary>
        /// Like the other nullable readings, it starts null; 0 is a real value that differs from
        /// null, so setting 0 on a new string raises PropertyChanged.
        /// </summary>
        public const string BatterySocPropertyName = "BatterySoc";
        private ushort? batterySoc;

        public ushort? BatterySoc
        {
            get { return batterySoc; }
            set
            {
                if (batterySoc == value) { return; }
                batterySoc = value;
                RaisePropertyChanged(BatterySocPropertyName);
            }
        }

        public const string BatteryCapacityAhPropertyName = "BatteryCapacityAh";
        private ushort? batteryCapacityAh;

        public ushort? BatteryCapacityAh
        {
            get { return batteryCapacityAh; }
            set
            {
                if (batteryCapacityAh == value) { return; }
                batteryCapacityAh = value;
                RaisePropertyChanged(BatteryCapacityAhPropertyName);
            }
        }

        public const string PositiveContactorPropertyName = "PositiveContactor";
        private bool positiveContactor;

        public bool PositiveContactor
        {
            get { return positiveContactor; }
            set
            {
                if (positiveContactor == value) { return; }
                positiveContactor = value;
                RaisePropertyChanged(PositiveContactorPropertyName);
            }
        }

        public const string NegativeContactorPropertyName = "NegativeContactor";
        private bool negativeContactor;

        public bool NegativeContactor
        {
            get { return negativeContactor; }
            set
            {
                if (negativeContactor == value) { return; }
                negativeContactor = value;
                RaisePropertyChanged(NegativeContactorPropertyName);
            }
        }

        public const string StringVoltagePropertyName = "StringVoltage";
        private ushort? stringVoltage;

        public ushort? StringVoltage
        {
            get { return stringVoltage; }
            set
            {
                if (stringVoltage == value) { return; }
                stringVoltage = value;
                RaisePropertyChanged(StringVoltagePropertyName);
            }
        }

        public const string MaxCellTempRisePropertyName = "MaxCellTempRise";
        private ushort? maxCellTempRise;

        public ushort? MaxCellTempRise
        {
            get { return maxCellTempRise; }
            set
            {
                if (maxCellTempRise == value) { return; }
                maxCellTempRise = value;
                RaisePropertyChanged(MaxCellTempRisePropertyName);
            }
        }

        public const string EnergyStoredPropertyName = "EnergyStored";
        private ushort? energyStored;

        public ushort? EnergyStored
        {
            get { return energyStored; }
            set
            {
                if (energyStored == value) { return; }
                energyStored = value;
                RaisePropertyChanged(EnergyStoredPropertyName);
            }
        }

        public const string BatteryStringStatePropertyName = "BatteryStringState";
        /// <summary>
        /// State and mode both start at their enum's zero value and are held separately; setting
        /// one never changes the other.
        /// </summary>
        private StringState batteryStringState;

        public StringState BatteryStringState
        {
            get { return batteryStringState; }
            set
            {
                if (batteryStringState == value) { return; }
                batteryStringState = value;
                RaisePropertyChanged(BatteryStringStatePropertyName);
            }
        }

        public const string BatteryStringModePropertyName = "BatteryStringMode";
        private StringMode batteryStringMode;

        public StringMode BatteryStringMode
        {
            get { return batteryStringMode; }
            set
            {
                if (batteryStringMode == value) { return; }
                batteryStringMode = value;
                RaisePropertyChanged(BatteryStringModePropertyName);
            }
        }

        public const string AlarmAmountPropertyName = "AlarmAmount";
        /// <summary>
        /// The three counts start null, so a view can tell a count that was never set from a count
        /// of 0.
        /// </summary>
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
    }
}
