/*
 * Extends the zone controller interface fields with a DMX slider low-end type and a channel
 * number. The base class reads the same domain object for its own fields.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DMXZoneControllerUIData : ZoneControllerUserInterfaceData
    {
        private DMXChannelZoneControlUI dmxChannelZoneControlUI;

        public DMXZoneControllerUIData(IDomainObject domainObject) : base(domainObject)
        {
            dmxChannelZoneControlUI = domainObject as DMXChannelZoneControlUI;
        }

        public Int64 SliderLowEndType
        {
            get
            {
                // Cast to UInt32 before widening to Int64, so the field is never negative.
                return (UInt32)dmxChannelZoneControlUI.SliderLowEndType;
            }
        }

        public Int64 DmxChannelNumber
        {
            get
            {
                // The channel number is the control's ControlNumber.
                return dmxChannelZoneControlUI.ControlNumber;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    dmxChannelZoneControlUI = null;
                }
                // Only this class's reference is cleared before the base class does its own
                // disposal.
                base.Dispose(disposing);
            }
        }
    }
}
