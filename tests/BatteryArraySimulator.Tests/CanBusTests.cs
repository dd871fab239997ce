/*
 * Tests that CAN frames pass between the two channels of the USB-CAN and AdvCAN view models, which
 * the tests expect to be connected so that a frame sent on one arrives on the other. Each test
 * opens channels with OpenCloseCommand, which toggles a channel between open and closed, and
 * closes them again in finally so a failed assertion leaves no channel open. Frames are built from
 * a Message, sent, received and decoded back into a Message to check that every field survives the
 * round trip.
 */
using CanBusMessage;
using CanBusMessage.AdvCan;
using CanMessage;
using Interpreter;
using Xunit;

namespace BatteryArraySimulator.Tests
{
    public class CanBusTests
    {
        private static Message NewMessage()
        {
            // Eight data bytes with DataLength 8, so the whole payload travels.
            var message = new Message(8)
            {
                MessageGroupId = 4, MessageId = (byte)StringMessageId.StringCurrent, DeviceTypeId = (byte)DeviceTypeId.Pcs,
                StringId = 3, DeviceId = 0, DataLength = 8
            };
            // Bytes 0x10 to 0x17 all differ, so a reordered or shifted payload fails the
            // comparison.
            for (byte i = 0; i < 8; i++)
            {
                message.Data[i] = (byte)(0x10 + i);
            }
            return message;
        }

        private static void AssertSameMessage(Message expected, Message? actual)
        {
            // Checked first because reading Value on a null Message? throws
            // InvalidOperationException, which would hide the failed decode.
            Assert.True(actual.HasValue);
            Assert.Equal(expected.MessageGroupId, actual.Value.MessageGroupId);
            Assert.Equal(expected.MessageId, actual.Value.MessageId);
            Assert.Equal(expected.DeviceTypeId, actual.Value.DeviceTypeId);
            Assert.Equal(expected.StringId, actual.Value.StringId);
            Assert.Equal(expected.DeviceId, actual.Value.DeviceId);
            Assert.Equal(expected.DataLength, actual.Value.DataLength);
            Assert.Equal(expected.Data, actual.Value.Data);
        }

        [Fact]
        public void UsbCanFrameSentOnChannel2ArrivesOnChannel1()
        {
            var usbCan = new UsbCanViewModel();
            // Both channels get the same baud rate index so they can exchange frames.
            usbCan.Channel1.BaudrateIndex = 7;
            usbCan.Channel2.BaudrateIndex = 7;
            usbCan.Channel1.OpenCloseCommand.Execute(null);
            usbCan.Channel2.OpenCloseCommand.Execute(null);
            try
            {
                Assert.True(usbCan.Channel1.ChannelStatus && usbCan.Channel2.ChannelStatus);
                Message sent = NewMessage();
                CanObj frame = MessageInterpreter.GetRawMessage(sent);

                // Channel index 1 is Channel2 and index 0 is Channel1, matching the test name.
                Assert.True(usbCan.SendMessage(1, frame));
                var received = new CanObj();
                Assert.True(usbCan.ReceiveMessage(0, ref received));

                Assert.Equal(frame.ID, received.ID);
                Assert.Equal(frame.Data, received.Data);
                AssertSameMessage(sent, MessageInterpreter.GetInterpretedMessage(received));
                Assert.Equal(1, usbCan.Channel2.SentCounter);
                Assert.Equal(1, usbCan.Channel1.ReceivedCounter);
                // A second read must find nothing, which shows that exactly one frame arrived.
                Assert.False(usbCan.ReceiveMessage(0, ref received));
            }
            finally
            {
                usbCan.Channel1.OpenCloseCommand.Execute(null);
                usbCan.Channel2.OpenCloseCommand.Execute(null);
            }
        }

        [Fact]
        public void ClosedUsbCanChannelNeitherSendsNorReceives()
        {
            var usbCan = new UsbCanViewModel();
            // Only Channel1 is opened; Channel2 stays closed, so sending and reading on index 1
            // must fail and leave its counters at 0.
            usbCan.Channel1.OpenCloseCommand.Execute(null);
            try
            {
                CanObj frame = MessageInterpreter.GetRawMessage(NewMessage());
                var received = new CanObj();

                Assert.False(usbCan.SendMessage(1, frame));
                Assert.False(usbCan.ReceiveMessage(1, ref received));
                Assert.Equal(0, usbCan.Channel2.SentCounter);
                Assert.Equal(0, usbCan.Channel2.ReceivedCounter);

                // Two toggles in a row must leave the channel closed again.
                usbCan.Channel2.OpenCloseCommand.Execute(null);
                usbCan.Channel2.OpenCloseCommand.Execute(null);
                Assert.False(usbCan.Channel2.ChannelStatus);
            }
            finally
            {
                usbCan.Channel1.OpenCloseCommand.Execute(null);
            }
            // After the finally block, Channel1's single toggle has closed it.
            Assert.False(usbCan.Channel1.ChannelStatus);
        }

        [Fact]
        public void AdvCanFramesSentOnOnePortArriveOnTheOther()
        {
            var advCan = new AdvCanViewModel();
            advCan.Channel1.OpenCloseCommand.Execute(null);
            advCan.Channel2.OpenCloseCommand.Execute(null);
            try
            {
                Assert.True(advCan.Channel1.ChannelStatus && advCan.Channel2.ChannelStatus);
                Message first = NewMessage();
                Message second = NewMessage();
                // A different DeviceId tells the two frames apart, so the order in which they
                // arrive can be checked.
                second.DeviceId = 5;

                // Both frames go out in one SendMessages call and must arrive on Channel1 in the
                // order given.
                Assert.True(advCan.Channel2.SendMessages(new[]
                {
                    MessageInterpreter.GetAdvRawMessage(first), MessageInterpreter.GetAdvRawMessage(second)
                }));
                var received = new CanObj();
                Assert.True(advCan.Channel1.ReceiveMessage(ref received));
                AssertSameMessage(first, MessageInterpreter.GetInterpretedMessage(received));
                Assert.True(advCan.Channel1.ReceiveMessage(ref received));
                AssertSameMessage(second, MessageInterpreter.GetInterpretedMessage(received));
                Assert.False(advCan.Channel1.ReceiveMessage(ref received));
                Assert.Equal(2, advCan.Channel2.SentCounter);
                Assert.Equal(2, advCan.Channel1.ReceivedCounter);

                // Once Channel2 is closed, both sending and receiving on it must fail.
                advCan.Channel2.OpenCloseCommand.Execute(null);
                Assert.False(advCan.Channel2.SendMessages(new[] { MessageInterpreter.GetAdvRawMessage(first) }));
                Assert.False(advCan.Channel2.ReceiveMessage(ref received));
            }
            finally
            {
                advCan.Channel1.OpenCloseCommand.Execute(null);
                // The test body may already have closed Channel2, and toggling it then would
                // reopen it, so it is only toggled while open.
                if (advCan.Channel2.ChannelStatus)
                {
                    advCan.Channel2.OpenCloseCommand.Execute(null);
                }
            }
        }
    }
}
