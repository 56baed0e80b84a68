/*
 * Manages the single ambient-light sensor owned by a control-station device. Fetch loads it for a
 * saved device, and SetNew or ReplaceNew create a new sensor with model-based defaults and attach
 * it through Set or Replace.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ALDSensorSingleChild : DomainObjectSingleChildBase<ALDSensor, ControlStationDevice>
    {
        #region Lifecycle

        public ALDSensorSingleChild(ControlStationDevice parent, string defaultName)
            :
            base(parent, defaultName)
        {
        }

        #endregion Lifecycle

        #region Novapro Database Fetch

        /// <summary>
        /// Skipped for a new device, which has nothing stored. Only the first row returned for the
        /// device ID is used; it is resolved through the sensor cache and attached with the owner's
        /// list-changed events suppressed, and suppression is set to false afterward.
        /// </summary>
        public override void Fetch()
        {
            if (!Owner.IsNew)
            {

                using (var provider = DataAccessManager.NewProjectProvider("sel_ALDSensorInDevice"))
                {
                    provider.Add("@InpParentDeviceID", Owner.Id);
                    var reader = provider.ExecuteReader();

                    //Suppress child list change event.
                    Owner.SuppressListChangedEvent = true;
                    if (reader.Read())
                    {
                        var childDomainObject = ALDSensor.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(childDomainObject);
                    }

                    //reset suppression level
                    Owner.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion Novapro Database Fetch

        /// <summary>
        /// Both creators give the sensor the default name and make the owning device its parent, so
        /// the constructor can pick model-based gain and contrast.
        /// </summary>
        public ALDSensor SetNew()
        {
            ALDSensor childDomainObject = ALDSensor.Create(DefaultName, Owner);
            Set(childDomainObject);
            return childDomainObject;
        }

        public ALDSensor ReplaceNew()
        {
            ALDSensor childDomainObject = ALDSensor.Create(DefaultName, Owner);
            Replace(childDomainObject);
            return childDomainObject;
        }

    }
}
