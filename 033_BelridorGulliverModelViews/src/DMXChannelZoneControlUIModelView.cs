/*
 * Gives a DMX channel zone control read-only access to its slider low-end type, read from the
 * underlying DMXChannelZoneControlUI domain object.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class DMXChannelZoneControlUIModelView : ZoneControlUIModelView, IParentModelViewType<DMXControlStationDeviceModelView, DMXControlStationDevice>
    {
        #region Properties
        
        private DMXChannelZoneControlUI DMXChannelZoneControlUI
        {
            get
            {
                // The cast throws InvalidCastException if the domain object is some other type.
                return (DMXChannelZoneControlUI)this.DomainObject;
            }
        }

        public LowEndType SliderLowEndType
        {
            get 
            {
                return DMXChannelZoneControlUI.SliderLowEndType;
            }
        }
        #endregion
    }
}
