/*
 * Keeps one process-wide table that maps each BelridorProtocol to the delegate validating its
 * received messages, and offers RegisterValidator and GetValidator as extension methods on the
 * enum. A protocol must be registered before it is looked up; otherwise the lookup returns null.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.NetworkFramework
{
    /// <summary>
    /// Extension methods for the <see cref="BelridorProtocol"/> enumeration.
    /// </summary>
    public static class BelridorProtocolExtensions
    {
        #region -Members and Constructors-

        // Dictionary mapping a protocol to its validator method.
        private static Dictionary<BelridorProtocol, ValidateReceivedMessage>
            validatorRegistry = new Dictionary<BelridorProtocol, ValidateReceivedMessage>();

        #endregion

        #region Protocol custom data

        /// <summary>
        /// Register the validator method for a protocol.
        /// </summary>
        /// <param name="protocol">Protocol.</param>
        /// <param name="validatorDelegate">The delegate to validate the message.</param>
        public static void RegisterValidator(this BelridorProtocol protocol, ValidateReceivedMessage validatorDelegate)
        {
            // Only the first registration per protocol is kept. Later calls with the same protocol
            // are ignored without error, so a registered validator cannot be replaced.
            if (validatorRegistry.ContainsKey(protocol) == false)
            {
                validatorRegistry.Add(protocol, validatorDelegate);
            }
        }

        /// <summary>
        /// Get the validator method of a protocol.
        /// </summary>
        /// <param name="protocol">Protocol type.</param>
        /// <returns>The validator method of the specified protocol; null if the protocol has not been registered for any validator.</returns>
        public static ValidateReceivedMessage GetValidator(this BelridorProtocol protocol)
        {
            // Returns null both for an unregistered protocol and for one registered with a null
            // delegate, so callers must check before invoking.
            if (validatorRegistry.ContainsKey(protocol))
            {
                return validatorRegistry[protocol];
            }
            return null;
        }

        #endregion
    }
}
