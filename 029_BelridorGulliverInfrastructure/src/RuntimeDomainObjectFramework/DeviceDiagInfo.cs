/*
 * Read-only snapshot of a device's diagnostics: the cause of the last processor reset, an error
 * count and the processor uptime in seconds. The uptime text is built once in the constructor, and
 * equality compares the three raw values, not the text.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public class DeviceDiagInfo : IEquatable<DeviceDiagInfo>
    {
        #region Private Members

        private ProcessorResetCause causeOfLastProcessorReset;

        private ushort errorCount;

        private uint processorUpTime;

        /// <summary>
        /// Text form of processorUpTime. Both are assigned only in the constructor, so they always
        /// agree.
        /// </summary>
        private string processorUpTimeAsString;

        #endregion

        #region Constructor

        public DeviceDiagInfo(ProcessorResetCause cause, ushort errorCount, uint upTime)
        {
            this.causeOfLastProcessorReset = cause;

            this.errorCount = errorCount;

            this.processorUpTime = upTime;

            // Formats the uptime as days:hours:minutes:seconds, with the last three padded to two
            // digits. For example, 90061 seconds becomes "1:01:01:01". Convert.ToInt32 throws
            // OverflowException for an uptime above int.MaxValue.
            this.processorUpTimeAsString = $"{new TimeSpan(0, 0, System.Convert.ToInt32(upTime)).Days}:{new TimeSpan(0, 0, System.Convert.ToInt32(upTime)).Hours:D2}:{new TimeSpan(0, 0, System.Convert.ToInt32(upTime)).Minutes:D2}:{new TimeSpan(0, 0, System.Convert.ToInt32(upTime)).Seconds:D2}";
        }

        #endregion

        #region Public Properties

        public ProcessorResetCause CauseOfLastProcessorReset
        {
            get
            {
                return this.causeOfLastProcessorReset;
            }
        }

        public ushort ErrorCount
        {
            get
            {
                return this.errorCount;
            }
        }

        public uint ProcessorUpTime
        {
            get
            {
                return this.processorUpTime;
            }
        }

        public string ProcessorUpTimeAsString
        {
            get
            {
                return this.processorUpTimeAsString;
            }
        }

        #endregion

        #region Object Overrides

        /// <summary>
        /// Screens out null and other types before delegating to the typed overload.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is DeviceDiagInfo && this.Equals(obj as DeviceDiagInfo);
        }

        /// <summary>
        /// Calculates the HashCode for this instance.
        /// Overrides base class implementation - must be overriden if
        /// base class Equals method has been overriden.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = (hash * 31) + this.processorUpTime.GetHashCode();
                hash = (hash * 31) + this.errorCount.GetHashCode();
                hash = (hash * 31) + this.causeOfLastProcessorReset.GetHashCode();
                return hash;
            }
        }

        #endregion

        #region IEquatable Members
        /// <summary>
        /// other must not be null, because its fields are read directly. Only Equals(object) checks
        /// for null before calling this.
        /// </summary>
        public bool Equals(DeviceDiagInfo other)
        {
            return this.processorUpTime == other.processorUpTime
                && this.errorCount == other.errorCount
                && this.causeOfLastProcessorReset == other.causeOfLastProcessorReset;
        }
        #endregion
    }
}
