namespace CanMessage
{
    /// <summary>
    /// Message groups. 0 to 2 carry alarms, warnings and errors, 4 the string and pack data,
    /// 14 the warranty and history data.
    /// </summary>
    public enum MessageGroupId : byte
    {
        Alarm = 0,
        Warning = 1,
        Error = 2,
        FromArray = 4,
        Warranty = 14
    }

    /// <summary>
    /// Device types in the identifier. The array controller (Awc) is this side.
    /// </summary>
    public enum DeviceTypeId : byte
    {
        Bpm = 1,
        Awc = 2,
        IoBrd = 3,
        Pcs = 4
    }

    /// <summary>
    /// The device type that the auto-send queries go out from.
    /// </summary>
    public enum DataSource : byte
    {
        BatteryArray = (byte)DeviceTypeId.Awc
    }

    /// <summary>
    /// Message ids of message group 4. The cell voltages come in three frames, 0xa2 to 0xa4, and
    /// the cell temperatures in 0xa6 to 0xa8, four cells each; only the first of each is named.
    /// </summary>
    public enum StringMessageId : byte
    {
        Heartbeat = 0x01,
        TargetValues = 0x02,
        StringTargetValue = 0x03,
        StringSelection = 0x04,
        PackSelection = 0x05,
        SetContactorState = 0x08,
        AlreadyFinishCharging = 0x09,
        CloseContactorPermission = 0x0a,

        OverVoltageAlarmWarningSettings = 0x10,
        UnderVoltageAlarmWarningSettings = 0x11,
        OverTempAlarmWarningSettings = 0x12,
        UnderTempAlarmWarningSettings = 0x13,
        HighCellDiffTempAlarmWarningSettings = 0x14,
        HighCellTempRiseAlarmWarningSettings = 0x15,
        HighChargeRateAlarmWarningSettings = 0x16,
        HighDischargeRateAlarmWarningSettings = 0x17,

        CellStresses = 0x50,
        StringCurrent = 0x51,
        StringVoltage = 0x52,
        StringTemperature = 0x53,
        StringInformation = 0x54,
        PackVoltage = 0x55,
        PackTemperature = 0x56,

        BpmState = 0xa0,
        CellVoltages = 0xa2,
        CellBalanceState = 0xa5,
        CellTemperatures = 0xa6,
        WarrantyTracking = 0xb0,
        ExtremeVoltageAndTemperature = 0xb1,
        MaxChargeAndDischargeCurrent = 0xb2
    }

    /// <summary>
    /// Messages from the array controller that go to the I/O board rather than to the PCS.
    /// </summary>
    public enum RelayMessageId : byte
    {
        SetContactorState = (byte)StringMessageId.SetContactorState
    }

    /// <summary>
    /// Message ids of message group 14.
    /// </summary>
    public enum WarrantyMessageId : byte
    {
        WarrantyDataQueryResult = 0x01
    }

    /// <summary>
    /// Result codes that an acknowledgement carries in Data[1].
    /// </summary>
    public enum AckCode : byte
    {
        SuccessfulOperation = 0x01,
        FailedToExecute = 0x02
    }

    /// <summary>
    /// The alarm an alarm, warning or error frame is about: its message id.
    /// </summary>
    public enum AlarmWarningMessageGroup : byte
    {
        OverTemperature = 0x01,
        HighTemperatureRise = 0x02,
        BmsFor2ndLife = 0x03
    }
}
