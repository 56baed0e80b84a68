/*
 * Models the per-topic result byte that a broker returns when acknowledging a subscribe, as a
 * closed set of four shared instances. Each instance holds its byte, a description and a success
 * flag. The constructor is private, so the four static instances are the only ones, and
 * GetFromByteValue maps a received byte back to one of them. Equals is not overridden, so codes
 * compare by reference; this works because every lookup returns one of the shared instances.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Mqtt.Exceptions;

namespace Belridor.Mqtt
{
    /// <summary>
    ///  Represents the result of a client subscribing to a topic
    /// </summary>
    public class SubscribeReturnCode
    {
        private SubscribeReturnCode(byte value, string description, bool success)
        {
            Value = value;
            Description = description;
            // Success is true for the three maximum quality-of-service codes and false only for
            // Failure.
            Success = success;
        }

        /// <summary>
        ///  Maximum permitted Quality of Service at-most-once returned.
        /// </summary>
        public static SubscribeReturnCode MaximumAtMostOnceQualityOfService { get; } =
            new SubscribeReturnCode(0, "Maximum At Most Once Quality of Service (QOS: 0)", true);

        /// <summary>
        ///  Maximum permitted Quality of Service at-least-once returned.
        /// </summary>
        public static SubscribeReturnCode MaximumAtLeastOnceQualityOfService { get; } =
            new SubscribeReturnCode(1, "Maximum At Least Once Quality of Service (QOS: 1)", true);

        /// <summary>
        ///  Maximum permitted Quality of Service exactly-once returned.
        /// </summary>
        public static SubscribeReturnCode MaximumExactlyOnceQualityOfService { get; } =
            new SubscribeReturnCode(2, "Maximum Exactly Once Quality of Service (QOS: 2)", true);

        /// <summary>
        ///  Subscribe failure.
        /// </summary>
        public static SubscribeReturnCode Failure { get; } =
            new SubscribeReturnCode(128, "The Client is not authorized to Subscribe", false);

        /// <summary>
        /// Must stay below the four instance properties: static auto-property initializers run in
        /// textual order, so a list placed above them would hold nulls.
        /// </summary>
        internal static IEnumerable<SubscribeReturnCode> All { get; } =
        [
            MaximumAtMostOnceQualityOfService,
            MaximumAtLeastOnceQualityOfService,
            MaximumExactlyOnceQualityOfService,
            Failure,
        ];

        /// <summary>
        ///  Gets a detailed description of the return code.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        ///  Gets a value indicating whether the subscribe was successful.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        ///  Gets the value of the subscribe return code.
        /// </summary>
        public byte Value { get; private set; }

        /// <summary>
        ///  Converts a byte value to a subscribe return code instance.
        /// </summary>
        /// <param name="value">
        ///  Byte containing the value of the subscribe return code.
        /// </param>
        /// <returns>
        ///  Subscribe return code instance matching specified value.
        /// </returns>
        /// <exception cref="ReservedProtocolValueException">
        ///  Thrown when the specified value is reserved as defined in the MQTT protocol.
        /// </exception>
        public static SubscribeReturnCode GetFromByteValue(byte value)
        {
            // SingleOrDefault returns null for any byte other than 0, 1, 2 or 128 (for example 3
            // or 0x81), and that null becomes a ReservedProtocolValueException.
            var returnCode = All.SingleOrDefault(sRC => sRC.Value == value);

            return returnCode ?? throw new ReservedProtocolValueException(value, typeof(SubscribeReturnCode));
        }

        /// <summary>
        ///  Returns the subscribe return code as a string
        /// </summary>
        /// <returns>
        ///  Subscribe return code as string
        /// </returns>
        public override string ToString()
        {
            // The description doubles as the display text.
            return Description;
        }
    }
}
