using GalaSoft.MvvmLight;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// One alarm on/off flag; assigning an unchanged value raises no notification.
    /// </summary>
    public class IsAlarmSetViewModel : ViewModelBase
    {

        /// <summary>
        /// The <see cref="IsAlarmSet" /> property's name.
        /// </summary>
        public const string IsAlarmSetPropertyName = "IsAlarmSet";

        private bool isAlarmSet = false;

        /// <summary>
        /// Sets and gets the IsAlarmSet property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsAlarmSet
        {
            get
            {
                return isAlarmSet;
            }

            set
            {
                if (isAlarmSet == value)
                {
                    return;
                }

                isAlarmSet = value;
                RaisePropertyChanged(IsAlarmSetPropertyName);
            }
        }
    }
}
