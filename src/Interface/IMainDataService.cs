using System;
using CanMessage;
using System.Collections.ObjectModel;
using BatteryArraySimulator.ViewModel;


namespace BatteryArraySimulator.Interface
{
    /// <summary>
    /// IMainDataService calling function is defined here.
    /// This file defines which function MainDataService has to implement.
    /// </summary>
    public interface IMainDataService
    {
        /// <summary>
        /// Delivers the array messages or the failure to the callback instead of returning them.
        /// </summary>
        void GetArrayMessageList(Action<ObservableCollection<ArrayMessageViewModel>, Exception> callback);
        /// <summary>
        /// Delivers the auto-send messages or the failure to the callback instead of returning
        /// them.
        /// </summary>
        void GetAutoSendMessageList(Action<ObservableCollection<Message>, Exception> callback);
    }
}
