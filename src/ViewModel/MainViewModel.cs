/*
 * Runs the simulator's main window: it loads the message definitions, opens the recording
 * databases and starts three background polling loops, one each for USB-CAN channel 1, USB-CAN
 * channel 2 and ADVCAN channel 1. Each loop reads a frame, interprets it through
 * MessageInterpreter, writes the values into the battery array view models, logs the frame
 * newest-first, and from time to time drains its channel's send queue. Frames from UI commands,
 * the timed query, target and PCS-status sends, and the acknowledgements only reach the bus by
 * being added to a channel's SendMessageList. The USB-CAN channel 1 and ADVCAN loops share the
 * same timing counters and pack-query cursor. Recorded frames go into Access files copied from
 * templates, a new file starts at 20000 records, and files that recorded nothing are deleted when
 * the location changes or on cleanup.
 */
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using BatteryArraySimulator.Interface;
using CanBusMessage;
using CanBusMessage.AdvCan;
using CanMessage;
using DatabaseProcess;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Interpreter;
using ViewModel;

namespace BatteryArraySimulator.ViewModel
{
    /// <summary>
    /// Main window view model. The constructor does all the setup and starts the loops. Cleanup has
    /// to run at shutdown for recording files that stayed empty to be removed.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Property names passed to RaisePropertyChanged by the matching setters. A binding only
        /// refreshes when the string equals the property's name exactly.
        /// </summary>
        public const string TitlePropertyName = "Title";

        public const string AutoSendMessageListPropertyName = "AutoSendMessageList";

        public const string ArrayMessageListPropertyName = "ArrayMessageList";

        public const string BatteryArrayVmPropertyName = "BatteryArrayVm";
        public const string UsbCanVmPropertyName = "UsbCanVm";
        public const string AdvCanVmPropertyName = "AdvCanVm";

        public const string StateModeListVmPropertyName = "StateModeListVm";

        public const string ReceivedMessagePropertyName = "ReceivedMessage";

        public const string SentMessagePropertyName = "SentMessage";

        public const string StringAweVmPropertyName = "StringAweVm";

        public const string GlobalSettingVmPropertyName = "GlobalSettingVm";

        public const string DatabaseSettingVmPropertyName = "DatabaseSettingVm";

        private string title;

        /// <summary>
        /// Query templates sent on each auto-query round. Each entry is copied before StringId and
        /// DeviceId are filled in, so the stored templates keep their own header fields.
        /// </summary>
        private ObservableCollection<Message> autoSendMessageList;

        /// <summary>
        /// Items for sending single array messages. In the constructor each item gets a command
        /// that leads to ExecuteSendArrayMsgCommand.
        /// </summary>
        private ObservableCollection<ArrayMessageViewModel> arrayMessageList;

        /// <summary>
        /// Shared model of strings and packs. Received frames are written into it at
        /// StringList[StringId − 1] and PackList[DeviceId − 1]. Outgoing frames read their targets,
        /// thresholds and contactor flags from it.
        /// </summary>
        private BatteryArrayViewModel batteryArrayVm = new BatteryArrayViewModel(9, 22, 16);

        /// <summary>
        /// Adapter view models. Each channel's SendMessageList is the outgoing queue that the
        /// polling loops drain.
        /// </summary>
        private UsbCanViewModel usbCanVm         = new UsbCanViewModel();
        private AdvCanViewModel advCanVm         = new AdvCanViewModel();

        private SystemStateAndModeListViewModel stateModeListVm = new SystemStateAndModeListViewModel();

        /// <summary>
        /// Log of received frames, newest at index 0 and capped at 1000 entries. The loops only
        /// change it through the UI dispatcher.
        /// </summary>
        private ObservableCollection<DisplayCanMessageViewModel> receivedMessage = new ObservableCollection<DisplayCanMessageViewModel>();

        /// <summary>
        /// Log of frames sent successfully, kept newest-first and capped at 1000 like the received
        /// log.
        /// </summary>
        private ObservableCollection<DisplayCanMessageViewModel> sentMessage     = new ObservableCollection<DisplayCanMessageViewModel>();

        private StringAweViewModel stringAweVm = new StringAweViewModel();

        private GlobalSettingViewModel globalSettingVm = new GlobalSettingViewModel();

         private DatabaseSettingViewModel databaseSettingVm = new DatabaseSettingViewModel();

        /// <summary>
        /// Created lazily by their property getters and then reused.
        /// </summary>
        private RelayCommand clearReceivedMsgCommand;
        private RelayCommand clearSentMsgCommand;
        private RelayCommand setStringPowerCommand;

        /// <summary>
        /// Pass counters for the timed sends. A loop pass sleeps 10 ms, so a threshold of 100 is
        /// about one second. Each counter starts at or above its threshold (300, 100, 100), so the
        /// first query, target and PCS-status frames go out on the first pass that has the option
        /// enabled.
        /// </summary>
        private int generateMessageCounter1 = 300;
        /// <summary>
        /// Counts passes between send-queue drains. It is shared by the USB-CAN channel 1 and
        /// ADVCAN loops.
        /// </summary>
        private int sendMsgCounter1;
        private int autoSendTargetValueCounter = 100;
        private int autoSendPcsStatusCounter = 100;
        /// <summary>
        /// Records written to the current file of each recording type. CreateNewDbFile sets a
        /// counter back to zero. Reaching 20000 starts a new file, and a value of zero at cleanup
        /// marks that file for deletion.
        /// </summary>
        private int aweMsgsCounter;
        private int dataMsgsCounter;
        private int cellValuesMsgCounter;
        private int hlaValuesMsgCounter;

        /// <summary>
        /// One handle per recording type. CreateNewDbFile points each one at a newly copied file,
        /// and DeleteEmptyDatabaseFiles reads the file path back out of its connection string.
        /// </summary>
        readonly ArrayDatabase arrayAweMsgDb = new ArrayDatabase();
        readonly ArrayDatabase arrayDataMsgDb = new ArrayDatabase();
        readonly ArrayDatabase cellValuesDb = new ArrayDatabase();
        readonly ArrayDatabase hlaValuesDb = new ArrayDatabase();
        /// <summary>
        /// Source of the history segment tables, read once at startup from the program's
        /// Configuration folder.
        /// </summary>
        readonly HistoryDatabase historyDb = new HistoryDatabase();

        /// <summary>
        /// Pack number used by per-pack queries. It moves on once per query round and goes back to
        /// 1 after passing the selected string's pack count, so with 3 packs the rounds ask packs
        /// 1, 2, 3, 1 and so on. It is 0 only before the first round.
        /// </summary>
        byte queryingBatteryPackNum = 0;

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel(IMainDataService dataService)
        {
            // Loads the array message definitions. On failure an error box is shown, the list
            // stays unset, and the command wiring below is skipped.
            dataService.GetArrayMessageList((item, error) =>
            {
                if (error != null)
                {
                    MessageBox.Show("Failed to load Configuration\\ArrayMessages.xml! " + error.Message, "Error:", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else
                    ArrayMessageList = item;
            });
            // Falls back to an empty list so the auto-query rounds loop over nothing instead of
            // hitting null.
            dataService.GetAutoSendMessageList((item, error) =>
            {
                if (error != null)
                {
                    // The same file failed above and is reported there; no queries are sent.
                    AutoSendMessageList = new ObservableCollection<Message>();
                }
                else
                    AutoSendMessageList = item;
            });

            //Initialize CAN connection
            UsbCanVm.Channel1.BaudrateIndex = 7;//500kbps
            UsbCanVm.Channel2.BaudrateIndex = 7;//500kbps

            // Each item gets itself as the command parameter. A click then passes the item whose
            // name and length are used to build the frame.
            if ((ArrayMessageList != null) && (ArrayMessageList.Count > 0))
            {
                foreach (var item in ArrayMessageList)
                {
                    item.SendMessageCmdParameter = item;
                    item.SendMessageCommand = new RelayCommand<ArrayMessageViewModel>(ExecuteSendArrayMsgCommand);
                }
            }

            // The window caption includes the executing assembly's version number.
            Title = "Battery Array Simulator  Version:" + Assembly.GetExecutingAssembly().GetName().Version;

            // Listens for the notification sent with this token. The handler moves recording to
            // the newly chosen folder.
            Messenger.Default.Register<DatabaseSettingViewModel>(this, "DatabaseLocationChanged", DatabaseLocationChangedProcess);

            // These nullable values start at 0, so the frames built from them carry zeros instead
            // of leaving those bytes unwritten.
            batteryArrayVm.Ah = 0;
            batteryArrayVm.StoredEnergyKwh = 0;
            batteryArrayVm.TargetSoc = 0;

            //Get Database directory for testing data and records.
            DatabaseSettingVm.DatabaseLocation = ConfigurationManager.AppSettings["DatabasePath"];
            // An empty setting falls back to the program folder. Subfolder names are appended to
            // this path directly, so the path has to end with a path separator.
            if (DatabaseSettingVm.DatabaseLocation == "")
            {
                DatabaseSettingVm.DatabaseLocation = AppDomain.CurrentDomain.BaseDirectory;
            }

            //Initialize pack view model if needed
            foreach (var stringVm in BatteryArrayVm.StringList)
            {
                foreach (var bpVm in stringVm.PackList)
                {
                    bpVm.IsInitialized = true;
                }
                stringVm.IsInitialized = true;//avoid generating temporary values on Ui.
            }

            // Opens one new recording file per type. DatabaseLocation must already be set, because
            // the target folders are built from it.
            CreateNewDbFile("Data");
            CreateNewDbFile("Awe");
            CreateNewDbFile("CellValues");
            CreateNewDbFile("HlaValues");

            // The history segment definitions come from a fixed file in the program's
            // Configuration folder, not from the recording location.
            historyDb.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + AppDomain.CurrentDomain.BaseDirectory +
                                         "Configuration\\HistorySegments.mdb";
            // Segments are loaded into every pack before the start indexes are computed.
            InitializeHistorySegments();
            InitHistoryStartIndex();

            // The polling loops start last, after the lists, databases and history are ready. They
            // are background threads, so they end with the process and are never stopped
            // explicitly.
            Thread processMsgCan1 = new Thread(ProcessMessage4CanBus1);
            processMsgCan1.IsBackground = true;
            processMsgCan1.Start();

            Thread processMsgCan2 = new Thread(ProcessMessage4CanBus2);
            processMsgCan2.IsBackground = true;
            processMsgCan2.Start();

            // The ADVCAN loop takes an object parameter that Start() leaves null.
            Thread processAdvCan = new Thread(ProcessMessage4AdvCanBus1);
            processAdvCan.IsBackground = true;
            processAdvCan.Start();

        }

        /// <summary>
        /// Window caption. Setting the same text again raises no change notification.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                if (title == value)
                {
                    return;
                }

                title = value;
                RaisePropertyChanged(TitlePropertyName);
            }
        }

        /// <summary>
        /// The loops read the backing field on every query round, so a replacement list is used
        /// from the next round on.
        /// </summary>
        public ObservableCollection<Message> AutoSendMessageList
        {
            get
            {
                return autoSendMessageList;
            }

            set
            {
                if (autoSendMessageList == value)
                {
                    return;
                }

                autoSendMessageList = value;
                RaisePropertyChanged(AutoSendMessageListPropertyName);
            }
        }

        /// <summary>
        /// Replaced once from the data service. Items added to it later get no send command wired.
        /// </summary>
        public ObservableCollection<ArrayMessageViewModel> ArrayMessageList
        {
            get
            {
                return arrayMessageList;
            }

            set
            {
                if (arrayMessageList == value)
                {
                    return;
                }

                arrayMessageList = value;
                RaisePropertyChanged(ArrayMessageListPropertyName);
            }
        }

        /// <summary>
        /// Most code in this class uses the backing field, so a replacement through this setter is
        /// seen by the field users and the property users alike.
        /// </summary>
        public BatteryArrayViewModel BatteryArrayVm
        {
            get
            {
                return batteryArrayVm;
            }

            set
            {
                if (batteryArrayVm == value)
                {
                    return;
                }

                batteryArrayVm = value;
                RaisePropertyChanged(BatteryArrayVmPropertyName);
            }
        }

