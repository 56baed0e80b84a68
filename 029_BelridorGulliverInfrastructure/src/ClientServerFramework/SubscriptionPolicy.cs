/*
 * Serializable, read-only description of how the server should deliver updates to one subscriber.
 * Built without an interval, it is a pull policy; built with one, it is a push policy repeating
 * every timerInterval milliseconds. Every constructor also stores the tolerance, which may be
 * null, and the DisconnectDuringFullTransfer choice. Only the four-argument constructor sets
 * RequireRuntimeCommandProgress; otherwise it stays false. Nothing can be changed after
 * construction.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    /// <summary>
    /// Defines a class used to encompass the possible subscription policies for QSNET services.
    /// <remarks>
    /// Currently there are two policies supported: Push-based and Pull-based.
    /// </remarks>
    /// </summary>
    [Serializable]
    public class SubscriptionPolicy
    {
        /// <summary>
        /// Defines a set of supported update mechanisms for this class.
        /// </summary>
        public enum UpdateMechanisum
        {
            /// <summary>
            /// Indicates that a push-based subscription mechanism is being used.
            /// </summary>
            Push,
            /// <summary>
            /// Indicates that a pull-based subscription mechanism is being used.
            /// </summary>
            Pull
        }

        #region Member Variables
        
        private UpdateMechanisum updateMechanisum;
        /// <summary>
        /// Used only by push policies; it stays 0 for pull policies.
        /// </summary>
        private int pushTimerInterval;
        /// <summary>
        /// Nullable and stored exactly as passed; no constructor substitutes a default.
        /// </summary>
        private int? tolerance;
        /// <summary>
        /// false unless the four-argument constructor sets it.
        /// </summary>
        private bool requireRuntimeCommandProgress=false;
        #endregion


        /// <summary>
        /// Get-only auto-property. Every constructor assigns it, so the initializer's true is
        /// always overwritten.
        /// </summary>
        public bool DisconnectDuringFullTransfer { get; } = true;

        #region Constructors
        /// <summary>
        /// Initializes a new <see cref="SubscriptionPolicy"/> object.
        /// </summary>
        /// <param name="tolerance">The number of failed communication attempts tolerable before discarding the client's communication context.</param> 
        public SubscriptionPolicy(int? tolerance, bool disconnectDuringFullTransfer)
        {
            // A pull policy leaves pushTimerInterval at 0.
            this.updateMechanisum = UpdateMechanisum.Pull;
            this.tolerance = tolerance;
            this.DisconnectDuringFullTransfer = disconnectDuringFullTransfer;
        }

        /// <summary>
        /// Initializes a new <see cref="SubscriptionPolicy"/> object.
        /// </summary>
        /// <param name="timerInterval">The recurring interval of the server-side push operation in milliseconds.</param>
        /// <param name="tolerance">The number of failed communication attempts tolerable before discarding the client's communication context.</param> 
        public SubscriptionPolicy(int timerInterval, int? tolerance, bool disconnectDuringFullTransfer)
        {
            // The interval is not checked, so zero or a negative value is stored as given.
            this.updateMechanisum = UpdateMechanisum.Push;
            this.pushTimerInterval = timerInterval;
            this.tolerance = tolerance;
            this.DisconnectDuringFullTransfer = disconnectDuringFullTransfer;
        }

        /// <summary>
        /// Initializes a new <see cref="SubscriptionPolicy"/> object.
        /// </summary>
        /// <param name="timerInterval">The recurring interval of the server-side push operation in milliseconds.</param>
        /// <param name="tolerance">The number of failed communication attempts tolerable before discarding the client's communication context.</param> 
        /// <param name="requireRuntimeCommandProgress">Flag indicate that client wants to receive notifications on remaining count for runtime commands. 
        /// <remarks>
        /// The client subscription policy determines what type of Incoming Command packet should send to the client.   
        /// </remarks>
        /// </param> 
        public SubscriptionPolicy(int timerInterval, int? tolerance, bool disconnectDuringFullTransfer, bool requireRuntimeCommandProgress) : this(timerInterval, tolerance, disconnectDuringFullTransfer)
        {
            // The chained constructor runs first and sets the push fields; only then is this flag
            // set.
            this.requireRuntimeCommandProgress = requireRuntimeCommandProgress;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the current update mechanisum for this policy.
        /// </summary>
        public UpdateMechanisum CurrentUpdateMechanisum
        {
            get
            {
                // Pull for the two-argument constructor, Push for the other two.
                return this.updateMechanisum;
            }
        }

        /// <summary>
        /// Gets the push timer interval, in milliseconds.
        /// </summary>
        public int PushTimerInterval
        {
            get
            {
                // Returns 0 for a pull policy.
                return this.pushTimerInterval;
            }
        }

        /// <summary>
        /// Gets the volatility (tolerance) value.
        /// </summary>
        public int? Tolerance
        {
            get
            {
                return this.tolerance;
            }
        }

        /// <summary>
        /// Gets the requireRuntimeCommandProgress value.
        /// </summary>
        public bool RequireRuntimeCommandProgress
        {
            get
            {
                return requireRuntimeCommandProgress;
            }
        }

        #endregion
    }
}
