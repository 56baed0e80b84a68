/*
 * Holds the sensor associations of one device. It fills itself from objects already in the cache,
 * or, for a saved device with nothing cached, from a query whose rows are matched against the
 * cache one at a time.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class DeviceSensorAssociationList : DomainObjectListBase<DeviceSensorAssociation, DomainDeviceBase>
    {
        /// <summary>
        ///  Создание Объекта со списком DeviceSensor
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="listName">The list name.</param>
        public DeviceSensorAssociationList(DomainDeviceBase parent, string listName)
            : base(parent, listName)
        {
            // New items are named from a localized default base name.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.INFO_DEFAULT_NAME_DEVICE_SENSOR_ASSN, null);
        }

        public DeviceSensorAssociation AddNew(DeviceSensorAssociationInfo deviceSensorAssociationInfo)
        {
            DeviceSensorAssociation assn = null;

            // The device that owns this list becomes the parent. The supplied info object sets the
            // component number and the connection types.
            assn = DeviceSensorAssociation.Create(this.GetNextObjectName(3), this.OwnerOfTheList, deviceSensorAssociationInfo);

            this.Add(assn);

            return assn;
        }

        public override void Fetch()
        {
            // List-changed events on the owning device stay off while the list fills and are
            // switched back on at the end.
            this.OwnerOfTheList.SuppressListChangedEvent = true;

            var childrenCacheStatus = Cache.GetCache().GetAllChildren(this.OwnerOfTheList.Id, ObjectType.DeviceSensorAssociation);

            // Any load status other than AllObjectsNotLoaded means the children are already in
            // memory, so no query runs.
            if (childrenCacheStatus.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                this.CreateListFromMemory(childrenCacheStatus, new[] { ObjectType.DeviceSensorAssociation }, false);
            }
            else if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DeviceSensorAssnsInDevice"))
                {
                    provider.Add("@InpParentDeviceID", this.OwnerOfTheList.Id);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        DeviceSensorAssociation deviceSensorAssociation = DeviceSensorAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(deviceSensorAssociation);
                    }
                }
            }

            this.OwnerOfTheList.SuppressListChangedEvent = false;
        }
    }
}
