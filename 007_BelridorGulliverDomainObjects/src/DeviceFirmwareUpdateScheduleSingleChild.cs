/*
 * Keeps the single DeviceFirmwareUpdateSchedule child of a Domain. Fetch loads it by domain ID
 * while the owner's list-changed events are switched off, restoring the earlier setting
 * afterwards, and skips the query when the domain is new. SetNew builds a schedule with default
 * values and installs it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class DeviceFirmwareUpdateScheduleSingleChild : DomainObjectSingleChildBase<DeviceFirmwareUpdateSchedule, Domain>
    {
        public DeviceFirmwareUpdateScheduleSingleChild(Domain parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        /// <summary>
        /// Fetches the DeviceFirmwareUpdateSchedule objects belonging to the owning domain.
        /// </summary>
        public override void Fetch()
        {
            bool oldSuppress = this.Owner.SuppressListChangedEvent;
            Owner.SuppressListChangedEvent = true;
            try
            {
            if(!this.Owner.IsNew)
            {
                using (IDBProvider dataAccess = DataAccessManager.NewProjectProvider("sel_DeviceFirmwareUpdateSchedulesInDomain"))
                {
                    dataAccess.Add("@DomainID", Owner.Id);

                    IBelridorDataReader reader = dataAccess.ExecuteReader();
                    while (reader.Read())
                    {
                        // Each row goes through the cache path, so a schedule that is already
                        // loaded is reused rather than rebuilt; every row read is passed to Set.
                        DeviceFirmwareUpdateSchedule obj = DeviceFirmwareUpdateSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Set(obj);
                    }
                }
            }
            }
            finally
            {
                Owner.SuppressListChangedEvent = oldSuppress;
            }
        }

        public DeviceFirmwareUpdateSchedule SetNew()
        {
            DeviceFirmwareUpdateSchedule obj = DeviceFirmwareUpdateSchedule.Create(this.DefaultName, Owner);
            this.Set(obj);
            return obj;
        }
    }
}
