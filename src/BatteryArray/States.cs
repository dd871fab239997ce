namespace ViewModel
{
    /// <summary>
    /// The state a pack reports in its status frame (byte 0).
    /// </summary>
    public enum PackState
    {
        Normal = 0,
        Warning = 1,
        Alarm = 2,
        Offline = 3,
        Unknown = 4
    }

    /// <summary>
    /// The state a string reports, the raw byte of its frame.
    /// </summary>
    public enum StringState
    {
        Normal = 0,
        Warning = 1,
        Alarm = 2,
        Offline = 3
    }

    /// <summary>
    /// The operating mode of a string or of the array, the raw byte of its frame.
    /// </summary>
    public enum StringMode
    {
        Standby = 0,
        Charge = 1,
        Discharge = 2
    }
}
