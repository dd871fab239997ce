using System.Collections.ObjectModel;
using System.Linq;
using CanMessage;
using GalaSoft.MvvmLight;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// The string alarm display: one row for each alarm that has been reported, with one flag for
    /// each of the string's 22 packs.
    /// </summary>
    public class StringAweViewModel : ViewModelBase
    {
        public StringAweViewModel()
        {
            AlarmList = new ObservableCollection<AlarmItemViewModel>();
        }

        public ObservableCollection<AlarmItemViewModel> AlarmList { get; private set; }

        /// <summary>
        /// Sets or clears the pack's flag in the alarm's row, adding the row the first time.
        /// </summary>
        public void ProcessAwes(AlarmWarningMessage awe)
        {
            string alarmName = awe.GroupId.ToString();
            AlarmItemViewModel alarmItem = AlarmList.FirstOrDefault(item => item.AlarmName == alarmName);
            if (alarmItem == null)
            {
                alarmItem = new AlarmItemViewModel { AlarmName = alarmName };
                AlarmList.Add(alarmItem);
            }

            if ((awe.PackNumber >= 1) && (awe.PackNumber <= alarmItem.IsAlarmSetList.Count))
            {
                alarmItem.IsAlarmSetList[awe.PackNumber - 1].IsAlarmSet = awe.IsSet;
            }
        }
    }
}
