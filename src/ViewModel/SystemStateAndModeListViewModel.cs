using System;
using GalaSoft.MvvmLight;
using ViewModel;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// The modes that the view offers for the array mode.
    /// </summary>
    public class SystemStateAndModeListViewModel : ViewModelBase
    {
        public Array ModeList
        {
            get { return Enum.GetValues(typeof(StringMode)); }
        }
    }
}
