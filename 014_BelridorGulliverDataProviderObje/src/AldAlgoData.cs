/*
 * Maps a light sensor to a record of its component numbers, communications master device id,
 * algorithm setting, gain and intensity values, copying most values unchanged from the sensor.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AldAlgoData : DataObjectBase
    {
        #region Members

        private ALDSensor aldSensor;

        #endregion Members

        #region Constructors

        public AldAlgoData(IDomainObject domainObject) : base(domainObject)
        {
            // The `as` cast leaves the field null for any other domain type, and every property
            // then throws.
            aldSensor = domainObject as ALDSensor;
        }

        #endregion Constructors

        #region Properties

        public long DeviceComponentNumber => aldSensor.ComponentNumber;
        /// <summary>
        /// This reads the sensor's own ComponentNumber, the same value as DeviceComponentNumber.
        /// </summary>
        public long CommMasterComponentNumber => aldSensor.ComponentNumber;
        /// <summary>
        /// With no communications master device, the id is 0.
        /// </summary>
        public long CommMasterDeviceID => GetDefaultID(aldSensor.CommunicationsMasterDevice);
        /// <summary>
        /// ALDSetting is converted with Convert.ToUInt32 before it is widened to long.
        /// </summary>
        public long AldAlgoSetting => Convert.ToUInt32(aldSensor.ALDSetting);
        public long Gain => aldSensor.Gain;
        public long IntensityContrastForGui => aldSensor.IntensityContrast;
        public long MinimumStatusIntensityWithDbm => aldSensor.MinimumStatusIntensityWithDbm;
        public long BacklightIntensityOffsetWithDbm => aldSensor.BacklightIntensityOffsetWithDbm;

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    aldSensor = null;
                }

                base.Dispose(disposing);
            }
        }

        #endregion Methods
    }
}
