namespace CanMessage
{
    /// <summary>
    /// What an alarm, warning or error frame (message group 0, 1 or 2) says: which alarm, for
    /// which pack, and whether it is set or cleared.
    /// </summary>
    public struct AlarmWarningMessage
    {
        public AlarmWarningMessageGroup GroupId { get; set; }

        /// <summary>
        /// 1-based pack number, the frame's device id.
        /// </summary>
        public byte PackNumber { get; set; }

        public bool IsSet { get; set; }
    }
}
