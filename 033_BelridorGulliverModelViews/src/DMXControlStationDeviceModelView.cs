/*
 * Typed view of a DMX control station device on top of the base control-station model view, adding
 * access to its DMXControlStationDevice domain object.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class DMXControlStationDeviceModelView : ControlStationDeviceModelView
    {
        #region Constructor

        /// <summary>
        /// Adds no setup of its own; all initialization is done by the base class.
        /// </summary>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }

        #endregion

        #region Properties
        internal DMXControlStationDevice DMXControlStationDevice
        {
            get
            {
                return (DMXControlStationDevice)this.DomainObject;
            }
        }

        #endregion
    }
}
