/*
 * Exposes a single LED for transfer: its component numbers, communications master, intensities,
 * numbering, states, LED info, programming model, type and Xid. Most getters read the wrapped Led
 * directly. StatusOnIntensity is different: it works out an effective brightness from the parent
 * control station and converts it to the processor's scale.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LedData : DataObjectBase
    {
        private Led led;

        public LedData(IDomainObject domainObject)
            : base(domainObject)
        {
            led = domainObject as Led;
        }

        #region processor Properties

        /// <summary>
        /// Gets or sets the Protocol Specific leds the number of device component.
        /// </summary>
        /// <value>The number of device component.</value>
        public long DeviceComponentNumber
        {
            get
            {
                // The component number is computed by the LED on each read and is not stored.
                return led.CalculateComponentNumber();
            }
        }

        /// <summary>
        /// Gets or sets the Protocol Specific leds the number Component in communications master.
        /// </summary>
        /// <value>The number Component in communications master.</value>
        public long ComponentNumberInCommunicationsMaster
        {
            get
            {
                // This is a second computed number, the LED's position counted within its
                // communications master rather than within its own device.
                return led.CalculateComponentNumberInCommunicationsMaster();
            }
        }

        /// <summary>
        /// Gets or sets the communications master device IDF.
        /// </summary>
        /// <value>The communications master device IDF.</value>
        public long? CommunicationsMasterDeviceID
        {
            get { return GetDefaultID(led.CommunicationsMasterDevice); }
        }

        /// <summary>
        /// Gets or sets the status on intensity.
        /// </summary>
        /// <value>The status on intensity.</value>
        public long StatusOnIntensity
        {
            get
            {
                // The LED's own status-on intensity is the fallback when there is no
                // control-station parent or no brightness can be found.
                int statusOnIntensity = led.StatusOnIntensity;
                // Only a parent that is a ControlStationDevice changes the result; any other
                // parent keeps the LED's own value.
                var parentControlStation = led.BelridorParent as ControlStationDevice;
                if (parentControlStation != null)
                {
                    // The station's status-on intensity and backlight level are combined into a
                    // ring-active level, which is then used to look up the on-level brightness.
                    var ringActiveIntensityLevel = DomainUtilityFunctions.GetRingActiveIntensityLevel(
                                                                           parentControlStation.StatusOnIntensity,
                                                                           parentControlStation.BacklightLevel);
                    // The ring level is narrowed to int for the lookup. If the lookup returns
                    // null, ?? keeps the value already in statusOnIntensity.
                    statusOnIntensity = DomainUtilityFunctions.GetOnLevelBrightnessIntensity(
                                                                         parentControlStation,
                                                                         (int)ringActiveIntensityLevel) ?? statusOnIntensity;
                }
                // Every path ends here, where the chosen intensity is converted for the processor
                // based on the parent, with or without a control station.
                return DomainUtilityFunctions.GetIntensityForProcessor(led.BelridorParent, statusOnIntensity);
            }
        }

        /// <summary>
        /// Gets or sets the nightlight intensity.
        /// </summary>
        /// <value>The nightlight intensity.</value>
        public long NightlightIntensity
        {
            get
            {
                // Unlike StatusOnIntensity, the nightlight intensity is sent raw, with no
                // conversion against the parent.
                return led.NightlightIntensity;
            }
        }

        /// <summary>
        /// Gets or sets the LED_N umber.
        /// </summary>
        /// <value>The LED_ number.</value>
        public long LedNumber
        {
            get
            {
                return led.LedNumber;
            }
        }

        /// <summary>
        /// Gets or sets the LED info ID.
        /// </summary>
        /// <value>The LED info ID.</value>
        public long? LedInfoID
        {
            get
            {
                // This stays nullable, so an LED with no info ID is sent as null rather than 0.
                return led.LedInfoId;    
            }
        }

        /// <summary>
        /// Gets the LED number on the link.
        /// </summary>
        /// <value>The LED number on the link.</value>
        public long  LedNumberOnLink
        {
            get
            {
                return led.LedNumberOnLink;
            }
        }

        /// <summary>
        /// Gets or sets the state of the active LED.
        /// </summary>
        /// <value>The state of the active LED.</value>
        public long ActiveLedState
        {
            get
            {
                // The active and inactive states are cast to long, so their numeric codes are what
                // get transferred.
                return (long)led.ActiveLedState;
            }
        }

        /// <summary>
        /// Gets or sets the state of the inactive LED.
        /// </summary>
        /// <value>The state of the inactive LED.</value>
        public long InactiveLedState
        {
            get
            {
                return (long)led.InactiveLedState;
            }
        }

        /// <summary>
        /// Gets the programming model ID.
        /// </summary>
        public long? ProgrammingModelID
        {
            get
            {
                // The programming model ID comes from a method on the LED and may be null.
                return led.GetProgrammingModelId();
            }

        }

        /// <summary>
        /// Gets the type of the led.
        /// </summary>
        /// <value>
        /// The type of the led.
        /// </value>
        public long LedType
        {
            get
            {
                // The LED type is sent as its underlying numeric code.
                return (long)led.LedType;
            }

        }

        /// <summary>
        /// The project domain object xid on sandwich device side
        /// </summary>
        public string Xid {
            get { return led.Xid; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    led = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
