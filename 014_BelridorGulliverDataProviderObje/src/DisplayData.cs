/*
 * Presents a display component as device fields. These are its component number, its
 * communications master device, the display type and temperature unit as numbers, the set-point
 * display timeout, and the ID of its LED.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DisplayData : DataObjectBase
    {
        private DisplayComponent displayComponent;
        public DisplayData(IDomainObject domainObject) : base(domainObject)
        {
            // `as` yields null for any other type, after which every getter throws
            // NullReferenceException.
            displayComponent = domainObject as DisplayComponent;
        }

        public Int64 DeviceComponentNumber
        {
            get
            {
                return displayComponent.ComponentNumber;
            }
        }

        public Int64 CommMasterComponentNumber
        {
            get
            {
                return displayComponent.ComponentNumber;
            }
        }

        public Int64 CommMasterDeviceID
        {
            get
            {
                // The master device is read directly from CommunicationsMasterDevice rather than
                // found by walking ancestors.
                return GetDefaultID(displayComponent.CommunicationsMasterDevice);
            }
        }

        public Int64 DisplayType
        {
            get
            {
                // DisplayInfo and DisplayTemperatureUnit are stored as their enum numbers.
                return (int)displayComponent.DisplayInfo;
            }
        }

        public Int64 SetPointDisplayTimeout
        {
            get
            {
                return displayComponent.SetPointDisplayTimeout;
            }
        }

        public Int64 DisplayTemperature
        {
            get
            {
                return (int)displayComponent.DisplayTemperatureUnit;
            }
        }

        public Int64 RefLedID
        {
            get
            {
                // The LED becomes an ID through GetDefaultID.
                return GetDefaultID(displayComponent.DisplayLed);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    displayComponent = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
