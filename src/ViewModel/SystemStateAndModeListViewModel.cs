using System;
using GalaSoft.MvvmLight;
using ViewModel;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// The states and modes that the view offers for choice.
    /// </summary>
    public class SystemStateAndModeListViewModel : ViewModelBase
    {
        public Array StateList
        {
            get { return Enum.GetValues(typeof(StringState)); }
        }

        public Array ModeList
        {
            get { return Enum.GetValues(typeof(StringMode)); }
        }
    }
}
