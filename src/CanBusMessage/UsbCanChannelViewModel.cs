namespace CanBusMessage
{
    /// <summary>
    /// One channel of the USBCAN adapter: its baud rate, its state, its counters and the frames
    /// waiting to be sent on it.
    /// </summary>
    public class UsbCanChannelViewModel : CanChannelViewModel<CanObj>
    {
        public const string BaudrateIndexPropertyName = "BaudrateIndex";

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

        public UsbCanChannelViewModel(UsbCanViewModel device, uint channelIndex)
        {
            this.device = device;
            this.channelIndex = channelIndex;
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

        protected override void Open()
        {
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

        protected override void Close()
        {
            ControlCan.VCI_ResetCAN(ControlCan.DeviceType, ControlCan.DeviceIndex, channelIndex);
            ChannelStatus = false;
            device.CloseDevice(this);
        }
    }
}
