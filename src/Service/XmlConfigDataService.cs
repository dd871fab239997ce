/*
 * Parses the simulator's XML configuration into view-model and CAN message collections. Each
 * method loads the whole file with XDocument.Load and builds one item for each matching element. A
 * load failure reaches the caller, while an element that fails to convert is dropped. Each call
 * returns a new collection, in document order.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;

using BatteryArraySimulator.Interface;
using BatteryArraySimulator.ViewModel;
using CanMessage;


namespace BatteryArraySimulator.Service
{
    class XmlConfigDataService : IConfigDataService
    {
        public ObservableCollection<ArrayMessageViewModel> GetString2ArrayMessageListViewModel(string filePath)
        {

            ObservableCollection<ArrayMessageViewModel> arrayMessageList = new ObservableCollection<ArrayMessageViewModel>();

            XDocument doc = XDocument.Load(filePath);

            // Descendants matches at any depth, so ArrayMessage elements do not have to be direct
            // children of the root.
            var arrayMessages = doc.Descendants("ArrayMessage");

            foreach (var arrayMessage in arrayMessages)
            {
                try
                {
                    // A missing child makes Element return null, so .Value throws. A group name
                    // that is not a MessageGroupId member makes Enum.Parse throw, and the match is
                    // case-sensitive because ignoreCase is false. A non-integer DataLength makes
                    // int.Parse throw. In each case only this element is skipped.
                    ArrayMessageViewModel arrayMessageVm = new ArrayMessageViewModel()
                    {
                        MessageName = arrayMessage.Element("MessageName").Value,
                        MessageGroupId = (byte)Enum.Parse(typeof(MessageGroupId), arrayMessage.Element("MessageGroupId").Value, false),
                        DataLength = int.Parse(arrayMessage.Element("DataLength").Value),
                        DisplayedMessageName = arrayMessage.Element("DisplayedMessageName").Value
                    };

                    arrayMessageList.Add(arrayMessageVm);
                }
                catch
                {
                }
            }
            return arrayMessageList;
        }

        public ObservableCollection<Message> GetAutoSendMessageList(string filePath)
        {
            ObservableCollection<Message> autoSendMessageList = new ObservableCollection<Message>();

            XDocument doc = XDocument.Load(filePath);

            var autoSendMessages = doc.Descendants("AutoMessage");

            foreach (var autoSendMessage in autoSendMessages)
            {
                try
                {
                    // Every auto message gets the same group, device type, zero device id and zero
                    // data length. Only MessageId comes from the file, by parsing MessageName as a
                    // case-sensitive StringMessageId name; an unknown name skips the element.
                    Message autoSendMsg= new Message()
                    {
                        MessageGroupId =(byte)MessageGroupId.FromArray,
                        DeviceTypeId = (byte)DataSource.BatteryArray,
                        DeviceId = 0,
                        MessageId = (byte)Enum.Parse(typeof(StringMessageId), autoSendMessage.Element("MessageName").Value, false),
                        DataLength = 0,
                        RemoteFlag=0,
                    };

                    autoSendMessageList.Add(autoSendMsg);
                }
                catch
                {
                }
            }
            return autoSendMessageList;
        }


    }
}
