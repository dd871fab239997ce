using System;
using CanMessage;
using System.Collections.ObjectModel;
using BatteryArraySimulator.ViewModel;


namespace BatteryArraySimulator.Interface
{
    /// <summary>
    /// IConfigDataService calling function is defined here.
    /// This file defines which function ConfigDataService has to implement.
    /// </summary>
    interface IConfigDataService
    {
        /// <summary>
        /// Builds the array message view models from the configuration file at the given path.
        /// </summary>
        ObservableCollection<ArrayMessageViewModel> GetString2ArrayMessageListViewModel(String filePath);
        /// <summary>
        /// Reads the messages to be sent automatically from the configuration file at the given
        /// path.
        /// </summary>
        ObservableCollection<Message> GetAutoSendMessageList(String filePath);
    }
}
