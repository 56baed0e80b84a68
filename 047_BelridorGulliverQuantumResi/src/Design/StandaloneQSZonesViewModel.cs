/*
 * Configures a zone grid with a narrower feature set than QuantumZonesViewModel, overriding
 * ZonesViewModel so that feed type, raise/lower, voltage and interface settings are editable,
 * while high and low end, manual override and electronic bypass are hidden. Every getter returns a
 * constant, so the answers never depend on the current area or zone.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Defines the <see cref="StandaloneQSZonesViewModel" />
    /// </summary>
    public class StandaloneQSZonesViewModel : ZonesViewModel
    {
        /// <summary>
        /// Gets the FeedType is Customizable
        /// </summary>
        public override bool IsFeedTypeCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The IsRaiseLowerConfigurationCustomizable
        /// </summary>
        public override bool IsRaiseLowerConfigurationCustomizable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the IsVoltageSupported
        /// </summary>
        public override bool IsVoltageSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the High End setting
        /// </summary>
        public override bool IsHighEndSupported
        {
            // High end and low end are turned off together, so neither end setting is offered
            // here.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the Low End setting
        /// </summary>
        public override bool IsLowEndSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the IsManualOverrideSupported
        /// </summary>
        public override bool IsManualOverrideSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the IsElectronicBypassSupported
        /// </summary>
        public override bool IsElectronicBypassSupported
        {
            get
            {
                // Electronic bypass is overridden to false, as is manual override above.
                return false;
            }
        }

        /// <summary>
        /// Gets the IsInterfaceSupported
        /// </summary>
        public override bool IsInterfaceSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the IsInterfaceQuantitySupported
        /// </summary>
        public override bool IsInterfaceQuantitySupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The IsMotorColumnGroupSupported
        /// </summary>
        public virtual bool IsMotorColumnGroupSupported
        {
            get
            {
                // Declared virtual here, not static as in QuantumZonesViewModel, so a subclass can
                // turn the motor, voltage compensation and phase control groups back on. Both
                // classes derive from ZonesViewModel independently, so these same-named properties
                // are unrelated members.
                return false;
            }
        }

        /// <summary>
        /// The IsVoltageCompSupported
        /// </summary>
        public virtual bool IsVoltageCompSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether PhaseControl is supported
        /// </summary>
        public virtual bool IsPhaseControlSupported
        {
            get
            {
                return false;
            }
        }
    }
}
