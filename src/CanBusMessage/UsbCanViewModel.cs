using GalaSoft.MvvmLight;

namespace CanBusMessage
{
    /// <summary>
    /// The two-channel USBCAN adapter. The device is opened with the first channel and closed
    /// with the last; channelIndex 0 is Channel1 and 1 is Channel2.
    /// </summary>
    public class UsbCanViewModel : ViewModelBase
    {
        public UsbCanViewModel()
        {
            Channel1 = new UsbCanChannelViewModel(this, 0);
            Channel2 = new UsbCanChannelViewModel(this, 1);
        }

        public UsbCanChannelViewModel Channel1 { get; private set; }

        public UsbCanChannelViewModel Channel2 { get; private set; }

        /// <summary>
        /// Reads one received frame of the channel; false when the channel is closed or nothing
        /// has arrived.
        /// </summary>
        public bool ReceiveMessage(int channelIndex, ref CanObj canObj)
        {
            UsbCanChannelViewModel channel = GetChannel(channelIndex);
            if (!channel.ChannelStatus ||
                ControlCan.VCI_Receive(ControlCan.DeviceType, ControlCan.DeviceIndex, (uint)channelIndex, ref canObj, 1, 0) != 1)
            {
                return false;
            }

            channel.ReceivedCounter++;
            return true;
        }

        /// <summary>
        /// Transmits one frame on the channel; false when the channel is closed or the adapter
        /// refuses it.
        /// </summary>
        public bool SendMessage(int channelIndex, CanObj canObj)
        {
            UsbCanChannelViewModel channel = GetChannel(channelIndex);
            if (!channel.ChannelStatus ||
                ControlCan.VCI_Transmit(ControlCan.DeviceType, ControlCan.DeviceIndex, (uint)channelIndex, ref canObj, 1) != 1)
            {
                return false;
            }

            channel.SentCounter++;
            return true;
        }

        /// <summary>
        /// Opens the device unless the other channel holds it open already.
        /// </summary>
        internal bool OpenDevice(UsbCanChannelViewModel channel)
        {
            return GetOtherChannel(channel).ChannelStatus ||
                   ControlCan.VCI_OpenDevice(ControlCan.DeviceType, ControlCan.DeviceIndex, 0) == 1;
        }

        /// <summary>
        /// Closes the device unless the other channel still uses it.
        /// </summary>
        internal void CloseDevice(UsbCanChannelViewModel channel)
        {
            if (!GetOtherChannel(channel).ChannelStatus)
            {
                ControlCan.VCI_CloseDevice(ControlCan.DeviceType, ControlCan.DeviceIndex);
            }
        }

        private UsbCanChannelViewModel GetChannel(int channelIndex)
        {
            return channelIndex == 0 ? Channel1 : Channel2;
        }

        private UsbCanChannelViewModel GetOtherChannel(UsbCanChannelViewModel channel)
        {
            return channel == Channel1 ? Channel2 : Channel1;
        }
    }
}