        /// <summary>
        /// Holds both USB-CAN channels: their open flags, counters and send queues, plus the
        /// receive and send calls indexed 0 and 1.
        /// </summary>
        public UsbCanViewModel UsbCanVm
        {
            get
            {
                return usbCanVm;
            }

            set
            {
                if (usbCanVm == value)
                {
                    return;
                }

                usbCanVm = value;
                RaisePropertyChanged(UsbCanVmPropertyName);
            }
        }

        /// <summary>
        /// Holds the ADVCAN channels. Only Channel1 is polled, but the clear commands reset the
        /// counters of both.
        /// </summary>
        public AdvCanViewModel AdvCanVm
        {
            get
            {
                return advCanVm;
            }

            set
            {
                if (advCanVm == value)
                {
                    return;
                }

                advCanVm = value;
                RaisePropertyChanged(AdvCanVmPropertyName);
            }
        }

        public SystemStateAndModeListViewModel StateModeListVm
        {
            get
            {
                return stateModeListVm;
            }

            set
            {
                if (stateModeListVm == value)
                {
                    return;
                }

                stateModeListVm = value;
                RaisePropertyChanged(StateModeListVmPropertyName);
            }
        }

        /// <summary>
        /// The loops insert into whatever collection this holds when their UI callback runs, so a
        /// replacement receives later frames.
        /// </summary>
        public ObservableCollection<DisplayCanMessageViewModel> ReceivedMessage
        {
            get
            {
                return receivedMessage;
            }

            set
            {
                if (receivedMessage == value)
                {
                    return;
                }

                receivedMessage = value;
                RaisePropertyChanged(ReceivedMessagePropertyName);
            }
        }

        /// <summary>
        /// Filled by the three send paths, and only after the adapter has accepted the frame.
        /// </summary>
        public ObservableCollection<DisplayCanMessageViewModel> SentMessage
        {
            get
            {
                return sentMessage;
            }

            set
            {
                if (sentMessage == value)
                {
                    return;
                }

                sentMessage = value;
                RaisePropertyChanged(SentMessagePropertyName);
            }
        }

        /// <summary>
        /// Receives alarm and warning frames of three groups, from received frames and from frames
        /// this program sends itself.
        /// </summary>
        public StringAweViewModel StringAweVm
        {
            get
            {
                return stringAweVm;
            }

            set
            {
                if (stringAweVm == value)
                {
                    return;
                }

                stringAweVm = value;
                RaisePropertyChanged(StringAweVmPropertyName);
            }
        }

        /// <summary>
        /// Options the loops read on their passes: listening mode, the three auto-send switches and
        /// the three saving switches.
        /// </summary>
        public GlobalSettingViewModel GlobalSettingVm
        {
            get
            {
                return globalSettingVm;
            }

            set
            {
                if (globalSettingVm == value)
                {
                    return;
                }

                globalSettingVm = value;
                RaisePropertyChanged(GlobalSettingVmPropertyName);
            }
        }

        /// <summary>
        /// DatabaseLocation here is the folder under which CreateNewDbFile creates its record
        /// subfolders.
        /// </summary>
        public DatabaseSettingViewModel DatabaseSettingVm
        {
            get
            {
                return databaseSettingVm;
            }

            set
            {
                if (databaseSettingVm == value)
                {
                    return;
                }

                databaseSettingVm = value;
                RaisePropertyChanged(DatabaseSettingVmPropertyName);
            }
        }

        /// <summary>
        /// Created on first access and kept, so the binding always gets the same command object.
        /// </summary>
        public RelayCommand ClearReceivedMsgCommand
        {
            get
            {
                return clearReceivedMsgCommand
                    ?? (clearReceivedMsgCommand = new RelayCommand(ExecuteClearReceivedMsgCommand));
            }
        }

        /// <summary>
        /// Resets the receive counters of the selected adapter, then clears the log. If neither
        /// adapter is selected, only the log is cleared.
        /// </summary>
        private void ExecuteClearReceivedMsgCommand()
        {
            if (GlobalSettingVm.IsUsbcanSelected)
            {

                UsbCanVm.Channel1.ReceivedCounter = 0;
                UsbCanVm.Channel2.ReceivedCounter = 0;
            }
            else if (GlobalSettingVm.IsAdvcanSelected)
            {
                AdvCanVm.Channel2.ReceivedCounter = 0;
                AdvCanVm.Channel1.ReceivedCounter = 0;
            }
            // Runs on the UI thread, where the loops' queued insertions also run, so this clear is
            // ordered with them.
            ReceivedMessage.Clear();

        }

        /// <summary>
        /// Created on first access and kept.
        /// </summary>
        public RelayCommand ClearSentMsgCommand
        {
            get
            {
                return clearSentMsgCommand
                    ?? (clearSentMsgCommand = new RelayCommand(ExecuteClearSentMsgCommand));
            }
        }

        /// <summary>
        /// Resets the send counters of the selected adapter and clears the sent log. It does not
        /// touch the send queues.
        /// </summary>
        private void ExecuteClearSentMsgCommand()
        {
            if (GlobalSettingVm.IsUsbcanSelected)
            {
                UsbCanVm.Channel1.SentCounter = 0;
                UsbCanVm.Channel2.SentCounter = 0;
            }
            else if (GlobalSettingVm.IsAdvcanSelected)
            {
               AdvCanVm.Channel1.SentCounter = 0;
               AdvCanVm.Channel2.SentCounter = 0;
            }
            SentMessage.Clear();
        }

        /// <summary>
        /// Created on first access and kept.
        /// </summary>
        public RelayCommand SetStringPowerCommand
        {
            get
            {
                return setStringPowerCommand
                    ?? (setStringPowerCommand = new RelayCommand(ExecuteSetStringPowerCommand));
            }
        }

        /// <summary>
        /// Sends the per-string power-control choices as one 8-byte frame from the array. Nothing
        /// is queued in listening mode.
        /// </summary>
        private void ExecuteSetStringPowerCommand()
        {
            if (globalSettingVm.IsListeningMode == false)
            {
                // StringId and DeviceId are 0, and the message id is the fixed 0x06 of the
                // FromArray group.
                var canMessage = new Message(8)
                                     {
                                         DataLength = 8,
                                         MessageGroupId = (byte)MessageGroupId.FromArray,
                                         MessageId = 0x06,
                                         DeviceTypeId = (byte)DeviceTypeId.Awc,
                                         StringId = 0,
                                         DeviceId = 0,
                                         RemoteFlag = 0
                                     };
                // Bytes 0 and 1 are fixed at 1. The per-string values start at byte 2.
                canMessage.Data[0] = 1;
                canMessage.Data[1] = 1;
                for (int i = 0; (i < batteryArrayVm.StringList.Count) && (i + 2 < canMessage.Data.Length); i++)
                {
                    // Each string's power-control index goes in byte i+2. The frame has 8 bytes,
                    // so only the first six strings fit; the others are left out.
                    canMessage.Data[i+2] = (byte)batteryArrayVm.StringList[i].StringPowerControlSelectedIndex;
                }
                // Goes through AddMessageToSendList, so it only reaches an open USB-CAN channel.
                AddMessageToSendList(canMessage);
            }
        }

        /// <summary>
        /// Clean up some resources when program is closing.
        /// </summary>
        public override void Cleanup()
        {
            //Delete empty database files.
            DeleteEmptyDatabaseFiles();
            base.Cleanup();
        }

        /// <summary>
        /// Converts the message to a raw frame and queues it on USB-CAN channel 1 if that is open,
        /// otherwise on channel 2. With neither open, the message is dropped.
        /// </summary>
        private void AddMessageToSendList(Message message)
        {
            CanObj canObj = MessageInterpreter.GetRawMessage(message);
            
            if (UsbCanVm.Channel1.ChannelStatus)
            {
                UsbCanVm.Channel1.SendMessageList.Add(canObj);
            }
            else if (UsbCanVm.Channel2.ChannelStatus)
            {
                UsbCanVm.Channel2.SendMessageList.Add(canObj);
            }
        }

        /// <summary>
        /// The order matters. The connection strings still point at the old folder, so empty old
        /// files are deleted first. Then the new path is saved to the config file, and new files
        /// are created under the folder DatabaseSettingVm now holds.
        /// </summary>
        private void DatabaseLocationChangedProcess(DatabaseSettingViewModel obj)
        {
            //Delete empty database files.
            DeleteEmptyDatabaseFiles();

            AppSettingsSave("DatabasePath", obj.DatabaseLocation);

            //The database folder has been changed, so create new files in new folder.        
            CreateNewDbFile("Data");
            CreateNewDbFile("Awe");
            CreateNewDbFile("CellValues");
            CreateNewDbFile("HlaValues");
        }

