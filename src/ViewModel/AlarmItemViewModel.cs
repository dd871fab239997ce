using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// One alarm row; the constructor fills IsAlarmSetList with 22 flags that all start cleared.
    /// </summary>
    public class AlarmItemViewModel : ViewModelBase
    {

        /// <summary>
        /// The <see cref="AlarmName" /> property's name.
        /// </summary>
        public const string AlarmNamePropertyName = "AlarmName";

        private string alarmName = null;

        /// <summary>
        /// Sets and gets the AlarmName property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string AlarmName
        {
            get
            {
                return alarmName;
            }

            set
            {
                if (alarmName == value)
                {
                    return;
                }

                alarmName = value;
                RaisePropertyChanged(AlarmNamePropertyName);
            }
        }

        /// <summary>
        /// Replacing the whole list raises PropertyChanged; adding or removing flags raises only
        /// the collection's own change events.
        /// </summary>
        public const string IsAlarmSetListPropertyName = "IsAlarmSetList";

        private ObservableCollection<IsAlarmSetViewModel> isAlarmSetList = new ObservableCollection<IsAlarmSetViewModel>();

        /// <summary>
        /// Sets and gets the IsAlarmSetList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<IsAlarmSetViewModel> IsAlarmSetList
        {
            get
            {
                return isAlarmSetList;
            }

            set
            {
                if (isAlarmSetList == value)
                {
                    return;
                }

                isAlarmSetList = value;
                RaisePropertyChanged(IsAlarmSetListPropertyName);
            }
        }

        public AlarmItemViewModel() 
        {
            // Bindings that index into the list expect exactly 22 entries, numbered 0 to 21.
            for (int i =0; i<22; ++i)
            {
                IsAlarmSetViewModel cell = new IsAlarmSetViewModel();

                IsAlarmSetList.Add(cell);
                
            }


           
        }
    }
}
