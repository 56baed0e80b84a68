/*
 * Presents a touchscreen user interface as device fields: its component number, the device it
 * belongs to, the area page shown on wake and the page shown on timeout. The backlight, LED
 * intensity, standby timeout, click level and theme fields are fixed constants that ignore the
 * wrapped object. Every touchscreen therefore gets the same values for them.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DeviceTouchScreenUserInterfaceData : DataObjectBase
    {
        private TouchscreenDeviceUserInterface touchScreenDeviceUserInterface;

        public DeviceTouchScreenUserInterfaceData(IDomainObject domainObject) : base(domainObject)
        {
            // `as` yields null for any other type, after which the non-constant getters throw
            // NullReferenceException.
            touchScreenDeviceUserInterface = domainObject as TouchscreenDeviceUserInterface;
        }

        public Int64 DeviceComponentNumber
        {
            get
            {
                // The device and communications-master component numbers are both the interface's
                // own ComponentNumber.
                return touchScreenDeviceUserInterface.ComponentNumber;
            }
        }

        public Int64 CommMasterComponentNumber
        {
            get
            {
                return touchScreenDeviceUserInterface.ComponentNumber;
            }
        }

        public Int64 CommMasterDeviceID
        {
            get
            {
                // The owning device is found by walking up to the nearest ancestor of type Device.
                return GetDefaultID(touchScreenDeviceUserInterface.GetAncestorObject(ObjectType.Device));
            }
        }

        public Int64 WakeAreaID
        {
            get
            {
                // WakeAreaID is taken from DefaultAreaPage.
                return GetDefaultID(touchScreenDeviceUserInterface.DefaultAreaPage);
            }
        }

        public Int64 TimeoutPageID
        {
            get
            {
                return GetDefaultID(touchScreenDeviceUserInterface.TimeOutPage);
            }
        }

        public Int64 ActiveBacklight
        {
            get
            {
                // A constant, so changing it changes the value written for every touchscreen.
                return 80;
            }
        }

        public Int64 InactiveBacklight
        {
            get
            {
                return 10;
            }
        }

        public Int64 ActiveLedIntensity
        {
            get
            {
                return 25;
            }
        }

        public Int64 InactiveLedIntensity
        {
            get
            {
                return 25;
            }
        }

        public Int64 StandByTimeout
        {
            get
            {
                return 45;
            }
        }

        public Int64 AudibleClickLevel
        {
            get
            {
                return 2;
            }
        }

        public Int64 ThemeID
        {
            get
            {
                return 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Only the reference is cleared; after this only the constant properties can
                    // still be read.
                    touchScreenDeviceUserInterface = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
