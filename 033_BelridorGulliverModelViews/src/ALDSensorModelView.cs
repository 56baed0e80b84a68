/*
 * Exposes an ambient light sensor's on/off setting and intensity contrast level from the ALDSensor
 * domain object to the view. It writes to the domain object only when a value actually differs.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    ///  View model for ALDSensor Class.
    /// </summary>
    /// <category>ModelViewClasses</category>
    public class ALDSensorModelView : RuntimeDomainObjectModelViewBase,
                                     IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>
    {
        #region PublicProperties

        internal ALDSensor ALDSensor { get { return (ALDSensor)DomainObject; } }

        public bool ALDSetting
        {
            get { return ALDSensor.ALDSetting; }
            set { if (ALDSetting != value) ALDSensor.ALDSetting = value; }
        }

        public PalladiomIntensityContrastLevel IntensityContrast
        {
            get { return (PalladiomIntensityContrastLevel)ALDSensor.IntensityContrast; }
            // The domain object stores the level as a byte. The enum is cast to and from that
            // byte, and an equal value is not written again.
            set { if (ALDSensor.IntensityContrast != (byte)value) ALDSensor.IntensityContrast = (byte)value; }
        }

        #endregion PublicProperties
    }
}
