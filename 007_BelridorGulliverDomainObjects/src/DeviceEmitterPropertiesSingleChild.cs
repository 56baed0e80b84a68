/*
 * Keeps the single DeviceEmitterProperties child of a parent object, either loading it by parent
 * ID or creating a new one. Fetch turns off the owner's list-changed events while loading and
 * restores the earlier setting afterwards. An owner that is still new skips the database entirely.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class DeviceEmitterPropertiesSingleChild : DomainObjectSingleChildBase<DeviceEmitterProperties, ProjectDomainObjectBase>
    {
        public DeviceEmitterPropertiesSingleChild(ProjectDomainObjectBase parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        public override void Fetch()
        {
            bool oldSuppress = this.Owner.SuppressListChangedEvent;
            Owner.SuppressListChangedEvent = true;
            if (!this.Owner.IsNew)
            {
                using (IDBProvider dataAccess = DataAccessManager.NewProjectProvider("sel_DeviceEmitterPropertiesInParent"))
                {
                    dataAccess.Add("@ParentID", this.Owner.Id);
                    IBelridorDataReader reader = dataAccess.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row goes through the cache path, so an object that is already
                        // loaded is reused rather than rebuilt.
                        DeviceEmitterProperties obj = DeviceEmitterProperties.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Set(obj);
                    }
                }
            }
            Owner.SuppressListChangedEvent = oldSuppress;
        }

        public DeviceEmitterProperties SetNew()
        {
            DeviceEmitterProperties obj = DeviceEmitterProperties.Create(this.DefaultName, Owner);
            this.Set(obj);
            return obj;
        }

        /// <summary>
        /// Works like SetNew but installs the new object with Replace instead of Set.
        /// </summary>
        public DeviceEmitterProperties ReplaceNew()
        {
            DeviceEmitterProperties obj = DeviceEmitterProperties.Create(this.DefaultName, Owner);
            this.Replace(obj);
            return obj;
        }
    }
}
