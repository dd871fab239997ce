/*
 * Loads the array message list and the auto-send message list from
 * Configuration\ArrayMessages.xml, parsing each through a new XmlConfigDataService. Each method
 * calls its callback once, before returning: either with the parsed collection and a null error,
 * or with a null collection and the caught exception. The two lists come from different elements
 * of the same file.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;

using BatteryArraySimulator.Interface;
using CanMessage;
using BatteryArraySimulator.ViewModel;

namespace BatteryArraySimulator.Service
{
    class MainDataService : IMainDataService
    {
        public void GetArrayMessageList(Action<ObservableCollection<ArrayMessageViewModel>, Exception> callback)
        {
            IConfigDataService configDataService = new XmlConfigDataService();
            // The path is resolved against the process's current working directory, not the folder
            // of the executable.
            string filePath = Path.Combine(Environment.CurrentDirectory, @"Configuration\ArrayMessages.xml");

            // A missing or malformed file throws from XDocument.Load here; the failure goes to the
            // callback's error argument.
            ObservableCollection<ArrayMessageViewModel> itemList;
            try
            {
                itemList = configDataService.GetString2ArrayMessageListViewModel(filePath);
            }
            catch (Exception e)
            {
                callback(null, e);
                // Returning here stops the success callback below from also running with an
                // unassigned list.
                return;
            }

            callback(itemList, null);
        }

        public void GetAutoSendMessageList(Action<ObservableCollection<Message>, Exception> callback)
        {
            IConfigDataService configDataService = new XmlConfigDataService();
            string filePath = Path.Combine(Environment.CurrentDirectory, @"Configuration\ArrayMessages.xml");

            ObservableCollection<Message> itemList;
            try
            {
                itemList = configDataService.GetAutoSendMessageList(filePath);
            }
            catch (Exception e)
            {
                // As above, the callback receives either a list or an exception, never both.
                callback(null, e);
                return;
            }

            callback(itemList, null);
        }
    }
}
