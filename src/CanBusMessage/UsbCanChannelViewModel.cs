using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace CanBusMessage
{
    /// <summary>
    /// One channel of the USBCAN adapter: its baud rate, its state, its counters and the frames
    /// waiting to be sent on it.
    /// </summary>
    public class UsbCanChannelViewModel : ViewModelBase
    {
        public const string BaudrateIndexPropertyName = "BaudrateIndex";
        public const string ReceivedCounterPropertyName = "ReceivedCounter";
        public const string SentCounterPropertyName = "SentCounter";
        public const string ChannelStatusPropertyName = "ChannelStatus";

        private static readonly string[] baudrateList =
            { "10kbps", "20kbps", "50kbps", "100kbps", "125kbps", "200kbps", "250kbps", "500kbps", "800kbps", "1000kbps" };

        /// <summary>
        /// The bus timing registers Timing0 and Timing1 for each rate of BaudrateList.
        /// </summary>
        private static readonly byte[,] timings =
        {
            { 0x31, 0x1c }, { 0x18, 0x1c }, { 0x09, 0x1c }, { 0x04, 0x1c }, { 0x03, 0x1c },
            { 0x81, 0xfa }, { 0x01, 0x1c }, { 0x00, 0x1c }, { 0x00, 0x16 }, { 0x00, 0x14 }
        };

        private readonly UsbCanViewModel device;
        private readonly uint channelIndex;
        private int baudrateIndex;
        private int receivedCounter;
        private int sentCounter;
        private bool channelStatus;
        private RelayCommand openCloseCommand;

        public UsbCanChannelViewModel(UsbCanViewModel device, uint channelIndex)
        {
            this.device = device;
            this.channelIndex = channelIndex;
            SendMessageList = new List<CanObj>();
        }

        public string[] BaudrateList
        {
            get { return baudrateList; }
        }

        /// <summary>
        /// Index into BaudrateList; it takes effect when the channel is opened.
        /// </summary>
        public int BaudrateIndex
        {
            get { return baudrateIndex; }
            set
            {
                if (baudrateIndex == value) { return; }
                baudrateIndex = value;
                RaisePropertyChanged(BaudrateIndexPropertyName);
            }
        }

        public int ReceivedCounter
        {
            get { return receivedCounter; }
            set
            {
                if (receivedCounter == value) { return; }
                receivedCounter = value;
                RaisePropertyChanged(ReceivedCounterPropertyName);
            }
        }

        public int SentCounter
        {
            get { return sentCounter; }
            set
            {
                if (sentCounter == value) { return; }
                sentCounter = value;
                RaisePropertyChanged(SentCounterPropertyName);
            }
        }

        /// <summary>
        /// True while the channel is open.
        /// </summary>
        public bool ChannelStatus
        {
            get { return channelStatus; }
            private set
            {
                if (channelStatus == value) { return; }
                channelStatus = value;
                RaisePropertyChanged(ChannelStatusPropertyName);
            }
        }

        public List<CanObj> SendMessageList { get; private set; }

        /// <summary>
        /// Opens a closed channel and closes an open one.
        /// </summary>
        public RelayCommand OpenCloseCommand
        {
            get
            {
                return openCloseCommand
                    ?? (openCloseCommand = new RelayCommand(ExecuteOpenCloseCommand));
            }
        }

        private void ExecuteOpenCloseCommand()
        {
            if (ChannelStatus)
            {
                ControlCan.VCI_ResetCAN(ControlCan.DeviceType, ControlCan.DeviceIndex, channelIndex);
                ChannelStatus = false;
                device.CloseDevice(this);
                return;
            }

            if (!device.OpenDevice(this))
            {
                return;
            }

            var config = new ControlCan.InitConfig
            {
                AccCode = 0,
                AccMask = 0xffffffff,
                Filter = 1,
                Timing0 = timings[BaudrateIndex, 0],
                Timing1 = timings[BaudrateIndex, 1],
                Mode = 0
            };
            if ((ControlCan.VCI_InitCAN(ControlCan.DeviceType, ControlCan.DeviceIndex, channelIndex, ref config) == 1) &&
                (ControlCan.VCI_StartCAN(ControlCan.DeviceType, ControlCan.DeviceIndex, channelIndex) == 1))
            {
                ChannelStatus = true;
            }
            else
            {
                device.CloseDevice(this);
            }
        }
    }
}
