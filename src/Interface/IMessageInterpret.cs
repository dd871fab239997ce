using System;
using CanMessage;

namespace BatteryArraySimulator.Interface
{
    /// <summary>
    /// IMessageInterpret is used to parse CAN messages
    /// </summary>
    interface IMessageInterpret
    {
        /// <summary>
        /// Returns null when the raw object gives no message, so callers must check HasValue.
        /// </summary>
        Message? GetInterpretedMessage(Object rawMessage);
        /// <summary>
        /// Inverse of GetInterpretedMessage, turning a message back into its raw form.
        /// </summary>
        Object GetRawMessage(Message interpretedMessage);
    }
}
