/*
 * Exercises MessageInterpreter, which turns a Message into a CanObj frame and back, builds display
 * rows and extracts alarm frames. It also covers MainDataService loading the configured array and
 * auto-send message lists from paths relative to the process working directory, the default
 * ordering of the rate thresholds, and how StringAweViewModel sets and clears per-pack alarm
 * flags. Helpers build 8-byte Pcs messages with StringId 9 and data bytes 1 to 8, so the
 * round-tripped fields can be compared one by one.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BatteryArraySimulator.Interface;
using BatteryArraySimulator.Service;
using BatteryArraySimulator.ViewModel;
using CanBusMessage;
using CanMessage;
using Interpreter;
using Xunit;

namespace BatteryArraySimulator.Tests
{
    public class MessageTests
    {
        private static Message NewMessage(byte group, byte messageId, byte deviceId)
        {
            var message = new Message(8)
            {
                MessageGroupId = group, MessageId = messageId, DeviceTypeId = (byte)DeviceTypeId.Pcs,
                StringId = 9, DeviceId = deviceId, DataLength = 8
            };
            for (byte i = 0; i < 8; i++)
            {
                message.Data[i] = (byte)(i + 1);
            }
            return message;
        }

        /// <summary>
        /// Builds a Warning-group OverTemperature frame whose device id is the pack number; data
        /// byte 0 is 0xff to set the alarm and 0x00 to clear it.
        /// </summary>
        private static AlarmWarningMessage AlarmFrame(byte packNumber, bool isSet)
        {
            Message message = NewMessage((byte)MessageGroupId.Warning, (byte)AlarmWarningMessageGroup.OverTemperature, packNumber);
            message.Data[0] = (byte)(isSet ? 0xff : 0x00);
            AlarmWarningMessage? awe = MessageInterpreter.GetStringAlarmMessage(MessageInterpreter.GetRawMessage(message));
            Assert.True(awe.HasValue);
            return awe.Value;
        }

        [Fact]
        public void MainDataServiceLoadsTheConfiguredMessagesOrHandsOnTheFailure()
        {
            IMainDataService dataService = new MainDataService();
            ObservableCollection<ArrayMessageViewModel> arrayMessages = null;
            ObservableCollection<Message> autoSendMessages = null;
            Exception arrayError = null, autoSendError = null;

            // A working directory without Configuration\ArrayMessages.xml.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // The callbacks are expected to run before the calls return, since the captured values
            // are checked right after.
            dataService.GetArrayMessageList((item, error) => { arrayMessages = item; arrayError = error; });
            dataService.GetAutoSendMessageList((item, error) => { autoSendMessages = item; autoSendError = error; });
            // On failure the list passed to the callback is null and the error is an IOException.
            Assert.Null(arrayMessages);
            Assert.IsAssignableFrom<IOException>(arrayError);
            Assert.Null(autoSendMessages);
            Assert.IsAssignableFrom<IOException>(autoSendError);

            // Restores the directory that holds the Configuration folder, so the same calls now
            // succeed.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            dataService.GetArrayMessageList((item, error) => arrayMessages = item);
            dataService.GetAutoSendMessageList((item, error) => autoSendMessages = item);

            Assert.Equal(15, arrayMessages.Count);
            ArrayMessageViewModel heartbeat = arrayMessages.Single(m => m.MessageName == "Heartbeat");
            Assert.Equal((byte)MessageGroupId.FromArray, heartbeat.MessageGroupId);
            Assert.Equal(8, heartbeat.DataLength);
            // Every configured array message name must also be a StringMessageId member.
            Assert.All(arrayMessages, m => Assert.True(Enum.IsDefined(typeof(StringMessageId), m.MessageName)));

            Assert.Equal(11, autoSendMessages.Count);
            // Filtering and sorting must leave exactly 0xa0, 0xa2 and 0xa6, so each of those ids
            // appears once.
            Assert.Equal(new byte[] { 0xa0, 0xa2, 0xa6 },
                         autoSendMessages.Select(m => m.MessageId).Where(id => id == 0xa0 || id == 0xa2 || id == 0xa6).OrderBy(id => id));
            Assert.All(autoSendMessages, m =>
            {
                Assert.Equal(4, m.MessageGroupId);
                Assert.Equal((byte)DeviceTypeId.Awc, m.DeviceTypeId);
                // Auto-send entries carry no data buffer.
                Assert.Null(m.Data);
            });
        }

        [Fact]
        public void MessageKeepsEveryFieldThroughACanFrameAndBadFramesGiveNull()
        {
            Message message = NewMessage(14, 0xa7, 22);

            CanObj frame = MessageInterpreter.GetRawMessage(message);
            Message? back = MessageInterpreter.GetInterpretedMessage(frame);

            // Frames are built with the extended-identifier flag set.
            Assert.Equal(1, frame.ExternFlag);
            Assert.True(back.HasValue);
            Assert.Equal(14, back.Value.MessageGroupId);
            Assert.Equal(0xa7, back.Value.MessageId);
            Assert.Equal((byte)DeviceTypeId.Pcs, back.Value.DeviceTypeId);
            Assert.Equal(9, back.Value.StringId);
            Assert.Equal(22, back.Value.DeviceId);
            Assert.Equal(8, back.Value.DataLength);
            Assert.Equal(message.Data, back.Value.Data);

            // Sets bit 29, beyond the 29 bits an extended identifier holds, and the frame must no
            // longer interpret.
            frame.ID = 0x20000000;
            Assert.Null(MessageInterpreter.GetInterpretedMessage(frame));
            frame = MessageInterpreter.GetRawMessage(message);
            // A length of 9 exceeds the 8-byte CAN payload and must also give null.
            frame.DataLen = 9;
            Assert.Null(MessageInterpreter.GetInterpretedMessage(frame));
        }

        [Fact]
        public void AutoSendQueryWithoutDataGivesAnEmptyFrame()
        {
            // No data buffer is given, so both frame builders must produce a zero-length frame.
            var query = new Message { MessageGroupId = 4, MessageId = 0xa2, DeviceTypeId = 2, StringId = 1, DeviceId = 3 };

            CanObj frame = MessageInterpreter.GetRawMessage(query);

            Assert.Equal(0, frame.DataLen);
            Assert.Equal(0xa2, MessageInterpreter.GetInterpretedMessage(frame).Value.MessageId);
            Assert.Equal(0, MessageInterpreter.GetAdvRawMessage(query).DataLen);
        }

        [Fact]
        public void ReceivedDisplayRowCarriesSenderReceiverIdsAndData()
        {
            Message message = NewMessage(4, (byte)StringMessageId.StringCurrent, 0);

            // Channel, sender and receiver come from the caller; the advRow passes the two roles
            // swapped.
            var row = MessageInterpreter.GetDisplayCanMessageVm(MessageInterpreter.GetRawMessage(message), 1,
                                                                DeviceTypeId.Pcs, DeviceTypeId.Awc);
            var advRow = MessageInterpreter.GetDisplayCanMessageVm(MessageInterpreter.GetAdvRawMessage(message), 1,
                                                                   DeviceTypeId.Awc, DeviceTypeId.Pcs);

            Assert.Equal(DeviceTypeId.Pcs, row.SenderDeviceType);
            Assert.Equal(DeviceTypeId.Awc, row.ReceiverDeviceType);
            Assert.Equal(1, row.Channel);
            Assert.Equal(4, row.MsgGroupId);
            Assert.Equal((byte)StringMessageId.StringCurrent, row.MessageId);
            Assert.Equal(9, row.StringId);
            Assert.Equal(0, row.DeviceId);
            // Raw data is shown as two-digit hex bytes separated by spaces.
            Assert.Equal("01 02 03 04 05 06 07 08", row.RawData);
            // Both frame builders give the same identifier and payload for this message.
            Assert.Equal(row.CanId, advRow.CanId);
            Assert.Equal(row.RawData, advRow.RawData);
            Assert.Equal(DeviceTypeId.Awc, advRow.SenderDeviceType);
        }

        [Fact]
        public void RateThresholdsLeaveTheirAlarmAndWarningNearerZeroThanTheyEnter()
        {
            var thresholds = new AlarmWarningThresholdViewModel();

            // Only the default values are checked: charge-rate exits lie below their enters,
            // discharge-rate exits above theirs.
            Assert.True(thresholds.HighChargeRateAlarmExit < thresholds.HighChargeRateAlarmEnter);
            Assert.True(thresholds.HighChargeRateWarningExit < thresholds.HighChargeRateWarningEnter);
            Assert.True(thresholds.HighDischargeRateAlarmExit > thresholds.HighDischargeRateAlarmEnter);
            Assert.True(thresholds.HighDischargeRateWarningExit > thresholds.HighDischargeRateWarningEnter);
        }

        [Fact]
        public void AlarmFramesSetAndClearTheirPacksFlagUpToPack22AndDataFramesAreNoAlarm()
        {
            var stringAwe = new StringAweViewModel();

            stringAwe.ProcessAwes(AlarmFrame(3, true));
            AlarmItemViewModel row = stringAwe.AlarmList.Single();
            Assert.Equal("OverTemperature", row.AlarmName);
            // Pack 3 sets list index 2, so pack numbers start at 1 while flag indices start at 0.
            Assert.Equal(new[] { 2 }, Enumerable.Range(0, 22).Where(i => row.IsAlarmSetList[i].IsAlarmSet));

            stringAwe.ProcessAwes(AlarmFrame(3, false));
            stringAwe.ProcessAwes(AlarmFrame(22, true));
            // Pack 22 maps to the last of the 22 flags (index 21); pack 23 changes no flag and
            // adds no row.
            stringAwe.ProcessAwes(AlarmFrame(23, true));
            // A later frame for the same alarm reuses the existing row rather than adding a new
            // one.
            Assert.Same(row, stringAwe.AlarmList.Single());
            Assert.Equal(new[] { 21 }, Enumerable.Range(0, 22).Where(i => row.IsAlarmSetList[i].IsAlarmSet));

            Message message = NewMessage(4, (byte)AlarmWarningMessageGroup.OverTemperature, 3);
            // The same alarm id outside the Warning group is not read as an alarm and gives null.
            Assert.Null(MessageInterpreter.GetStringAlarmMessage(MessageInterpreter.GetRawMessage(message)));
        }
    }
}
