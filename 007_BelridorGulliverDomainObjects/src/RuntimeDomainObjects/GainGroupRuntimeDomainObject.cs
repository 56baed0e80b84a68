/*
 * Gives a gain group its runtime side. Gain is a controllable value that the server also updates.
 * XPJOff and XPJOn are write-only controls. The daylighting cap is read-only and changes only
 * through server notifications. Setting Identify to Identify starts a timer that sends an identify
 * command at once and then every 45 seconds, until flashing is ended or 30 minutes have passed;
 * any other value sends ExitIdentify and stops the timer. Update and GetPropertyName accept only
 * the daylighting-cap runtime number and the gain configuration number.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics;
using System.Threading;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class GainGroupRuntimeDomainObject : RuntimeDomainObjectBase
    {
        /// <summary>
        /// 45,000 ms between identify commands, each of which is sent with a timeout byte of 1.
        /// </summary>
        private const int FlashingIntervalInMilliseconds = 45000;
        /// <summary>
        /// With a 45 s interval, the check in SendIdentifyCommand stops flashing on the tick at 40
        /// × 45 s = 1800 s. About 40 identify commands are therefore sent before ExitIdentify.
        /// </summary>
        private const double MaximumflashingDurationInMinutes = 30;

        private ControllableMonitorableRuntimeProperty<uint> gain;
        private ControllableRuntimeProperty<byte> xpjOff;
        private ControllableRuntimeProperty<byte> xpjOn;
        /// <summary>
        /// Null until Identify is first set to Identify. Each new start disposes the previous
        /// timer, so only one timer ticks.
        /// </summary>
        private Timer timerForFlashing;
        private MonitorableRuntimeProperty<ushort> daylightingCapAtGainGroupLevel;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Start of the current flashing run. Identify resets it when it starts a new timer, and
        /// each tick compares it against the 30-minute limit.
        /// </summary>
        private DateTime flashStartTime = DateTime.Now;

        internal GainGroupRuntimeDomainObject(GainGroup domainObject) : base(domainObject)
        {
            Trace.Assert(domainObject != null, stringManager.GetString(I18NStringKey.exceptionDomainObjectOfType_ce10,
                "GainGroup"));
            gain = new ControllableMonitorableRuntimeProperty<uint>(true, "Gain",
                ConfigurationPropertyNumberEnum.Gain, this, ActivityType.ConfigureSystemSettings);
            xpjOff = new ControllableRuntimeProperty<byte>("XPJOff",
                ConfigurationPropertyNumberEnum.XPJOff, this);
            xpjOn = new ControllableRuntimeProperty<byte>("XPJOn",
                ConfigurationPropertyNumberEnum.XPJOn, this);
            daylightingCapAtGainGroupLevel = new MonitorableRuntimeProperty<ushort>("DaylightingCap",
                RuntimePropertyNumberEnum.DaylightingCapAtGainGroupLevel, this);

        }

        #region Public Properties
        public byte XPJOff
        {
            set { xpjOff.PropertyValue = value; }
        }

        public byte XPJOn
        {
            set { xpjOn.PropertyValue = value; }
        }

        public uint Gain
        {
            get { return gain.PropertyValue; }
            set { gain.PropertyValue = value; }
        }

        [MonitorableRuntimeProperty("DaylightingCapAtGainGroupLevel", true, true, RuntimePropertyNumberEnum.DaylightingCapAtGainGroupLevel)]
        public ushort DaylightingCapAtGainGroupLevel
        {
            get { return daylightingCapAtGainGroupLevel.PropertyValue; }
        }

        public DeviceComponentIdentifyEnum Identify
        {
            set
            {
                // Setting Identify again while already flashing replaces the timer and restarts
                // the 30-minute window.
                if (value == DeviceComponentIdentifyEnum.Identify)
                {
                    if (timerForFlashing != null)
                    {
                        timerForFlashing.Dispose();
                    }
                    // A due time of 0 fires the first identify at once on a thread-pool thread.
                    // The Identify state is passed as the callback state.
                    timerForFlashing = new Timer(SendIdentifyCommand, DeviceComponentIdentifyEnum.Identify, (int)TimeSpan.Zero.TotalMilliseconds
                        , (int)TimeSpan.FromMilliseconds(FlashingIntervalInMilliseconds).TotalMilliseconds);
                    flashStartTime = DateTime.Now;
                    return;
                }
                // Any value other than Identify sends ExitIdentify, whatever value was set, and
                // then stops the timer.
                SendIdentifyCommand(DeviceComponentIdentifyEnum.ExitIdentify);
                if (timerForFlashing != null)
                {
                    timerForFlashing.Dispose();
                }
            }
        }

        public void IdentifyWithTimeout(DeviceComponentIdentifyEnum deviceComponentIdentifyState, int? timeOut)
        {
            // A null timeout becomes 1. The value is cast to byte, so only 0–255 pass through
            // unchanged.
            DataTransferCommand.CreateIdentifyCommand(this.DomainObject as ProjectDomainObjectBase,
                (byte)deviceComponentIdentifyState, (byte)(timeOut ?? 1)).Execute();
        }

        /// <summary>
        /// Serves as both the timer callback and the exit path. The command is built first, but in
        /// Identify state it is only executed while less than 30 minutes have passed since
        /// flashStartTime. After that, the Identify setter sends ExitIdentify and disposes the
        /// timer from inside its own callback.
        /// </summary>
        private void SendIdentifyCommand(object obj)
        {
            DeviceComponentIdentifyEnum deviceComponentIdentifyState = (DeviceComponentIdentifyEnum)obj;
            DataTransferCommand cmd = DataTransferCommand.CreateIdentifyCommand(this.DomainObject as ProjectDomainObjectBase,
                (byte) deviceComponentIdentifyState, 1);
            if (deviceComponentIdentifyState == DeviceComponentIdentifyEnum.Identify)
            {
                TimeSpan flashElapsedTime = (DateTime.Now - flashStartTime);

                if (flashElapsedTime.TotalMinutes >= MaximumflashingDurationInMinutes)
                {
                    Identify = DeviceComponentIdentifyEnum.ExitIdentify;
                    return;
                }
            }
            cmd.Execute();
        }
        #endregion Public Properties

        #region Public and overrided methods
        /// <summary>
        /// Sets the value in the DO when notofication is received from the server
        /// </summary>
        /// <param name="value"></param>
        public override void Update(MonitorValue value)
        {
            // Runtime numbers may only be the daylighting cap, and configuration numbers only the
            // gain; any other number throws InvalidOperationException. Convert.ToUInt16 and
            // Convert.ToUInt32 throw OverflowException for values out of range.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                if (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber ==
                    (ushort)RuntimePropertyNumberEnum.DaylightingCapAtGainGroupLevel)
                {
                    daylightingCapAtGainGroupLevel.UpdateValueByServer(Convert.ToUInt16(value.ParameterValue));
                    return;
                }
                throw new InvalidOperationException();
            }
            if (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber == (ushort)ConfigurationPropertyNumberEnum.Gain)
            {
                gain.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                return;
            }
            throw new InvalidOperationException();
        }
       
        /// <summary>
        /// Helper method to get PropertyName from given PropertyNumber
        /// </summary>
        /// <param name="propertyNumber"></param>
        /// <param name="isRuntimeProperty"></param>
        /// <returns>Property Name</returns>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            // Uses the same split as Update: each branch knows exactly one property number and
            // throws for all others.
            if (isRuntimeProperty)
            {
                switch (propertyNumber)
                {
                    case (ushort)RuntimePropertyNumberEnum.DaylightingCapAtGainGroupLevel:
                        return daylightingCapAtGainGroupLevel.PropertyName;
                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                switch (propertyNumber)
                {
                    case (ushort)ConfigurationPropertyNumberEnum.Gain:
                        return gain.PropertyName;
                    default:
                        throw new InvalidOperationException();
                }
            }
        }
        #endregion
    }
}