        /// <summary>
        /// Writes one appSettings value back to the executable's config file. The key must already
        /// exist there. RefreshSection makes later AppSettings reads return the saved value rather
        /// than the cached one.
        /// </summary>
        private void AppSettingsSave(string strKey, string newValue)
        {
            var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            configFile.AppSettings.Settings[strKey].Value = newValue;
            configFile.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// Whether to clear unused database files.
        /// </summary>
        private void DeleteEmptyDatabaseFiles()
        {
            // One try covers all four deletes. An exception on one, such as a file still in use,
            // silently skips the ones after it.
            try
            {
                string fileName;
                if (cellValuesMsgCounter == 0)
                {
                   // The path is whatever follows "Data Source=": "Provider=…; Data
                   // Source=C:\Rec\a.mdb" gives "C:\Rec\a.mdb". If no file was ever assigned,
                   // IndexOf returns −1 and Substring throws into the catch.
                   fileName = cellValuesDb.ConnectionString.Substring(
                        cellValuesDb.ConnectionString.IndexOf("Data Source=")).Replace("Data Source=", "");
                   File.Delete(fileName);
                }

                if (hlaValuesMsgCounter == 0)
                {
                    fileName = hlaValuesDb.ConnectionString.Substring(
                         hlaValuesDb.ConnectionString.IndexOf("Data Source=")).Replace("Data Source=", "");
                    File.Delete(fileName);
                }

                if (dataMsgsCounter == 0)
                {
                   fileName = arrayDataMsgDb.ConnectionString.Substring(
                        arrayDataMsgDb.ConnectionString.IndexOf("Data Source=")).Replace("Data Source=", "");
                   File.Delete(fileName);
                }

                if (aweMsgsCounter == 0)
                {
                    fileName = arrayAweMsgDb.ConnectionString.Substring(
                         arrayAweMsgDb.ConnectionString.IndexOf("Data Source=")).Replace("Data Source=", "");
                    File.Delete(fileName);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Initialize history data assignments of packs on the UI;
        /// </summary>
        private void InitializeHistorySegments()
        {
            // All four tables are read before any pack is touched. A failed query leaves the packs
            // unchanged and shows one error box.
            try
            {
                string sqlStr = "SELECT * FROM Power ORDER BY ID ASC";
                DataTable powerTable = historyDb.Query(sqlStr);

                sqlStr = "SELECT * FROM Voltage ORDER BY ID ASC";
                DataTable voltageTable = historyDb.Query(sqlStr);

                sqlStr = "SELECT * FROM Temperature ORDER BY ID ASC";
                DataTable temperatureTable = historyDb.Query(sqlStr);

                sqlStr = "SELECT * FROM CurrentX ORDER BY ID ASC";
                DataTable currentTable = historyDb.Query(sqlStr);

                // Every pack receives the same four tables.
                foreach (var stringVm in BatteryArrayVm.StringList)
                {
                    foreach (var bpVm in stringVm.PackList)
                    {
                        bpVm.InitCurrentHistorySegments(currentTable);
                        bpVm.InitPowerHistorySegments(powerTable);
                        bpVm.InitTemperatureHistorySegments(temperatureTable);
                        bpVm.InitVoltageHistorySegments(voltageTable);
                    }
                }
            }
            catch
            {
                MessageBox.Show("Failed to inilialize history segments!", "Error:", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Called after InitializeHistorySegments in the constructor. Asks each pack of each string
        /// to compute its history index.
        /// </summary>
        private void InitHistoryStartIndex()
        {
            foreach (var stringVm in BatteryArrayVm.StringList)
            {
                foreach (var bpVm in stringVm.PackList)
                {
                    bpVm.UpdateHistoryIndexValue();
                }
            }
        }

        /// <summary>
        /// USB-CAN channel 1 loop: about one pass every 10 ms while the channel is open, a 20 ms
        /// wait otherwise. Each pass reads at most one frame. Every tenth pass drains the send
        /// queue, and the auto-send counters add query, target and PCS-status frames to the queue.
        /// </summary>
        private void ProcessMessage4CanBus1()
        {
            while (true)
            {
                if (UsbCanVm.Channel1.ChannelStatus)
                {
                    ReadMessageCan1();
                    sendMsgCounter1++;
                    // Every 10th pass, about every 100 ms plus the processing time, one queued
                    // frame is sent.
                    if (sendMsgCounter1 >= 10)
                    {
                        sendMsgCounter1 = 0;
                        SendMessageUsbCan1();
                    }
                    if (globalSettingVm.IsAutoSendQueryMessages)
                    {
                        generateMessageCounter1++;
                        // With 10 ms passes, 101 increments after a reset come to about one
                        // second.
                        if (generateMessageCounter1 > 100)//Every 1 seconds.
                        {
                            generateMessageCounter1 = 0;

                            // Moving on before sending means each round asks the next pack. Past
                            // the selected string's pack count it restarts at 1.
                            queryingBatteryPackNum++;
                            if (queryingBatteryPackNum > batteryArrayVm.SelectedBatteryString.NumberOfPacks)
                            {
                                queryingBatteryPackNum = 1;
                            }
                            foreach (Message msg in autoSendMessageList)
                            {
                                // Message is a value type (it is used as Message?), so the foreach
                                // variable cannot be changed. This copy takes the header changes,
                                // and the stored templates keep their own StringId and DeviceId.
                                Message message = msg;
                                // Queries go to the string selected in the UI: SelectedStringIndex
                                // 0 becomes StringId 1.
                                message.StringId = (byte)(batteryArrayVm.SelectedStringIndex + 1);

                                // PackVoltage and PackTemperature queries, and any id not listed
                                // here, carry DeviceId 0. The cell temperature, cell voltage,
                                // balance state and BpmState queries carry the current pack
                                // number.
                                if ((message.MessageId == (byte)StringMessageId.PackVoltage) ||
                                    (message.MessageId == (byte)StringMessageId.PackTemperature))
                                {
                                    message.DeviceId = 0;
                                }
                                else if ((message.MessageId == (byte)StringMessageId.CellTemperatures) ||
                                    (message.MessageId == (byte)StringMessageId.CellVoltages) ||
                                    (message.MessageId == (byte)StringMessageId.CellBalanceState) ||
                                    (message.MessageId == (byte)StringMessageId.BpmState))
                                {
                                    message.DeviceId = queryingBatteryPackNum;
                                }
                                else
                                {
                                    message.DeviceId = 0;
                                }
                                var canObj = MessageInterpreter.GetRawMessage(message);
                                UsbCanVm.Channel1.SendMessageList.Add(canObj);
                            }
                        }
                    }
                    if (globalSettingVm.IsAutoSendTargetValues)
                    {
                        autoSendTargetValueCounter++;
                        if (autoSendTargetValueCounter > 100)//Every 1 seconds.
                        {
                            autoSendTargetValueCounter = 0;
                            // The target frame is rebuilt from the current array settings each
                            // time, so edits in the UI go out within about a second.
                            var canObj = MessageInterpreter.GetRawMessage(GenerateSetTargetVoltageMessage());
                            UsbCanVm.Channel1.SendMessageList.Add(canObj);
                        }
                    }

                    if (globalSettingVm.IsAutoSendPcsStatus)
                    {
                        autoSendPcsStatusCounter++;
                        // Fires after 41 passes, about every 410 ms.
                        if (autoSendPcsStatusCounter > 40)//Every 400 mS.
                        {
                            autoSendPcsStatusCounter = 0;
                            var canObj = MessageInterpreter.GetRawMessage(GeneratePcsStatusMessage());
                            UsbCanVm.Channel1.SendMessageList.Add(canObj);
                        }
                    }
                    // The sleep comes after all the steps, so the real period is 10 ms plus the
                    // time the pass took.
                    Thread.Sleep(10);
                }
                else
                {
                    // Wait while the channel is closed. The counters keep their values, so the
                    // timed sends resume from where they stopped.
                    Thread.Sleep(20);
                }

            }

        }

        /// <summary>
        /// ADVCAN version of the USB-CAN channel 1 loop with the same timing. It shares
        /// sendMsgCounter1, the three auto-send counters and queryingBatteryPackNum with that loop,
        /// so with both channels open each counter advances twice as fast.
        /// </summary>
        private void ProcessMessage4AdvCanBus1(object obj)
        {
            while (true)
            {
                if (AdvCanVm.Channel1.ChannelStatus)
                {
                    ReadMessageAdvCan1();
                    sendMsgCounter1++;
                    if (sendMsgCounter1 >= 10)
                    {
                        sendMsgCounter1 = 0;
                        // Unlike the USB-CAN path, this drain sends the whole queue in one batch.
                        SendMessageAdvCan1();
                    }
                    if (globalSettingVm.IsAutoSendQueryMessages)
                    {
                        generateMessageCounter1++;
                        if (generateMessageCounter1 > 100)//Every 1 seconds.
                        {
                            generateMessageCounter1 = 0;

                            queryingBatteryPackNum++;
                            if (queryingBatteryPackNum > batteryArrayVm.SelectedBatteryString.NumberOfPacks)
                            {
                                queryingBatteryPackNum = 1;
                            }
                            foreach (Message msg in autoSendMessageList)
                            {
                                Message message = msg;
                                message.StringId = (byte)(batteryArrayVm.SelectedStringIndex + 1);

                                if ((message.MessageId == (byte)StringMessageId.PackVoltage) ||
                                    (message.MessageId == (byte)StringMessageId.PackTemperature))
                                {
                                    message.DeviceId = 0;
                                }
                                else if ((message.MessageId == (byte)StringMessageId.CellTemperatures) ||
                                    (message.MessageId == (byte)StringMessageId.CellVoltages) ||
                                    (message.MessageId == (byte)StringMessageId.CellBalanceState) ||
                                    (message.MessageId == (byte)StringMessageId.BpmState))
                                {
                                    message.DeviceId = queryingBatteryPackNum;
                                }
                                else
                                {
                                    message.DeviceId = 0;
                                }
                                // ADVCAN queues hold frames built by GetAdvRawMessage, not CanObj
                                // frames.
                                var canObj = MessageInterpreter.GetAdvRawMessage(message);
                                AdvCanVm.Channel1.SendMessageList.Add(canObj);
                            }
                        }
                    }
                    if (globalSettingVm.IsAutoSendTargetValues)
                    {
                        autoSendTargetValueCounter++;
                        if (autoSendTargetValueCounter > 100)//Every 1 seconds.
                        {
                            autoSendTargetValueCounter = 0;
                            var canObj = MessageInterpreter.GetAdvRawMessage(GenerateSetTargetVoltageMessage());
                            AdvCanVm.Channel1.SendMessageList.Add(canObj);
                        }
                    }

                    if (globalSettingVm.IsAutoSendPcsStatus)
                    {
                        autoSendPcsStatusCounter++;
                        if (autoSendPcsStatusCounter > 40)//Every 400 mS.
                        {
                            autoSendPcsStatusCounter = 0;
                            var canObj = MessageInterpreter.GetAdvRawMessage(GeneratePcsStatusMessage());
                            AdvCanVm.Channel1.SendMessageList.Add(canObj);
                        }
                    }
                    Thread.Sleep(10);
                }
                else
                {
                    Thread.Sleep(20);
                }

            }

        }

        /// <summary>
        /// USB-CAN channel 2 loop. About every 100 ms it reads one frame and sends at most one
        /// queued frame, and it waits 200 ms while the channel is closed. No timed traffic is
        /// generated on this channel.
        /// </summary>
        private void ProcessMessage4CanBus2()
        {
            while (true)
            {
                if (UsbCanVm.Channel2.ChannelStatus)
                {
                    ReadMessageCan2();
                    // Sends from this thread directly, whereas channel 1 sends through the UI
                    // dispatcher.
                    SendMessageCan2();
                    Thread.Sleep(100);
                }
                else
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// Reads one frame from USB-CAN channel 1, or from ADVCAN channel 1 when isAdvCan is true.
        /// It returns if nothing is waiting or the frame cannot be interpreted. The sender's device
        /// type chooses the direction labels in the log, only frames from Pcs go on to
        /// ProcessReceivedMessageChannel1, and alarm frames of three groups reach StringAweVm.
        /// </summary>
        private void ReadMessageCan1(bool isAdvCan = false)
        {
            CanObj canObj = new CanObj();

            if (isAdvCan ? AdvCanVm.Channel1.ReceiveMessage(ref canObj) : UsbCanVm.ReceiveMessage(0, ref canObj))
            {
                Message? message = MessageInterpreter.GetInterpretedMessage(canObj);
                if (!message.HasValue) return;
                Message canMessage = message.Value;
                DisplayCanMessageViewModel displayMessage = null;
                // Frames from Pcs are labeled Pcs to Awc and processed, which may update the model
                // or queue an acknowledgement.
                if (canMessage.DeviceTypeId == (byte)DeviceTypeId.Pcs)
                {
                    displayMessage = MessageInterpreter.GetDisplayCanMessageVm(canObj, 1, DeviceTypeId.Pcs, DeviceTypeId.Awc);
                    ProcessReceivedMessageChannel1(canMessage);

                }else if (canMessage.DeviceTypeId == (byte)DeviceTypeId.Awc)
                {
                    // Frames from Awc are labeled Awc to IoBrd when the id is a defined
                    // RelayMessageId, otherwise Awc to Pcs. They are only logged and saved, not
                    // processed.
                    if (Enum.IsDefined(typeof(RelayMessageId), canMessage.MessageId))
                    {
                        displayMessage = MessageInterpreter.GetDisplayCanMessageVm(canObj, 1, DeviceTypeId.Awc, DeviceTypeId.IoBrd);
                    }
                    else
                    {
                        displayMessage = MessageInterpreter.GetDisplayCanMessageVm(canObj, 1, DeviceTypeId.Awc, DeviceTypeId.Pcs);
                    }
                }
                else if (canMessage.DeviceTypeId == (byte)DeviceTypeId.IoBrd)
                {
                    displayMessage = MessageInterpreter.GetDisplayCanMessageVm(canObj, 1, DeviceTypeId.IoBrd, DeviceTypeId.Awc);
                }

                // Logging and saving run on the UI thread. A frame from any other device type
                // leaves displayMessage null, so it is neither logged nor saved.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                          {
                                                              if (displayMessage != null)
                                                              {
                                                                  // Keeps at most 1000 entries. At 1000, the oldest
                                                                  // entry, which sits at the end, is removed before
                                                                  // the newest is inserted at index 0.
                                                                  if (ReceivedMessage.Count >= 1000)
                                                                  {
                                                                      ReceivedMessage.RemoveAt(ReceivedMessage.Count - 1);
                                                                  }

                                                                  ReceivedMessage.Insert(0, displayMessage);
                                                              }
                                                              // Groups above 0x02 go to the data-message file, and
                                                              // groups 0x02 and below go to the AWE file, each
                                                              // only when its save switch is on. The 20000th
                                                              // record in a file starts a new file, which resets
                                                              // the counter.
                                                              if ((displayMessage != null) && (globalSettingVm.IsSavingDataMsgs) &&
                                                                  (displayMessage.MsgGroupId > 0x02))
                                                              {
                                                                  SaveCanMessage(displayMessage, "Data");
                                                                  dataMsgsCounter++;
                                                                  if (dataMsgsCounter >= 20000)
                                                                  {
                                                                      CreateNewDbFile("Data");
                                                                  }
                                                              }
                                                              if ((displayMessage != null) && (globalSettingVm.IsSavingAweMsgs) &&
                                                                  (displayMessage.MsgGroupId <= 0x02))
                                                              {
                                                                  SaveCanMessage(displayMessage, "Awe");
                                                                  aweMsgsCounter++;
                                                                  if (aweMsgsCounter >= 20000)
                                                                  {
                                                                      CreateNewDbFile("Awe");
                                                                  }
                                                              }
                                                          });

                // Alarm parsing is separate from the display path and runs for any interpreted
                // frame. Only the three listed groups are forwarded; others are ignored.
                AlarmWarningMessage? messageAwe = MessageInterpreter.GetStringAlarmMessage(canObj);
                if (messageAwe!=null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        switch (messageAwe.Value.GroupId)
                        {
                            case AlarmWarningMessageGroup.OverTemperature:
                            case AlarmWarningMessageGroup.HighTemperatureRise:
                            case AlarmWarningMessageGroup.BmsFor2ndLife:
                                StringAweVm.ProcessAwes(messageAwe.Value);
                                break;
                        }
                    });
                }

            }
        }

        /// <summary>
        /// Reuses the channel 1 read path, switched to the ADVCAN receive call.
        /// </summary>
        private void ReadMessageAdvCan1()
        {
            ReadMessageCan1(true);
        }

        /// <summary>
        /// Reads one frame from USB-CAN channel 2 and passes it to the same processing as channel
        /// 1, so any acknowledgement it causes is queued on channel 1. Every interpreted frame is
        /// logged as channel 2 with the labels Pcs to Awc. Nothing is saved and no alarm groups are
        /// forwarded.
        /// </summary>
        private void ReadMessageCan2()
        {
            CanObj canObj = new CanObj();
            if (UsbCanVm.ReceiveMessage(1, ref canObj))
            {
                Message? message = MessageInterpreter.GetInterpretedMessage(canObj);
                if (message == null) return;
                Message canMessage = message.Value;
                ProcessReceivedMessageChannel1(canMessage);

                DisplayCanMessageViewModel displayMessage = MessageInterpreter.GetDisplayCanMessageVm(canObj,2, DeviceTypeId.Pcs, DeviceTypeId.Awc);

                if (displayMessage != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                              {
                                                                  if (ReceivedMessage.Count >= 1000)
                                                                  {
                                                                      ReceivedMessage.RemoveAt(ReceivedMessage.Count - 1);
                                                                  }

                                                                  ReceivedMessage.Insert(0, displayMessage);
                                                              });
                }

            }
        }

        /// <summary>
        /// Sends the head of the USB-CAN channel 1 queue, one frame per call. In listening mode the
        /// queue is emptied without sending.
        /// </summary>
        private void SendMessageUsbCan1()
        {
            if (UsbCanVm.Channel1.SendMessageList.Count > 0)
            {
                if (globalSettingVm.IsListeningMode)
                {
                    UsbCanVm.Channel1.SendMessageList.Clear();
                }
                else
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Checked again on the UI thread, because the queue may have been cleared
                        // between scheduling and running.
                        if (UsbCanVm.Channel1.SendMessageList.Count <= 0)
                        {
                            return;
                        }

                        // If the adapter rejects the frame, it stays at the head and is tried
                        // again on the next drain.
                        if (!UsbCanVm.SendMessage(0, UsbCanVm.Channel1.SendMessageList[0])) return;
                        DisplayCanMessageViewModel displayMessage
                            = MessageInterpreter.GetDisplayCanMessageVm(UsbCanVm.Channel1.SendMessageList[0], 1,
                                                                        DeviceTypeId.Awc, DeviceTypeId.Pcs);

                        if (displayMessage != null)
                        {
                            if (SentMessage.Count >= 1000)
                            {
                                SentMessage.RemoveAt(SentMessage.Count - 1);
                            }

                            SentMessage.Insert(0, displayMessage);
                        }

                        //Simulate awe processing.
                        AlarmWarningMessage? message =
                            MessageInterpreter.GetStringAlarmMessage(UsbCanVm.Channel1.SendMessageList[0]);
                        // Only the same three alarm groups as on receive are passed to
                        // StringAweVm, so sending an alarm frame updates the local view as if it
                        // had been received.
                        if (message != null)
                        {
                            AlarmWarningMessage awe = (AlarmWarningMessage)message;
                            switch (awe.GroupId)
                            {
                                case AlarmWarningMessageGroup.OverTemperature:
                                case AlarmWarningMessageGroup.HighTemperatureRise:
                                case AlarmWarningMessageGroup.BmsFor2ndLife:
                                    StringAweVm.ProcessAwes(awe);
                                    break;
                            }
                        }

                        // Removed only at the end, because the logging and alarm steps above read
                        // SendMessageList[0].
                        UsbCanVm.Channel1.SendMessageList.RemoveAt(0);
                    });
            }

        }

        /// <summary>
        /// Sends every queued ADVCAN frame in one call, then logs each one and passes its alarm
        /// content on like the USB-CAN path.
        /// </summary>
        private void SendMessageAdvCan1()
        {
            if (AdvCanVm.Channel1.SendMessageList.Count > 0)
            {
                if (globalSettingVm.IsListeningMode)
                {
                    AdvCanVm.Channel1.SendMessageList.Clear();
                }
                else
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                              {
                                                                  if (AdvCanVm.Channel1.SendMessageList.Count <= 0)
                                                                  {
                                                                      return;
                                                                  }
                                                                  // A copy of the queue as it is now. Frames queued
                                                                  // after this wait for the next drain.
                                                                  CanmsgT[] can = new CanmsgT[AdvCanVm.Channel1.SendMessageList.Count];
                                                                  for (int i = 0; i < AdvCanVm.Channel1.SendMessageList.Count; i++)
                                                                  {
                                                                      can[i] = AdvCanVm.Channel1.SendMessageList[i];
                                                                  }
                                                                  // If the batch send fails, nothing is removed and
                                                                  // the whole queue is tried again next time.
                                                                  if (!AdvCanVm.Channel1.SendMessages(can))
                                                                      return;

                                                                  foreach (CanmsgT canmsgT in can)
                                                                  {
                                                                      DisplayCanMessageViewModel displayMessage
                                                                          = MessageInterpreter.GetDisplayCanMessageVm(
                                                                              canmsgT, 1,
                                                                              DeviceTypeId.Awc, DeviceTypeId.Pcs);

                                                                      if (displayMessage != null)
                                                                      {
                                                                          if (SentMessage.Count >= 1000)
                                                                          {
                                                                              SentMessage.RemoveAt(SentMessage.Count - 1);
                                                                          }

                                                                          SentMessage.Insert(0, displayMessage);
                                                                      }

                                                                      //Simulate awe processing.
                                                                      CanObj canObj = new CanObj()
                                                                                             {
                                                                                                 ID = canmsgT.ID,
                                                                                                 DataLen = (byte)canmsgT.DataLen,
                                                                                                 Data =
                                                                                                     new byte[canmsgT.DataLen]
                                                                                             };
                                                                      // The alarm parser takes a CanObj, so the id, the
                                                                      // length and the first DataLen bytes are copied over
                                                                      // from the ADVCAN frame.
                                                                      Array.Copy(canmsgT.Data, canObj.Data, canObj.DataLen);
                                                                      AlarmWarningMessage? message =
                                                                          MessageInterpreter.GetStringAlarmMessage(canObj);
                                                                      if (message != null)
                                                                      {
                                                                          AlarmWarningMessage awe = (AlarmWarningMessage)message;
                                                                          switch (awe.GroupId)
                                                                          {
                                                                              case AlarmWarningMessageGroup.OverTemperature:
                                                                              case AlarmWarningMessageGroup.HighTemperatureRise:
                                                                              case AlarmWarningMessageGroup.BmsFor2ndLife:
                                                                                  StringAweVm.ProcessAwes(awe);
                                                                                  break;
                                                                          }
                                                                      }
                                                                  }

                                                                  // Only the sent frames are removed; frames added
                                                                  // after the snapshot was taken stay queued.
                                                                  AdvCanVm.Channel1.SendMessageList.RemoveRange(0, can.Length);
                                                              });
            }

        }

        /// <summary>
        /// Sends the head of the channel 2 queue from the loop thread; only the log insert is
        /// passed to the UI thread. In listening mode the queue is emptied instead.
        /// </summary>
        private void SendMessageCan2()
        {
            if (UsbCanVm.Channel2.SendMessageList.Count > 0)
            {
                if (globalSettingVm.IsListeningMode)
                {
                    UsbCanVm.Channel2.SendMessageList.Clear();
                }
                else
                {
                    // A rejected frame stays at the head and is tried again about 100 ms later.
                    if (UsbCanVm.SendMessage(1, UsbCanVm.Channel2.SendMessageList[0]))
                    {
                        DisplayCanMessageViewModel displayMessage = MessageInterpreter.GetDisplayCanMessageVm(UsbCanVm.Channel2.SendMessageList[0],2, DeviceTypeId.Awc, DeviceTypeId.Pcs);

                        if (displayMessage != null)
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                                      {
                                                                          if (SentMessage.Count >= 1000)
                                                                          {
                                                                              SentMessage.RemoveAt(SentMessage.Count - 1);
                                                                          }

                                                                          SentMessage.Insert(0, displayMessage);
                                                                      });
                        }
                        // Removed only after a successful send, so the head frame is never lost to
                        // a transmit failure.
                        UsbCanVm.Channel2.SendMessageList.RemoveAt(0);
                    }

                }

            }
        }

        /// <summary>
        /// Builds and queues one array message from a UI item. The message id is parsed from the
        /// item's name, so a name that is not a StringMessageId member throws and is reported in
        /// the error box. Nothing happens unless a USB-CAN channel is open; an open ADVCAN channel
        /// alone is not enough.
        /// </summary>
        private void ExecuteSendArrayMsgCommand(ArrayMessageViewModel arrayMsg)
        {
            if (!((UsbCanVm.Channel1.ChannelStatus) || (UsbCanVm.Channel2.ChannelStatus)))
            {
                return;
            }

            try
            {
                // Defaults: sender Awc, the selected string (index 0 gives StringId 1) and
                // DeviceId 0. The cases below may change StringId and DeviceId.
                Message msg = new Message(arrayMsg.DataLength)
                                  {
                                      MessageGroupId = arrayMsg.MessageGroupId,
                                      DeviceTypeId = (byte)DeviceTypeId.Awc,
                                      StringId = (byte) (batteryArrayVm.SelectedStringIndex + 1),
                                      DeviceId = 0x00,
                                      DataLength = (byte) arrayMsg.DataLength,
                                      MessageId = (byte) Enum.Parse(typeof (StringMessageId), arrayMsg.MessageName),
                                      RemoteFlag = 0x00,
                                  };

                // For a pack selection, the chosen pack's history bytes and received flags are
                // cleared first, so ProcessWarrantyDataMessage collects that pack's history from
                // the start.
                if (arrayMsg.MessageName == StringMessageId.PackSelection.ToString())
                {
                    msg.DeviceId = (byte)(batteryArrayVm.SelectedBatteryString.SelectedPackIndex + 1);
                    //clear history data
                    Array.Clear(batteryArrayVm.SelectedBatteryString.PackList[msg.DeviceId - 1].HistoryBytes, 0,
                        batteryArrayVm.SelectedBatteryString.PackList[msg.DeviceId - 1].HistoryBytes.Length);
                    for (int i = 0; i < batteryArrayVm.SelectedBatteryString.PackList[msg.DeviceId - 1].IsHistoryDataReceived.Length; i++)
                    {
                        batteryArrayVm.SelectedBatteryString.PackList[msg.DeviceId - 1].IsHistoryDataReceived[i] = false;
                    }
                }

                // Messages with no data bytes skip the switch and are queued as built.
                if (arrayMsg.DataLength > 0)
                {
                    switch (arrayMsg.MessageName)
                    {
                        // Data carries the string and pack numbers, each plus one: pack number 4
                        // is sent as 5. DeviceId is then set to that value.
                        case "PackSelection":
                            msg.Data[0] = 0x01;
                            msg.Data[1] = (byte) (batteryArrayVm.SelectedBatteryString.StringNumber + 1);
                            msg.Data[2] = (byte) (batteryArrayVm.SelectedBatteryString.SelectedBatteryPack.PackNumber + 1);
                            msg.DeviceId = msg.Data[2];
                            break;
                        // Fixed bytes 0x01, 0x00, 0x00 with StringId 0.
                        case "StringSelection":
                            msg.Data[0] = 0x01;
                            msg.Data[1] = 0x00;
                            msg.Data[2] = 0x00;
                            msg.StringId = 0x00;
                            break;
                        // Target voltage and SOC go high byte first: 3700 becomes 0x0E, 0x74. A
                        // null value leaves its two bytes unwritten.
                        case "StringTargetValue":
                            msg.StringId = 0;
                            if (batteryArrayVm.TargetVoltage != null)
                            {
                                ushort vol = (ushort)batteryArrayVm.TargetVoltage;
                                msg.Data[0] = (byte)(vol / 256);
                                msg.Data[1] = (byte)(vol % 256);
                            }

                            if (batteryArrayVm.TargetSoc != null)
                            {
                                ushort soc = (ushort)batteryArrayVm.TargetSoc;
                                msg.Data[2] = (byte)(soc / 256);
                                msg.Data[3] = (byte)(soc % 256);
                            }

                            break;
                        case "OverVoltageAlarmWarningSettings":
                            GenerateData4OverVoltageSettingsMessage(msg);
                            break;
                        case "UnderVoltageAlarmWarningSettings":
                            GenerateData4UnderVoltageSettingsMessage(msg);
                            break;
                        case "OverTempAlarmWarningSettings":
                            GenerateData4OverTempSettingsMessage(msg);
                            break;
                        case "UnderTempAlarmWarningSettings":
                            GenerateData4UnderTempSettingsMessage(msg);
                            break;
                        case "HighCellDiffTempAlarmWarningSettings":
                            GenerateData4HighCellDiffTempSettingsMessage(msg);
                            break;
                        case "HighCellTempRiseAlarmWarningSettings":
                            GenerateData4HighCellTempRiseSettingsMessage(msg);
                            break;
                        case "HighChargeRateAlarmWarningSettings":
                            GenerateData4HighChargeRateSettingsMessage(msg);
                            break;
                        case "HighDischargeRateAlarmWarningSettings":
                            GenerateData4HighDischargeRateSettingsMessage(msg);
                            break;
                        // Each contactor flag becomes 0xff when true and 0x00 when false.
                        case "SetContactorState":
                            msg.Data[0] = (byte)(batteryArrayVm.PositiveContactor?0xff:0x00);
                            msg.Data[1] = (byte)(batteryArrayVm.NegativeContactor ? 0xff : 0x00);
                            break;
                        case "AlreadyFinishCharging":
                            GenerateData4AlreadyFinishChargingMessage(msg);
                            break;
                        case "CloseContactorPermission":
                            GenerateData4CloseContactorPermissionMessage(msg);
                            break;
                        // Passed by ref because the method also changes StringId in this msg.
                        case "Heartbeat":
                            GenerateHeartbeatMessage(ref msg);
                            break;
                        // Names not listed here that have data bytes are not sent at all.
                        default:
                            return;

                    }//switch ends.
                }//if ends.

                // Queued on USB-CAN channel 1 if it is open, otherwise on channel 2.
                CanObj canObj = MessageInterpreter.GetRawMessage(msg);

                if (UsbCanVm.Channel1.ChannelStatus)

                    UsbCanVm.Channel1.SendMessageList.Add(canObj);

                else if (UsbCanVm.Channel2.ChannelStatus)

                    UsbCanVm.Channel2.SendMessageList.Add(canObj);

            }
            catch (Exception e)
            {
                // Any failure while building, including an unknown message name, ends in this box,
                // and nothing is queued.
                MessageBox.Show("Failed to send " + arrayMsg.DisplayedMessageName + "! " + e.Message, "Error:", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        
        /// <summary>
        /// Process the messages, which have already been interpreted from the raw CAN messages received on UsbCan1.
        /// </summary>
        /// <param name="canMessage"> The canMessage, which has been interpreted from raw CAN messages received from CAN Bus1. </param>
        private void ProcessReceivedMessageChannel1(Message canMessage)
        {
            // The empty catch drops any frame that throws, for example one whose StringId or
            // DeviceId does not index the string or pack lists (StringId 0 gives index −1).
            try
            {
                // Only frames whose sender is Pcs are handled; all others fall through.
                switch (canMessage.DeviceTypeId)
                {
                    case (byte)DeviceTypeId.Pcs:
                        switch (canMessage.MessageGroupId)
                        {
                            // Alarm, warning and error frames are answered right away with an
                            // acknowledgement queued on USB-CAN channel 1, whichever channel the
                            // frame came in on.
                            case (byte)MessageGroupId.Alarm:
                                UsbCanVm.Channel1.SendMessageList.Add(GenerateAckMessage(canMessage));
                                break;
                            case (byte)MessageGroupId.Warning:
                                UsbCanVm.Channel1.SendMessageList.Add(GenerateAckMessage(canMessage));
                                break;

                            case (byte)MessageGroupId.Error:
                                UsbCanVm.Channel1.SendMessageList.Add(GenerateAckMessage(canMessage));
                                break;

                            // Status and measurement frames from the FromArray group are sent to
                            // one handler per message id. Unknown ids are ignored.
                            case (byte)MessageGroupId.FromArray:
                                switch (canMessage.MessageId)
                                {
                                    case (byte)StringMessageId.TargetValues:
                                        ProcessStringTargetValueMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.CellStresses:
                                        ProcessStringStateMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.PackVoltage:
                                        ProcessPackVoltageMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.PackTemperature:
                                        ProcessPackTempMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.CellVoltages:
                                    // 0xa3 and 0xa4 share the cell-voltage handler, which works
                                    // out the cell block from how far the id is from CellVoltages.
                                    case 0xa3:
                                    case 0xa4:
                                        ProcessBpCellVoltageMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.CellTemperatures:
                                    // 0xa7 and 0xa8 share the cell-temperature handler, which
                                    // works out the cell block from how far the id is from
                                    // CellTemperatures.
                                    case 0xa7:
                                    case 0xa8:
                                        ProcessBpCellTempMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.CellBalanceState:
                                        ProcessBpBalancingStateMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.BpmState:
                                        ProcessBpStatusMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.WarrantyTracking:
                                        ProcessWarrantyTrackerMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.ExtremeVoltageAndTemperature:
                                        ProcessExtremeVoltageAndTempMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.MaxChargeAndDischargeCurrent:
                                        ProcessMaxChargeAndDischargeCurrentMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.StringCurrent:
                                        ProcessStringCurrentMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.StringVoltage:
                                        ProcessStringVoltageMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.StringTemperature:
                                        ProcessStringTempMessage(canMessage);
                                        break;

                                    case (byte)StringMessageId.StringInformation:
                                        ProcessStringPowerEnergyMessage(canMessage);
                                        break;
                                }//switch ends.
                                break;

                            // Only warranty query results are handled in this group.
                            case (byte)MessageGroupId.Warranty:
                                switch (canMessage.MessageId)
                                {
                                    case (byte) WarrantyMessageId.WarrantyDataQueryResult:
                                        ProcessWarrantyDataMessage(canMessage);
                                        break;                             
                                }
                                break;
                        }
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads four high-byte-first 16-bit values into the pack's statistics. A DeviceId outside
        /// 1 to the string's pack count is ignored. StringId is not range-checked here.
        /// </summary>
        private void ProcessPackTempMessage(Message canMessage)
        {
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= BatteryArrayVm.StringList[canMessage.StringId - 1].NumberOfPacks))
            {
                // Cast to short in the default unchecked context, so 0xFF, 0x9C (65436) becomes
                // −100.
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].QueriedStatistics.HighTemperature =
                    (short?)(canMessage.Data[0] * 256 + canMessage.Data[1]);
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].QueriedStatistics.LowTemperature =
                    (short?)(canMessage.Data[2] * 256 + canMessage.Data[3]);
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].QueriedStatistics.AverageTemperature =
                    (short?)(canMessage.Data[4] * 256 + canMessage.Data[5]);
                
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].MaxCellDeltaTemp =
                    (ushort?)(canMessage.Data[6] * 256 + canMessage.Data[7]);
            }
        }

        /// <summary>
        /// Bytes 0–1, 2–3 and 4–5 hold the high, low and average voltage, and bytes 6–7 the
        /// measured pack voltage, each high byte first: 0x0C, 0xE4 gives 3300.
        /// </summary>
        private void ProcessPackVoltageMessage(Message canMessage)
        {
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= BatteryArrayVm.StringList[canMessage.StringId - 1].NumberOfPacks))
            {
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].QueriedStatistics.HighVoltage =
                    (ushort?)(canMessage.Data[0] * 256 + canMessage.Data[1]);
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].QueriedStatistics.LowVoltage =
                    (ushort?)(canMessage.Data[2] * 256 + canMessage.Data[3]);
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].QueriedStatistics.AverageVoltage =
                    (ushort?)(canMessage.Data[4] * 256 + canMessage.Data[5]);

                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].MeasureBpVoltage =
                    (ushort?)(canMessage.Data[6] * 256 + canMessage.Data[7]);
            }
        }
       
        /// <summary>
        /// This frame is read low byte first: 0x10, 0x27 in bytes 0–1 gives 0x2710 = 10000 for the
        /// maximum charge current, and bytes 2–3 give the maximum discharge current.
        /// </summary>
        private void ProcessMaxChargeAndDischargeCurrentMessage(Message canMessage)
        {
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= BatteryArrayVm.StringList[canMessage.StringId - 1].NumberOfPacks))
            {
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.MaxChargeCurrent =
                    (ushort?)(canMessage.Data[0] + canMessage.Data[1] * 256);
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.MaxDischargeCurrent =
                    (ushort?)(canMessage.Data[2] + canMessage.Data[3] * 256);
            }
        }

        /// <summary>
        /// High byte first: bytes 0–1 are the maximum and 2–3 the minimum cell voltage, bytes 4–5
        /// the maximum and 6–7 the minimum cell temperature, with the temperatures signed.
        /// </summary>
        private void ProcessExtremeVoltageAndTempMessage(Message canMessage)
        {
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= BatteryArrayVm.StringList[canMessage.StringId - 1].NumberOfPacks))
            {
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.MaxCellVoltage =
                    (ushort?)(canMessage.Data[1] + canMessage.Data[0] * 256);
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.MinCellVoltage =
                    (ushort?)(canMessage.Data[3] + canMessage.Data[2] * 256);
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.MaxCellTemp =
                    (short?)(canMessage.Data[5] + canMessage.Data[4] * 256);
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.MinCellTemp =
                    (short?)(canMessage.Data[7] + canMessage.Data[6] * 256);
            }
        }

        /// <summary>
        /// Bytes 0–3 form a 32-bit tracker value, high byte first: 00 01 86 A0 gives 100000. Bytes
        /// 4–6 are stored as year, month and day exactly as sent. Byte 7 equal to 0xff marks the
        /// warranty as voided.
        /// </summary>
        private void ProcessWarrantyTrackerMessage(Message canMessage)
        {
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= BatteryArrayVm.StringList[canMessage.StringId - 1].NumberOfPacks))
            {
                UInt32 value = canMessage.Data[0];
                for (int i = 0; i < 3; i++)
                {
                    value <<= 8;
                    value += canMessage.Data[1 + i];
                }
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.WarrantyTrackerValue =
                    value;

                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.DeliveryYear =
                    canMessage.Data[4];
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.DeliveryMonth =
                    canMessage.Data[5];
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.DeliveryDay =
                    canMessage.Data[6];
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].Warranty.IsWarrantyVoided =
                    (canMessage.Data[7] == 0xff);
            }
        }

        /// <summary>
        /// Byte 0 sets the pack state: 0 Normal, 1 Warning, 2 Alarm, 3 Offline, anything else
        /// Unknown. Bytes 1–3 are the alarm, warning and error counts.
        /// </summary>
        private void ProcessBpStatusMessage(Message canMessage)
        {
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= BatteryArrayVm.StringList[canMessage.StringId - 1].NumberOfPacks))
            {
                switch (canMessage.Data[0])
                {
                    case 0:
                        BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].BatteryPackState =
                            PackState.Normal;
                        break;
                    
                    case 1:
                        BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].BatteryPackState =
                            PackState.Warning;
                        break;
                    
                    case 2:
                        BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].BatteryPackState =
                            PackState.Alarm;
                        break;
                    
                    case 3:
                        BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].BatteryPackState =
                            PackState.Offline;
                        break;
                    
                    default:
                        BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].BatteryPackState =
                            PackState.Unknown;
                        break;
                }

                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].AlarmAmount = canMessage.Data[1];
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].WarningAmount = canMessage.Data[2];
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].ErrorAmount = canMessage.Data[3];
            }
        }

        /// <summary>
        /// String-level frame, so no DeviceId check. Target voltage is in bytes 0–1 and SOC in
        /// bytes 2–3, high byte first.
        /// </summary>
        private void ProcessStringTargetValueMessage(Message canMessage)
        {
            BatteryArrayVm.StringList[canMessage.StringId - 1].TargetVoltage = (ushort?)(canMessage.Data[1] + canMessage.Data[0] * 256);
            BatteryArrayVm.StringList[canMessage.StringId - 1].TargetSoc = (ushort?)(canMessage.Data[3] + canMessage.Data[2] * 256);
        }

        /// <summary>
        /// Each frame carries four cell voltages, high byte first. They go into cells (MessageId −
        /// CellVoltages) × 4 onward, so an id equal to CellVoltages fills cells 0–3 and an id two
        /// above it fills cells 8–11.
        /// </summary>
        private void ProcessBpCellVoltageMessage(Message canMessage)
        {
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= BatteryArrayVm.StringList[canMessage.StringId - 1].NumberOfPacks))
            {
                for (int i = 0; i < 4; i++)
                {
                    BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].CellList[(canMessage.MessageId - (byte)StringMessageId.CellVoltages) * 4 + i]
                        .Voltage = (ushort?)(canMessage.Data[i * 2] * 256 + canMessage.Data[i * 2 + 1]);
                }
            }


            //To save data if needed.
            if (globalSettingVm.IsSavingCellValues && (canMessage.MessageId == 0xa4))
            {
                // Only a 0xa4 frame triggers a save. The row holds all twelve cell voltages the
                // pack model has at that moment, including values from earlier frames.
                SavePackCellVoltage(canMessage);
                cellValuesMsgCounter++;
                if (cellValuesMsgCounter >= 20000)
                {
                    CreateNewDbFile("CellValues");
                }
            }
        }

        /// <summary>
        /// Each frame carries four signed cell temperatures, high byte first. They go into cells
        /// (MessageId − CellTemperatures) × 4 onward, in the same way as the voltages.
        /// </summary>
        private void ProcessBpCellTempMessage(Message canMessage)
        {
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= BatteryArrayVm.StringList[canMessage.StringId - 1].NumberOfPacks))
            {
                for (int i = 0; i < 4; i++)
                {
                    BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].CellList[(canMessage.MessageId - (byte)StringMessageId.CellTemperatures) * 4 + i]
                        .Temperature = (short?)(canMessage.Data[i * 2] * 256 + canMessage.Data[i * 2 + 1]);
                }
            }

            //To save data if needed.
            if (globalSettingVm.IsSavingCellValues && (canMessage.MessageId == 0xa8))
            {
                // Only a 0xa8 frame triggers a save. The cell-voltage and cell-temperature rows
                // share one file and one counter.
                SavePackCellTemperature(canMessage);
                cellValuesMsgCounter++;
                if (cellValuesMsgCounter >= 20000)
                {
                    CreateNewDbFile("CellValues");
                }
            }
        }

        /// <summary>
        /// Bits 0–11 of the first two bytes (high byte first) set each cell's resistor flag: 0x0005
        /// sets cells 0 and 2. Byte 2 equal to 0xff sets BalanceCharger. Bytes 3–6 form a 32-bit
        /// on-time, high byte first: 00 00 01 2C gives 300.
        /// </summary>
        private void ProcessBpBalancingStateMessage(Message canMessage)
        {
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= BatteryArrayVm.StringList[canMessage.StringId - 1].NumberOfPacks))
            {
                ushort val = (ushort)(canMessage.Data[0] * 256 + canMessage.Data[1]);

                for (int i = 0; i < 12; i++)
                {
                    BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].CellList[i].ResistorStatus =
                        ((val & (1 << i)) > 0);
                }

                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].BalanceCharger = (canMessage.Data[2] == 0xff);
                uint onTime = canMessage.Data[3];

                for (int i = 0; i < 3; i++)
                {
                    onTime <<= 8;
                    onTime += canMessage.Data[4 + i];
                }
                BatteryArrayVm.StringList[canMessage.StringId - 1].PackList[canMessage.DeviceId - 1].BalanceChargerOnTime = onTime;
            }
        }

        /// <summary>
        /// High byte first: bytes 0–1 are the signed current, 2–3 the capacity and 4–5 the SOC.
        /// Bytes 6 and 7 equal to 0xff set PositiveContactor and NegativeContactor.
        /// </summary>
        private void ProcessStringCurrentMessage(Message canMessage)
        {
            BatteryArrayVm.StringList[canMessage.StringId - 1].StringCurrent = (short?)(canMessage.Data[1] + canMessage.Data[0] * 256);
            BatteryArrayVm.StringList[canMessage.StringId - 1].BatterySoc = (ushort?)(canMessage.Data[5] + canMessage.Data[4] * 256);
            BatteryArrayVm.StringList[canMessage.StringId - 1].BatteryCapacityAh = (ushort?)(canMessage.Data[3] + canMessage.Data[2] * 256);
            
            BatteryArrayVm.StringList[canMessage.StringId - 1].PositiveContactor = (canMessage.Data[6] == 0xff);
            BatteryArrayVm.StringList[canMessage.StringId - 1].NegativeContactor = (canMessage.Data[7] == 0xff);
        }

        /// <summary>
        /// High, low and average voltage plus the string voltage, all high byte first. With
        /// cell-value saving on, the HLA row is built from the model values just set.
        /// </summary>
        private void ProcessStringVoltageMessage(Message canMessage)
        {
            BatteryArrayVm.StringList[canMessage.StringId - 1].QueriedStatistics.HighVoltage =
                (ushort?)(canMessage.Data[1] + canMessage.Data[0] * 256);
            BatteryArrayVm.StringList[canMessage.StringId - 1].QueriedStatistics.LowVoltage =
                (ushort?)(canMessage.Data[3] + canMessage.Data[2] * 256);
            BatteryArrayVm.StringList[canMessage.StringId - 1].QueriedStatistics.AverageVoltage =
                (ushort?)(canMessage.Data[5] + canMessage.Data[4] * 256);
            BatteryArrayVm.StringList[canMessage.StringId - 1].StringVoltage =
                (ushort?)(canMessage.Data[7] + canMessage.Data[6] * 256);

            //To write HLA to DB.
            if (globalSettingVm.IsSavingCellValues && (canMessage.MessageId == (byte)StringMessageId.StringVoltage))
            {
                SaveStringVoltageHla(canMessage);
                // String voltage and string temperature HLA rows share one counter and one file.
                hlaValuesMsgCounter++;
                if (hlaValuesMsgCounter >= 20000)
                {
                    CreateNewDbFile("HlaValues");
                }
            }
        }

        /// <summary>
        /// Signed high, low and average temperature plus MaxCellTempRise, high byte first. These
        /// are saved to the HLA file in the same way as the voltages.
        /// </summary>
        private void ProcessStringTempMessage(Message canMessage)
        {
            BatteryArrayVm.StringList[canMessage.StringId - 1].QueriedStatistics.HighTemperature =
                (short?)(canMessage.Data[1] + canMessage.Data[0] * 256);
            BatteryArrayVm.StringList[canMessage.StringId - 1].QueriedStatistics.LowTemperature =
                (short?)(canMessage.Data[3] + canMessage.Data[2] * 256);
            BatteryArrayVm.StringList[canMessage.StringId - 1].QueriedStatistics.AverageTemperature =
                (short?)(canMessage.Data[5] + canMessage.Data[4] * 256);
            BatteryArrayVm.StringList[canMessage.StringId - 1].MaxCellTempRise =
                (ushort?)(canMessage.Data[7] + canMessage.Data[6] * 256);


            //To write HLA to DB.
            if (globalSettingVm.IsSavingCellValues && (canMessage.MessageId == (byte)StringMessageId.StringTemperature))
            {
                SaveStringTemperatureHla(canMessage);
                hlaValuesMsgCounter++;
                if (hlaValuesMsgCounter >= 20000)
                {
                    CreateNewDbFile("HlaValues");
                }
            }
        }

        /// <summary>
        /// Only bytes 2–3 are read, high byte first, into EnergyStored; the rest of the frame is
        /// ignored.
        /// </summary>
        private void ProcessStringPowerEnergyMessage(Message canMessage)
        {
            BatteryArrayVm.StringList[canMessage.StringId - 1].EnergyStored =
                (ushort?)(canMessage.Data[3] + canMessage.Data[2] * 256);
        }

        /// <summary>
        /// Bytes 0 and 1 are cast straight to StringState and StringMode, so a number with no named
        /// member is stored as it is. Bytes 2–4 are the alarm, warning and error counts.
        /// </summary>
        private void ProcessStringStateMessage(Message canMessage)
        {
            BatteryArrayVm.StringList[canMessage.StringId - 1].BatteryStringState = (StringState)canMessage.Data[0];
            BatteryArrayVm.StringList[canMessage.StringId - 1].BatteryStringMode = (StringMode)canMessage.Data[1];
            BatteryArrayVm.StringList[canMessage.StringId - 1].AlarmAmount = canMessage.Data[2];
            BatteryArrayVm.StringList[canMessage.StringId - 1].WarningAmount = canMessage.Data[3];
            BatteryArrayVm.StringList[canMessage.StringId - 1].ErrorAmount = canMessage.Data[4];
        }

        /// <summary>
        /// Builds the timed 8-byte target frame with StringId and DeviceId 0. Voltage is in bytes
        /// 0–1 and SOC in bytes 2–3, high byte first, the same layout as the StringTargetValue
        /// message.
        /// </summary>
        private Message GenerateSetTargetVoltageMessage()
        {
            var msg = new Message(8)
                          {
                              DataLength = 0x08,
                              MessageGroupId = (byte)MessageGroupId.FromArray,
                              MessageId = (byte) StringMessageId.TargetValues,
                              DeviceTypeId = (byte)DeviceTypeId.Awc,
                              StringId = 0,
                              DeviceId = 0,
                              RemoteFlag = 0
                          };
            
            if (batteryArrayVm.TargetVoltage != null)
            {
                ushort vol = (ushort)batteryArrayVm.TargetVoltage;
                msg.Data[0] = (byte)(vol / 256);
                msg.Data[1] = (byte)(vol % 256);
            }

            if (batteryArrayVm.TargetSoc != null)
            {
                ushort soc = (ushort)batteryArrayVm.TargetSoc;
                msg.Data[2] = (byte)(soc / 256);
                msg.Data[3] = (byte)(soc % 256);
            }

            return msg;
        }
        /// <summary>
        /// One-byte frame with message id 7 that carries the array mode's numeric value. When
        /// enabled it is sent about every 410 ms.
        /// </summary>
        private Message GeneratePcsStatusMessage()
        {
            var msg = new Message(1)
            {
                DataLength = 0x01,
                MessageGroupId = (byte)MessageGroupId.FromArray,
                MessageId = 7,
                DeviceTypeId = (byte)DeviceTypeId.Awc,
                StringId = 0,
                DeviceId = 0,
                RemoteFlag = 0
            };

            msg.Data[0] = (byte)batteryArrayVm.BatteryArrayMode;
            return msg;
        }


        /// <summary>
        /// Echoes a PCS alarm, warning or error frame back as its acknowledgement. In byte 1, 0xff
        /// becomes SuccessfulOperation and 0x00 becomes FailedToExecute; other values pass through
        /// unchanged. The sender type becomes Awc, and all other fields are echoed as received.
        /// </summary>
        private CanObj GenerateAckMessage(Message message)
        {
            if (message.Data[1] == 0xff)
            {
                message.Data[1] = (byte)AckCode.SuccessfulOperation;
            }else if (message.Data[1] == 0x00)
            {
                message.Data[1] = (byte)AckCode.FailedToExecute;
            }
            message.DeviceTypeId = (byte)DeviceTypeId.Awc;
            CanObj canObj = MessageInterpreter.GetRawMessage(message);
            return canObj;
        }

        /// <summary>
        /// Fills the four over-voltage thresholds, high byte first: alarm enter in bytes 0–1, alarm
        /// exit in 2–3, warning enter in 4–5, warning exit in 6–7. A null threshold leaves its
        /// bytes unwritten. Message comes in by value, but Data is an array, so the writes land in
        /// the caller's frame.
        /// </summary>
        private void GenerateData4OverVoltageSettingsMessage(Message canMessage)
        {

            if (batteryArrayVm.AlarmWarningThresholdVm.CellOverVoltAlarmEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellOverVoltAlarmEnter;
                canMessage.Data[0] = (byte)(threshold / 256);
                canMessage.Data[1] = (byte)(threshold % 256);
            }
            
            if (batteryArrayVm.AlarmWarningThresholdVm.CellOverVoltAlarmExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellOverVoltAlarmExit;
                canMessage.Data[2] = (byte)(threshold / 256);
                canMessage.Data[3] = (byte)(threshold % 256);
            }
            
            if (batteryArrayVm.AlarmWarningThresholdVm.CellOverVoltWarningEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellOverVoltWarningEnter;
                canMessage.Data[4] = (byte)(threshold / 256);
                canMessage.Data[5] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellOverVoltWarningExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellOverVoltWarningExit;
                canMessage.Data[6] = (byte)(threshold / 256);
                canMessage.Data[7] = (byte)(threshold % 256);
            }
        }

        /// <summary>
        /// Same byte layout, filled from the under-voltage alarm and warning enter and exit
        /// thresholds.
        /// </summary>
        private void GenerateData4UnderVoltageSettingsMessage(Message canMessage)
        {

            if (batteryArrayVm.AlarmWarningThresholdVm.CellUnderVoltAlarmEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellUnderVoltAlarmEnter;
                canMessage.Data[0] = (byte)(threshold / 256);
                canMessage.Data[1] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellUnderVoltAlarmExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellUnderVoltAlarmExit;
                canMessage.Data[2] = (byte)(threshold / 256);
                canMessage.Data[3] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellUnderVoltWarningEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellUnderVoltWarningEnter;
                canMessage.Data[4] = (byte)(threshold / 256);
                canMessage.Data[5] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellUnderVoltWarningExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellUnderVoltWarningExit;
                canMessage.Data[6] = (byte)(threshold / 256);
                canMessage.Data[7] = (byte)(threshold % 256);
            }
        }

        /// <summary>
        /// Same byte layout, filled from the over-temperature thresholds; each is cast to ushort
        /// before it is split into bytes.
        /// </summary>
        private void GenerateData4OverTempSettingsMessage(Message canMessage)
        {
            if (batteryArrayVm.AlarmWarningThresholdVm.CellOverTempAlarmEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellOverTempAlarmEnter;
                canMessage.Data[0] = (byte)(threshold / 256);
                canMessage.Data[1] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellOverTempAlarmExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellOverTempAlarmExit;
                canMessage.Data[2] = (byte)(threshold / 256);
                canMessage.Data[3] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellOverTempWarningEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellOverTempWarningEnter;
                canMessage.Data[4] = (byte)(threshold / 256);
                canMessage.Data[5] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellOverTempWarningExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellOverTempWarningExit;
                canMessage.Data[6] = (byte)(threshold / 256);
                canMessage.Data[7] = (byte)(threshold % 256);
            }
        }

        /// <summary>
        /// Same byte layout, filled from the under-temperature alarm and warning enter and exit
        /// thresholds.
        /// </summary>
        private void GenerateData4UnderTempSettingsMessage(Message canMessage)
        {
            if (batteryArrayVm.AlarmWarningThresholdVm.CellUnderTempAlarmEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellUnderTempAlarmEnter;
                canMessage.Data[0] = (byte)(threshold / 256);
                canMessage.Data[1] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellUnderTempAlarmExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellUnderTempAlarmExit;
                canMessage.Data[2] = (byte)(threshold / 256);
                canMessage.Data[3] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellUnderTempWarningEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellUnderTempWarningEnter;
                canMessage.Data[4] = (byte)(threshold / 256);
                canMessage.Data[5] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.CellUnderTempWarningExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.CellUnderTempWarningExit;
                canMessage.Data[6] = (byte)(threshold / 256);
                canMessage.Data[7] = (byte)(threshold % 256);
            }
        }

        /// <summary>
        /// Same byte layout, filled from the cell temperature delta thresholds.
        /// </summary>
        private void GenerateData4HighCellDiffTempSettingsMessage(Message canMessage)
        {
            if (batteryArrayVm.AlarmWarningThresholdVm.HighCellTempDeltaAlarmEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighCellTempDeltaAlarmEnter;
                canMessage.Data[0] = (byte)(threshold / 256);
                canMessage.Data[1] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighCellTempDeltaAlarmExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighCellTempDeltaAlarmExit;
                canMessage.Data[2] = (byte)(threshold / 256);
                canMessage.Data[3] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighCellTempDeltaWarningEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighCellTempDeltaWarningEnter;
                canMessage.Data[4] = (byte)(threshold / 256);
                canMessage.Data[5] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighCellTempDeltaWarningExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighCellTempDeltaWarningExit;
                canMessage.Data[6] = (byte)(threshold / 256);
                canMessage.Data[7] = (byte)(threshold % 256);
            }
        }

        /// <summary>
        /// Same byte layout, filled from the cell temperature rise thresholds.
        /// </summary>
        private void GenerateData4HighCellTempRiseSettingsMessage(Message canMessage)
        {
            if (batteryArrayVm.AlarmWarningThresholdVm.HighCellTempRiseAlarmEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighCellTempRiseAlarmEnter;
                canMessage.Data[0] = (byte)(threshold / 256);
                canMessage.Data[1] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighCellTempRiseAlarmExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighCellTempRiseAlarmExit;
                canMessage.Data[2] = (byte)(threshold / 256);
                canMessage.Data[3] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighCellTempRiseWarningEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighCellTempRiseWarningEnter;
                canMessage.Data[4] = (byte)(threshold / 256);
                canMessage.Data[5] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighCellTempRiseWarningExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighCellTempRiseWarningExit;
                canMessage.Data[6] = (byte)(threshold / 256);
                canMessage.Data[7] = (byte)(threshold % 256);
            }
        }

        /// <summary>
        /// Same byte layout, filled from the charge rate thresholds.
        /// </summary>
        private void GenerateData4HighChargeRateSettingsMessage(Message canMessage)
        {
            if (batteryArrayVm.AlarmWarningThresholdVm.HighChargeRateAlarmEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighChargeRateAlarmEnter;
                canMessage.Data[0] = (byte)(threshold / 256);
                canMessage.Data[1] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighChargeRateAlarmExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighChargeRateAlarmExit;
                canMessage.Data[2] = (byte)(threshold / 256);
                canMessage.Data[3] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighChargeRateWarningEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighChargeRateWarningEnter;
                canMessage.Data[4] = (byte)(threshold / 256);
                canMessage.Data[5] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighChargeRateWarningExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighChargeRateWarningExit;
                canMessage.Data[6] = (byte)(threshold / 256);
                canMessage.Data[7] = (byte)(threshold % 256);
            }
        }

        /// <summary>
        /// Same byte layout, filled from the discharge rate thresholds.
        /// </summary>
        private void GenerateData4HighDischargeRateSettingsMessage(Message canMessage)
        {
            if (batteryArrayVm.AlarmWarningThresholdVm.HighDischargeRateAlarmEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighDischargeRateAlarmEnter;
                canMessage.Data[0] = (byte)(threshold / 256);
                canMessage.Data[1] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighDischargeRateAlarmExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighDischargeRateAlarmExit;
                canMessage.Data[2] = (byte)(threshold / 256);
                canMessage.Data[3] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighDischargeRateWarningEnter != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighDischargeRateWarningEnter;
                canMessage.Data[4] = (byte)(threshold / 256);
                canMessage.Data[5] = (byte)(threshold % 256);
            }

            if (batteryArrayVm.AlarmWarningThresholdVm.HighDischargeRateWarningExit != null)
            {
                ushort threshold =
                    (ushort)batteryArrayVm.AlarmWarningThresholdVm.HighDischargeRateWarningExit;
                canMessage.Data[6] = (byte)(threshold / 256);
                canMessage.Data[7] = (byte)(threshold % 256);
            }
        }

        /// <summary>
        /// Byte 0 takes only the low byte of TargetSoc: 80 is sent as 80, and larger values lose
        /// their high byte. Stored energy goes in bytes 1–2 and Ah in bytes 3–4, high byte first.
        /// </summary>
        private void GenerateData4AlreadyFinishChargingMessage(Message canMessage)
        {
            if (batteryArrayVm.TargetSoc != null)
            {
                ushort targetSoc = (ushort)batteryArrayVm.TargetSoc;
                canMessage.Data[0] = (byte)(targetSoc % 256);
            }
            if (batteryArrayVm.StoredEnergyKwh != null)
            {
                ushort tmp = (ushort)batteryArrayVm.StoredEnergyKwh;
                canMessage.Data[1] = (byte)(tmp / 256);
                canMessage.Data[2] = (byte)(tmp % 256);
            }
            if (batteryArrayVm.Ah != null)
            {
                ushort tmp = (ushort)batteryArrayVm.Ah;
                canMessage.Data[3] = (byte)(tmp / 256);
                canMessage.Data[4] = (byte)(tmp % 256);
            }
        }

        /// <summary>
        /// Byte 0 puts the Bpm type id in the upper four bits and the permitted string id in the
        /// lower four, so string 3 gives a low nibble of 3; an id of 16 or more spills into the
        /// upper bits. Byte 1 repeats the string id.
        /// </summary>
        private void GenerateData4CloseContactorPermissionMessage(Message canMessage)
        {
            canMessage.Data[0] = (byte)((byte)DeviceTypeId.Bpm * 16 + globalSettingVm.PermittedStringId);
            canMessage.Data[1] = globalSettingVm.PermittedStringId;
        }

        /// <summary>
        /// Fixed payload 0x00, 0x01 with StringId 0. ref is needed because StringId is a field of
        /// the value-type Message; the Data writes would reach the caller either way.
        /// </summary>
        private void GenerateHeartbeatMessage(ref Message canMessage)
        {
            canMessage.Data[0] = 0x00;
            canMessage.Data[1] = 0x01;
            canMessage.StringId = 0;
        }

        /// <summary>
        /// Collects history chunks for a pack of the selected string; the frame's StringId is not
        /// used. Bytes 0–1 give the chunk index, high byte first, and bytes 2–7 are stored at index
        /// × 6, so chunk 5 fills bytes 30–35.
        /// </summary>
        private void ProcessWarrantyDataMessage(Message canMessage)
        {
            // Accepts DeviceId 1 to 22. A chunk index outside the history arrays throws, and the
            // caller's catch drops the frame.
            if ((canMessage.DeviceId >= 1) && (canMessage.DeviceId <= 22))
            {
                int value = canMessage.Data[0]*256 + canMessage.Data[1];

                BatteryArrayVm.SelectedBatteryString.PackList[canMessage.DeviceId - 1].IsHistoryDataReceived[value] = true;
                for (int i = 0; i < 6; i++)
                {
                    BatteryArrayVm.SelectedBatteryString.PackList[canMessage.DeviceId - 1].HistoryBytes[value * 6 + i] = canMessage.Data[2 + i];
                }

                bool isFinishedReceiving = true;
                // Complete once every one of the first HistoryMsgAmount chunks has arrived since
                // the last pack selection cleared the flags.
                for (int k = 0; k < BatteryArrayVm.SelectedBatteryString.PackList[canMessage.DeviceId - 1].HistoryMsgAmount; k++)
                {
                    if (!BatteryArrayVm.SelectedBatteryString.PackList[canMessage.DeviceId - 1].IsHistoryDataReceived[k])
                    {
                        isFinishedReceiving = false;
                        break;
                    }
                }

                if (isFinishedReceiving)
                {
                    // The history view is refreshed on the UI thread once, when the last missing
                    // chunk arrives.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        BatteryArrayVm.SelectedBatteryString.PackList[canMessage.DeviceId - 1].UpdateHistoryData());
                }
            }
        }

        #region Save messages to database.
        /// <summary>
        /// Builds an INSERT by joining values into the SQL text. Single quotes in the raw data are
        /// doubled so the literal stays closed. dbType is compared case-insensitively, and anything
        /// other than Data or Awe writes nothing.
        /// </summary>
        private void SaveCanMessage(DisplayCanMessageViewModel vm, string dbType)
        {
            StringBuilder sqlStr = new StringBuilder(@"INSERT INTO Message ([TimeStamp], MsgGroup, MsgId");
            sqlStr.Append(@", DevId, Data, StringId, Sender) VALUES ('");
            // The timestamp is DateTime.Now in its default current-culture text form, and the
            // message and device ids are written as two hex digits: 10 becomes "0A".
            sqlStr.Append(DateTime.Now + @"', '" + vm.MsgGroupId + @"', '" + vm.MessageId.ToString("X2") + @"', ");
            sqlStr.Append(@"'" + vm.DeviceId.ToString("X2") + @"', '" + (vm.RawData ?? "").Replace("'", "''") + @"', '" + vm.StringId + @"', ");
            sqlStr.Append(@" '" + vm.SenderDeviceType + @"')");

            if (dbType.ToUpper() == "DATA")
            {
                arrayDataMsgDb.Insert(sqlStr.ToString());
            }
            else if (dbType.ToUpper()== "AWE")
            {
                arrayAweMsgDb.Insert(sqlStr.ToString());
            }
        }

        /// <summary>
        /// Writes one row of the twelve cell voltages of the frame's string and pack, divided by
        /// 1000 to three decimals: 3650 becomes "3.650". A missing cell is written as the text
        /// 'null'. Any failure is swallowed and the row is skipped.
        /// </summary>
        private void SavePackCellVoltage(Message message)
        {
            try
            {
                StringBuilder sqlStr = new StringBuilder(@"INSERT INTO Voltage ([TimeStamp], StrNum, BpNum");
                for (int i = 1; i <= 12; i++)
                {
                    sqlStr.Append(@", Cell" + i);
                }
                sqlStr.Append(@") VALUES ('");
                sqlStr.Append(DateTime.Now + @"', '" + message.StringId + @"', '" + message.DeviceId + @"'");
                for (int i = 0; i < 12; i++)
                {
                    if (BatteryArrayVm.StringList[message.StringId - 1].PackList[message.DeviceId - 1].CellList[i].Voltage == null)
                    {
                        sqlStr.Append(@", 'null'");
                    }
                    else
                    {
                        sqlStr.Append(@", '" +
                                      ((float)
                                       (BatteryArrayVm.StringList[message.StringId - 1].PackList[message.DeviceId - 1].CellList[i].Voltage) /
                                       1000).ToString("F3") + @"'");
                    }
                }
                sqlStr.Append(@")");
                cellValuesDb.Insert(sqlStr.ToString());
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Temperatures are divided by 10 to one decimal: 253 becomes "25.3" and −100 becomes
        /// "-10.0". Missing cells and failures are handled as for voltages.
        /// </summary>
        private void SavePackCellTemperature(Message message)
        {
            try
            {
                StringBuilder sqlStr = new StringBuilder(@"INSERT INTO Temperature ([TimeStamp], StrNum, BpNum");
                for (int i = 1; i <= 12; i++)
                {
                    sqlStr.Append(@", Cell" + i);
                }
                sqlStr.Append(@") VALUES ('");
                sqlStr.Append(DateTime.Now + @"', '" + message.StringId + @"', '" + message.DeviceId + @"'");
                for (int i = 0; i < 12; i++)
                {
                    if (BatteryArrayVm.StringList[message.StringId - 1].PackList[message.DeviceId - 1].CellList[i].Temperature == null)
                    {
                        sqlStr.Append(@", 'null'");
                    }
                    else
                    {
                        sqlStr.Append(@", '" +
                                      ((float)
                                       (BatteryArrayVm.StringList[message.StringId - 1].PackList[message.DeviceId - 1].CellList[i].Temperature) /
                                       10).ToString("F1") + @"'");
                    }
                }
                sqlStr.Append(@")");
                cellValuesDb.Insert(sqlStr.ToString());
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Writes the string's high, average and low voltage, divided by 1000 to three decimals. A
        /// null statistic throws on the cast to float, and the empty catch skips the row.
        /// </summary>
        private void SaveStringVoltageHla(Message message)
        {
            try
            {
                StringBuilder sqlStr = new StringBuilder(@"INSERT INTO StringVoltageHla ([TimeStamp], StrNum, High, Average, Low");
                sqlStr.Append(@") VALUES ('");
                sqlStr.Append(DateTime.Now + @"', '" + message.StringId + @"'");
                sqlStr.Append(@", '" + ((float)(BatteryArrayVm.StringList[message.StringId - 1].QueriedStatistics.HighVoltage) / 1000).ToString("F3") + @"'");
                sqlStr.Append(@", '" + ((float)(BatteryArrayVm.StringList[message.StringId - 1].QueriedStatistics.AverageVoltage) / 1000).ToString("F3") + @"'");
                sqlStr.Append(@", '" + ((float)(BatteryArrayVm.StringList[message.StringId - 1].QueriedStatistics.LowVoltage) / 1000).ToString("F3") + @"'");
                sqlStr.Append(@")");
                hlaValuesDb.Insert(sqlStr.ToString());
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Writes the string's high, average and low temperature, divided by 10 to one decimal,
        /// with the same handling of null values.
        /// </summary>
        private void SaveStringTemperatureHla(Message message)
        {
            try
            {
                StringBuilder sqlStr = new StringBuilder(@"INSERT INTO StringTempHla ([TimeStamp], StrNum, High, Average, Low");
                sqlStr.Append(@") VALUES ('");
                sqlStr.Append(DateTime.Now + @"', '" + message.StringId + @"'");
                sqlStr.Append(@", '" + ((float)(BatteryArrayVm.StringList[message.StringId - 1].QueriedStatistics.HighTemperature) / 10).ToString("F1") + @"'");
                sqlStr.Append(@", '" + ((float)(BatteryArrayVm.StringList[message.StringId - 1].QueriedStatistics.AverageTemperature) / 10).ToString("F1") + @"'");
                sqlStr.Append(@", '" + ((float)(BatteryArrayVm.StringList[message.StringId - 1].QueriedStatistics.LowTemperature) / 10).ToString("F1") + @"'");
                sqlStr.Append(@")");
                hlaValuesDb.Insert(sqlStr.ToString());
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Create new database files for recording. The file name ends with a time stamp in the format "yyMMdd HHmmss",
        /// e.g. "DataMsg Array-String 101219 200000.mdb".
        /// </summary>
        private void CreateNewDbFile(string dbType)
        {
            // Each branch resets its counter, creates the folder if needed, copies a template
            // under a timestamped name and points the handle at the copy. File.Copy overwrites, so
            // two files of one type created within the same second end up as a single file. Any
            // failure shows one error box after the counter has already been reset.
            try
            {
                string srcFileName = AppDomain.CurrentDomain.BaseDirectory + @"Configuration\RecordTemplate.mdb";
                string desFileName;
                if (dbType.ToUpper() == "DATA")
                {
                    dataMsgsCounter = 0;

                    desFileName = DatabaseSettingVm.DatabaseLocation + @"DataMsgsRecord\";
                    if (!Directory.Exists(desFileName))
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(desFileName);
                        dirInfo.Create();
                    }
                    desFileName = desFileName + "DataMsg Array-String " + DateTime.Now.ToString("yyMMdd HHmmss") + ".mdb";
                    File.Copy(srcFileName, desFileName, true);
                    arrayDataMsgDb.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=";
                    arrayDataMsgDb.ConnectionString += desFileName;
                    // The connection object is reset after the connection string changes.
                    arrayDataMsgDb.OleDbConn = null;
                }
                else if (dbType.ToUpper() == "AWE")
                {
                    aweMsgsCounter = 0;

                    desFileName = DatabaseSettingVm.DatabaseLocation + @"AweMsgsRecord\";
                    if (!Directory.Exists(desFileName))
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(desFileName);
                        dirInfo.Create();
                    }

                    desFileName = desFileName + "AweMsg Array-String " + DateTime.Now.ToString("yyMMdd HHmmss") + ".mdb";
                    File.Copy(srcFileName, desFileName, true);
                    // Only the AWE branch calls DisconnectDb before its handle is pointed at the
                    // new file.
                    arrayAweMsgDb.DisconnectDb();
                    arrayAweMsgDb.OleDbConn = null;
                    arrayAweMsgDb.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=";
                    arrayAweMsgDb.ConnectionString += desFileName;
                    arrayAweMsgDb.OleDbConn = null;
                }
                else if (dbType.ToUpper() == "CELLVALUES")
                {
                    // Cell values and HLA values use their own templates instead of
                    // RecordTemplate.mdb.
                    srcFileName = AppDomain.CurrentDomain.BaseDirectory + @"Configuration\CellValues.mdb";

                    cellValuesMsgCounter = 0;

                    desFileName = DatabaseSettingVm.DatabaseLocation + @"CellValuesRecord\";
                    if (!Directory.Exists(desFileName))
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(desFileName);
                        dirInfo.Create();
                    }
                    desFileName = desFileName + "CellValues " + DateTime.Now.ToString("yyMMdd HHmmss") + ".mdb";
                    File.Copy(srcFileName, desFileName, true);
                    cellValuesDb.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=";
                    cellValuesDb.ConnectionString += desFileName;
                    cellValuesDb.OleDbConn = null;
                }
                else if (dbType.ToUpper() == "HLAVALUES")
                {
                    srcFileName = AppDomain.CurrentDomain.BaseDirectory + @"Configuration\HlaValues.mdb";

                    hlaValuesMsgCounter = 0;

                    desFileName = DatabaseSettingVm.DatabaseLocation + @"HlaValuesRecord\";
                    if (!Directory.Exists(desFileName))
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(desFileName);
                        dirInfo.Create();
                    }
                    desFileName = desFileName + "HlaValues " + DateTime.Now.ToString("yyMMdd HHmmss") + ".mdb";
                    File.Copy(srcFileName, desFileName, true);
                    hlaValuesDb.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=";
                    hlaValuesDb.ConnectionString += desFileName;
                    hlaValuesDb.OleDbConn = null;
                }
            }
            catch
            {
                MessageBox.Show("Failed to create Database folders or copy Database files!", "Error:", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        #endregion
    }
}
