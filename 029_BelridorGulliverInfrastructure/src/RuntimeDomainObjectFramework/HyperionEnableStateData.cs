/*
 * Holds the enable state of automatic shade control together with a countdown in seconds, and
 * moves it through the protocol stream. ReadFrom reads a leading byte it discards, then a state
 * byte, then a 32-bit countdown. WriteTo writes the state byte and the countdown as an unsigned
 * 32-bit value. GetValue gives generic code access to the fields by runtime property number, and
 * Equals and GetHashCode use the same two fields.
 */
#region Using Directives
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.HVAC;
#endregion Using Directives
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    ///  This class represents the Hyperion Enabled State
    /// </summary>
    [Serializable]
    public class HyperionEnableStateData
    {

        private Belridor.Gulliver.Infrastructure.DomainObjectFramework.HyperionEnableStateEnum hyperionEnableState;
        private int countdownTimeout;
        /// <summary>
        /// Countdown used by the internal one-argument constructor. The short 0 widens to int.
        /// </summary>
        private const short defaultCountdownTimeout = 0;
        /// <summary>
        /// Constructor method for passing Hyperion Enabled State and countdown timeout
        /// </summary>
        /// <param name="hyperionEnableState">This object references the Hyperion enum represents the enable state</param>
        public HyperionEnableStateData(HyperionEnableStateEnum hyperionEnableState, int countdownTimeout)
        {
            this.hyperionEnableState = hyperionEnableState;
            this.countdownTimeout = countdownTimeout;
        }
        /// <summary>
        /// Internal shortcut for a state with no countdown pending.
        /// </summary>
        internal HyperionEnableStateData(HyperionEnableStateEnum hyperionEnableState)
        {
            this.hyperionEnableState = hyperionEnableState;
            this.countdownTimeout = defaultCountdownTimeout;
        }
        /// <summary>
        /// Gets the current Hyperion enable state.
        /// </summary>
        public HyperionEnableStateEnum HyperionEnableState
        {
            get
            {
                return this.hyperionEnableState;
            }
        }
        /// <summary>
        /// Gets the Count down timeout in seconds 0x00000000-0x7FFFFFFF
        /// </summary>
        public int CountdownTimeout
        {
            get
            {
                return this.countdownTimeout;
            }
        }
        /// <summary>
        /// Reads the Hyperion Enable state data from the reader
        /// </summary>
        /// <param name="reader">reader object</param>
        /// <returns>object of HyperionEnableStateData</returns>
        public static HyperionEnableStateData ReadFrom(GulliverProtocolReader reader)
        {
            // The first byte is read only to move the stream past it. Its value is never used.
            byte quantizer = reader.ReadByte();//skipping the quantizer byte
            byte hyperionEnableStatevalue = reader.ReadByte();
            // Read as a signed value, so a device value above 0x7FFFFFFF comes through as
            // negative.
            int countdown = reader.ReadInt32();
            return new HyperionEnableStateData((HyperionEnableStateEnum)hyperionEnableStatevalue, countdown);          
        }
        /// <summary>
        /// Writes the Hyperion enable state information to the writer.
        /// </summary>
        /// <param name="writer">writer object</param>
        public void WriteTo(GulliverProtocolWriter writer)
        {
           
            // The state goes out as a single byte, so enum values above 255 keep only their low
            // byte.
            writer.Write((byte)this.hyperionEnableState);
            // Convert.ToUInt32 throws OverflowException for a negative countdown, so only values
            // of 0 and above can be written.
            writer.Write(Convert.ToUInt32(this.CountdownTimeout)); // Value really should be uint            
        }

        
        /// <summary>
        /// Gets the value of RTP as defined by enums in RuntimePropertyNumberEnum. Designed to be used internally by library
        ///  to use RTP values in a generic way. Not to be used to retrieve runtime property  values . 
        ///  Such consumers should be directly using appropriate public properties of object types.
        /// </summary>
        /// <param name="propertyNumber">Runtime property number.</param>
        /// <returns>Value of the runtime property, cast it appropriately.</returns>
        public object GetValue(RuntimePropertyNumberEnum propertyNumber)
        {
            // FutureShadeLevel, FutureHyperionMode and HyperionEnableState all return the enable
            // state. CountdownTimeout returns the boxed int, and any other number throws
            // ArgumentException.
            switch (propertyNumber)
            {
                case RuntimePropertyNumberEnum.FutureShadeLevel:
                case RuntimePropertyNumberEnum.FutureHyperionMode:
                case RuntimePropertyNumberEnum.HyperionEnableState:
                    return this.HyperionEnableState;
                case RuntimePropertyNumberEnum.CountdownTimeout:
                    return this.CountdownTimeout;
                default:
                    throw new ArgumentException();
            }
        }

        #region Object Overrides

        #region Equals

        /// <summary>
        /// The as-cast turns null and objects of other types into the false branch.
        /// </summary>
        public override bool Equals(object obj)
        {
            HyperionEnableStateData invokingObject = obj as HyperionEnableStateData;
            if (invokingObject == null)
            {
                return false;
            }
            // Compares exactly the two fields that GetHashCode combines, so equal objects always
            // get equal hash codes.
            return this.HyperionEnableState == invokingObject.HyperionEnableState && this.CountdownTimeout == invokingObject.CountdownTimeout;
        }

        #endregion

        #region GetHashCode

        public override int GetHashCode()
        {
            // An anonymous type hashes its members by value, so two instances with the same state
            // and countdown always hash alike.
            return new { this.HyperionEnableState, this.CountdownTimeout}.GetHashCode();
        }

        #endregion

        #endregion
    }
}
