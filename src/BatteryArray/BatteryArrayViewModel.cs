/*
 * Models the whole battery array as a tree: the constructor builds every BatteryStringViewModel,
 * and each string builds its own BatteryPackViewModel objects, so the array holds all strings and
 * packs for its lifetime. SelectedStringIndex picks one string out of StringList, and
 * SelectedBatteryString looks it up on every read, so the two always agree. The remaining
 * properties hold array-wide values. Every setter raises PropertyChanged only when the stored
 * value actually changes, so re-setting the same value does not refresh bindings.
 */
using System.Collections.ObjectModel;
using BatteryArraySimulator.ViewModel;
using GalaSoft.MvvmLight;

namespace ViewModel
{
    /// <summary>
    /// The battery array: its strings, the selected string and the values that the simulator
    /// sends for the whole array.
    /// </summary>
    public class BatteryArrayViewModel : ViewModelBase
    {
        /// <summary>
        /// Both names are raised from the SelectedStringIndex setter; each string must equal its
        /// property name exactly, or bound views stop updating.
        /// </summary>
        public const string SelectedStringIndexPropertyName = "SelectedStringIndex";
        public const string SelectedBatteryStringPropertyName = "SelectedBatteryString";

        /// <summary>
        /// Starts at 0, so a new array selects the first string; with stringAmount 0, reading
        /// SelectedBatteryString throws because StringList is empty.
        /// </summary>
        private int selectedStringIndex;

        /// <summary>
        /// Builds stringAmount strings of packAmount packs each, numberOfPacks of them in use.
        /// </summary>
        public BatteryArrayViewModel(int stringAmount, int packAmount, int numberOfPacks)
        {
            AlarmWarningThresholdVm = new AlarmWarningThresholdViewModel();
            StringList = new ObservableCollection<BatteryStringViewModel>();
            // The loop index becomes each string's StringNumber, so strings are numbered 0 to
            // stringAmount - 1 in list order, and every string gets the same packAmount and
            // numberOfPacks.
            for (int i = 0; i < stringAmount; i++)
            {
                StringList.Add(new BatteryStringViewModel(i, packAmount, numberOfPacks));
            }
        }

        public ObservableCollection<BatteryStringViewModel> StringList { get; private set; }

        public AlarmWarningThresholdViewModel AlarmWarningThresholdVm { get; private set; }

        /// <summary>
        /// 0-based index of the selected string in StringList.
        /// </summary>
        public int SelectedStringIndex
        {
            get { return selectedStringIndex; }
            set
            {
                // No range check is made here; a value outside StringList is stored and only fails
                // when SelectedBatteryString is next read.
                if (selectedStringIndex == value) { return; }
                selectedStringIndex = value;
                RaisePropertyChanged(SelectedStringIndexPropertyName);
                // SelectedBatteryString has no setter or field of its own, so this second
                // notification is what tells views bound to it that the selected string changed.
                RaisePropertyChanged(SelectedBatteryStringPropertyName);
            }
        }

        public BatteryStringViewModel SelectedBatteryString
        {
            // Indexes StringList directly, so an index below 0 or not less than StringList.Count
            // throws ArgumentOutOfRangeException.
            get { return StringList[SelectedStringIndex]; }
        }

        public const string AhPropertyName = "Ah";
        private ushort? ah;

        public ushort? Ah
        {
            get { return ah; }
            set
            {
                // Nullable comparison: null equals only null, so going from null to 0 counts as a
                // change and raises PropertyChanged, while setting the same number twice does not.
                if (ah == value) { return; }
                ah = value;
                RaisePropertyChanged(AhPropertyName);
            }
        }

        public const string StoredEnergyKwhPropertyName = "StoredEnergyKwh";
        private ushort? storedEnergyKwh;

        public ushort? StoredEnergyKwh
        {
            get { return storedEnergyKwh; }
            set
            {
                if (storedEnergyKwh == value) { return; }
                storedEnergyKwh = value;
                RaisePropertyChanged(StoredEnergyKwhPropertyName);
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

        public const string BatteryArrayModePropertyName = "BatteryArrayMode";
        /// <summary>
        /// Starts at the enum's zero value until first set.
        /// </summary>
        private StringMode batteryArrayMode;

        /// <summary>
        /// The mode that the PCS status frame reports.
        /// </summary>
        public StringMode BatteryArrayMode
        {
            get { return batteryArrayMode; }
            set
            {
                if (batteryArrayMode == value) { return; }
                batteryArrayMode = value;
                RaisePropertyChanged(BatteryArrayModePropertyName);
            }
        }
    }
}
