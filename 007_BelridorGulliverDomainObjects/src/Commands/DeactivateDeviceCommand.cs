/*
 * Deactivates a device, optionally with a deactivation time. A type-pattern switch sends a
 * SmartLamp to its own DeactivateDeviceInternal and any other DomainDeviceBase to the base method.
 * Targets of other types are ignored, and undo always throws.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that deactivates devices in application
    /// </summary>
    public class DeactivateDeviceCommand : CommandBase
    {
        #region Data Members

        /// <summary>
        /// A null value means no time was supplied. It is passed through unchanged, so the device
        /// decides what a missing time means.
        /// </summary>
        private readonly DateTime? timeOfDeactivation;

        #endregion Data Members

        #region constructor

        /// <summary>
        /// Constructor for DeactivateDeviceCommand command.<br/>
        /// </summary>
        /// <param name="target">Target object to be deactivated.</param>
        /// <param name="timeOfDeactivation">Deactivation Time</param>
        public DeactivateDeviceCommand(ProjectDomainObjectBase target, DateTime? timeOfDeactivation = null) : base(target)
        {
            // The optional parameter defaults to null, so the two-argument form is only needed
            // when a time is known.
            this.timeOfDeactivation = timeOfDeactivation;
        }

        #endregion constructor

        #region overrides

        /// <summary><filedoc><summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary></filedoc>
        protected override void ExecuteDo()
        {
            switch (Target)
            {
                // Tested first so that a SmartLamp target always takes its own overload, even if
                // it would also match the DomainDeviceBase case below.
                case SmartLamp smartLamp:
                    smartLamp.DeactivateDeviceInternal(timeOfDeactivation);
                    return;
                
                // Catches every remaining device type; a non-device target falls out of the switch
                // with no change.
                case DomainDeviceBase domainDeviceBase:
                    domainDeviceBase.DeactivateDeviceInternal(timeOfDeactivation);
                    return;
            }
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "DeactivateDeviceCommand";
        }

        /// <summary><filedoc><summary>
        /// Base class override for undoing the do.
        ///
        /// </summary></filedoc>
        protected override void UndoDo()
        {
            // Deactivation is final as far as this command is concerned: undo always ends in this
            // exception.
            throw new BelridorException(I18NStringKey.ERR_EXCEPTION_UNDO);
        }

        #endregion overrides
    }
}
