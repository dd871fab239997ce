using CanMessage;

namespace ViewModel
{
    /// <summary>
    /// One row of the received or sent message list.
    /// </summary>
    public class DisplayCanMessageViewModel
    {
        public string TimeStamp { get; set; }

        /// <summary>
        /// The channel the frame went over, 1 or 2.
        /// </summary>
        public int Channel { get; set; }

        public string CanId { get; set; }

        public byte MsgGroupId { get; set; }

        public byte MessageId { get; set; }

        public byte StringId { get; set; }

        public byte DeviceId { get; set; }

        public byte DataLength { get; set; }

        /// <summary>
        /// The data bytes in hexadecimal, separated by spaces.
        /// </summary>
        public string RawData { get; set; }

        public DeviceTypeId SenderDeviceType { get; set; }

        public DeviceTypeId ReceiverDeviceType { get; set; }
    }
}
