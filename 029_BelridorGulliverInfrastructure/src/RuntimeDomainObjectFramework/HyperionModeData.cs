/*
 * Holds the current and future automatic shade mode of a shade zone, a countdown in seconds and
 * the future shade level, and moves them through the protocol stream. ReadFrom decodes the future
 * mode, the current mode, the countdown and a raw 16-bit level, and converts the level through
 * Utilities before wrapping it in a ShadeLevel. WriteTo writes the future mode, the current mode,
 * the countdown, the level and the ShowShadeLevel flag. GetValue gives generic access by runtime
 * property number, and Equals and GetHashCode use the same four values.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.HVAC;
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    ///  This class represents the Hyperion Mode data for a Shade Zone.
    /// </summary>
    [Serializable]
    public class HyperionModeData
    {
        private LevelValuesForHyperionMode currentHyperionMode;
        private LevelValuesForHyperionMode futureHyperionMode;
        private int countdownTimeout;
        /// <summary>
        /// Level that ReadFrom uses when the processor level cannot be converted.
        /// </summary>
        public const ushort DefaultShadeLevel = 0;
        private ShadeLevel futureShadeLevel;

        /// <summary>
        /// Constructor method for passing the current and future Hyperion modes, countdown timeout and future shade level
        /// </summary>
        /// <param name="currentHyperionMode">The current Hyperion mode</param>
        /// <param name="futureHyperionMode">The future Hyperion mode</param>
        /// <param name="countdownTimeout">The countdown timeout in seconds</param>
        /// <param name="futureShadeLevel">The future shade level</param>
        public HyperionModeData(LevelValuesForHyperionMode currentHyperionMode, LevelValuesForHyperionMode futureHyperionMode, int countdownTimeout, ShadeLevel futureShadeLevel)
        {
            // The parameters come current first, then future, the reverse of the stream order used
            // by ReadFrom and WriteTo.
            this.currentHyperionMode = currentHyperionMode;
            this.futureHyperionMode = futureHyperionMode;
            this.countdownTimeout = countdownTimeout;
            this.futureShadeLevel = futureShadeLevel;
        }

        /// <summary>
        /// Gets the current Hyperion mode.
        /// </summary>
        public LevelValuesForHyperionMode CurrentHyperionMode
        {
            get
            {
                return this.currentHyperionMode;
            }
        }
        /// <summary>
        /// Gets the futureHyperion mode.
        /// </summary>
        public LevelValuesForHyperionMode FutureHyperionMode
        {
            get
            {
                return this.futureHyperionMode;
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
        /// Gets the future shade level
        /// </summary>
        public ShadeLevel FutureShadeLevel
        {
            get
            {
                return this.futureShadeLevel;
            }
        }
        /// <summary>
        /// Reads the Hyperion Mode data from the reader
        /// </summary>
        /// <param name="reader">reader object</param>
        /// <returns>object of HyperionModeData</returns>
        public static HyperionModeData ReadFrom(GulliverProtocolReader reader)
        {
            // The stream carries the future mode first and the current mode second.
            LevelValuesForHyperionMode futureMode = (LevelValuesForHyperionMode)reader.ReadByte();
            byte currentMode = reader.ReadByte();
            // Read as a signed value, so a value above 0x7FFFFFFF comes through as negative.
            int countdownextracted = reader.ReadInt32();
            ushort shadeLevel = reader.ReadUInt16();
            // A null result means the raw level could not be converted, and the default level 0 is
            // used instead.
            uint? shadeLevelValue = DomainObjectFramework.Compiler.Utilities.GetProcessorLevelAs32BitUnsignedIntegerWithRoofValueForFirstLevel(ObjectType.ShadeZone, shadeLevel);
            // The cast keeps only the low 16 bits of the converted value.
            ushort shadeLevelUShort = shadeLevelValue != null ? (ushort)shadeLevelValue.Value : Gulliver.Infrastructure.RuntimeDomainObjectFramework.HyperionModeData.DefaultShadeLevel;
            // Every level read here is wrapped with the second ShadeLevel argument set to true.
            ShadeLevel shade = new ShadeLevel(shadeLevelUShort, true);
            // currentMode is cast here and futureMode was cast when it was read. Both are passed
            // in the constructor's current-then-future order.
            return new HyperionModeData((LevelValuesForHyperionMode)currentMode, futureMode, countdownextracted, shade);
        }

        /// <summary>
        /// Writes the hyperion mode data to the writer.
        /// </summary>
        /// <param name="writer">writer object</param>
        public void WriteTo(GulliverProtocolWriter writer)
        {
            writer.Write((byte)this.FutureHyperionMode);
            writer.Write((byte)this.CurrentHyperionMode);
            // Convert.ToUInt32 throws OverflowException for a negative countdown.
            writer.Write(Convert.ToUInt32(this.CountdownTimeout)); //value should have been uint
            // Convert.ToUInt16 throws OverflowException if Level holds a value outside 0 to 65535.
            writer.Write(Convert.ToUInt16(this.FutureShadeLevel.Level));
            // The flag is written as a boolean, after the level.
            writer.Write(Convert.ToBoolean(this.FutureShadeLevel.ShowShadeLevel));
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
            // Each of the four property numbers maps to its own field. Any other number throws
            // ArgumentException.
            switch (propertyNumber)
            {
                case RuntimePropertyNumberEnum.CurrentHyperionMode:
                    return this.CurrentHyperionMode;
                case RuntimePropertyNumberEnum.FutureHyperionMode:
                    return this.FutureHyperionMode;
                case RuntimePropertyNumberEnum.CountdownTimeout:
                    return this.CountdownTimeout;
                case RuntimePropertyNumberEnum.FutureShadeLevel:
                    return this.FutureShadeLevel;
                default:
                    throw new ArgumentException();
            }
        }

        #region Object Overrides

        #region Equals

        public override bool Equals(object obj)
        {
            HyperionModeData invokingObject = obj as HyperionModeData;
            if (invokingObject == null)
            {
                return false;
            }
            // FutureShadeLevel is compared with ==, so its meaning comes from ShadeLevel itself.
            return this.CurrentHyperionMode == invokingObject.CurrentHyperionMode && this.FutureHyperionMode == invokingObject.FutureHyperionMode && this.CountdownTimeout == invokingObject.CountdownTimeout && this.FutureShadeLevel == invokingObject.FutureShadeLevel;
        }

        #endregion

        #region GetHashCode

        public override int GetHashCode()
        {
            // Hashes the same four values that Equals compares, so equal objects share a hash
            // code.
            return new { this.CurrentHyperionMode, this.FutureHyperionMode, this.CountdownTimeout, this.FutureShadeLevel }.GetHashCode();
        }

        #endregion

        #endregion
    }
}
