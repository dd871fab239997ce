using System;
using System.Linq;
using CanBusMessage;
using CanBusMessage.AdvCan;
using CanMessage;
using ViewModel;

namespace Interpreter
{
    /// <summary>
    /// Turns messages into CAN frames and back. The 29-bit extended identifier holds, from the
    /// top: message group (5 bits), message id (8), device type (4), string id (4), device id (8).
    /// </summary>
    public static class MessageInterpreter
    {
        private const uint MaxExtendedId = 0x1fffffff;

        public static CanObj GetRawMessage(Message message)
        {
            var canObj = new CanObj
            {
                ID = GetId(message),
                RemoteFlag = message.RemoteFlag,
                ExternFlag = 1,
                Data = new byte[8],
                Reserved = new byte[3]
            };
            canObj.DataLen = CopyData(message, canObj.Data);
            return canObj;
        }

        public static CanmsgT GetAdvRawMessage(Message message)
        {
            var canmsgT = new CanmsgT
            {
                Flags = CanmsgT.FlagExtended | (message.RemoteFlag != 0 ? CanmsgT.FlagRemote : 0),
                ID = GetId(message),
                Data = new byte[8]
            };
            canmsgT.DataLen = CopyData(message, canmsgT.Data);
            return canmsgT;
        }

        /// <summary>
        /// Null when the frame's identifier is wider than 29 bits or its length doesn't fit.
        /// </summary>
        public static Message? GetInterpretedMessage(CanObj canObj)
        {
            if ((canObj.ID > MaxExtendedId) || (canObj.DataLen > 8) ||
                ((canObj.DataLen > 0) && ((canObj.Data == null) || (canObj.Data.Length < canObj.DataLen))))
            {
                return null;
            }

            var message = new Message(canObj.DataLen)
            {
                MessageGroupId = (byte)(canObj.ID >> 24),
                MessageId = (byte)(canObj.ID >> 16),
                DeviceTypeId = (byte)((canObj.ID >> 12) & 0x0f),
                StringId = (byte)((canObj.ID >> 8) & 0x0f),
                DeviceId = (byte)canObj.ID,
                DataLength = canObj.DataLen,
                RemoteFlag = canObj.RemoteFlag
            };
            if (canObj.DataLen > 0)
            {
                Array.Copy(canObj.Data, message.Data, canObj.DataLen);
            }
            return message;
        }

        /// <summary>
        /// A row of the received or sent list; null when the frame doesn't decode.
        /// </summary>
        public static DisplayCanMessageViewModel GetDisplayCanMessageVm(CanObj canObj, int channel,
                                                                        DeviceTypeId sender, DeviceTypeId receiver)
        {
            Message? message = GetInterpretedMessage(canObj);
            if (message == null)
            {
                return null;
            }

            Message msg = message.Value;
            return new DisplayCanMessageViewModel
            {
                TimeStamp = DateTime.Now.ToString("HH:mm:ss.fff"),
                Channel = channel,
                CanId = canObj.ID.ToString("X8"),
                MsgGroupId = msg.MessageGroupId,
                MessageId = msg.MessageId,
                StringId = msg.StringId,
                DeviceId = msg.DeviceId,
                DataLength = msg.DataLength,
                RawData = string.Join(" ", msg.Data.Select(b => b.ToString("X2"))),
                SenderDeviceType = sender,
                ReceiverDeviceType = receiver
            };
        }

        public static DisplayCanMessageViewModel GetDisplayCanMessageVm(CanmsgT canmsgT, int channel,
                                                                        DeviceTypeId sender, DeviceTypeId receiver)
        {
            return GetDisplayCanMessageVm(canmsgT.ToCanObj(), channel, sender, receiver);
        }

        /// <summary>
        /// Null unless the frame is of message group 0, 1 or 2 (alarm, warning, error). The
        /// message id names the alarm, the device id the pack, and Data[0] 0xff sets it.
        /// </summary>
        public static AlarmWarningMessage? GetStringAlarmMessage(CanObj canObj)
        {
            Message? message = GetInterpretedMessage(canObj);
            if ((message == null) || (message.Value.MessageGroupId > (byte)MessageGroupId.Error))
            {
                return null;
            }

            Message msg = message.Value;
            return new AlarmWarningMessage
            {
                GroupId = (AlarmWarningMessageGroup)msg.MessageId,
                PackNumber = msg.DeviceId,
                IsSet = (msg.DataLength > 0) && (msg.Data[0] == 0xff)
            };
        }

        private static uint GetId(Message message)
        {
            return ((uint)(message.MessageGroupId & 0x1f) << 24) | ((uint)message.MessageId << 16) |
                   ((uint)(message.DeviceTypeId & 0x0f) << 12) | ((uint)(message.StringId & 0x0f) << 8) | message.DeviceId;
        }

        /// <summary>
        /// Copies the message's data into the frame's 8 bytes and returns the frame length. A
        /// message without data gives an empty frame.
        /// </summary>
        private static byte CopyData(Message message, byte[] frameData)
        {
            byte length = message.Data == null ? (byte)0 : (byte)Math.Min(Math.Min(message.DataLength, message.Data.Length), 8);
            if (length > 0)
            {
                Array.Copy(message.Data, frameData, length);
            }
            return length;
        }
    }
}
