namespace CanMessage
{
    /// <summary>
    /// One interpreted CAN message: the identifier fields and the data bytes. A value type, so a
    /// copy can be changed without touching the original; the copies share the Data array.
    /// </summary>
    public struct Message
    {
        /// <summary>
        /// Creates a message with room for the given number of data bytes, all zero.
        /// </summary>
        public Message(int dataLength) : this()
        {
            Data = new byte[dataLength];
        }

        public byte MessageGroupId { get; set; }

        public byte MessageId { get; set; }

        public byte DeviceTypeId { get; set; }

        public byte StringId { get; set; }

        public byte DeviceId { get; set; }

        public byte DataLength { get; set; }

        public byte RemoteFlag { get; set; }

        /// <summary>
        /// Null for a message made without a length, such as the auto-send queries.
        /// </summary>
        public byte[] Data { get; private set; }
    }
}
