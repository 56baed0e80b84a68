/*
 * Holds the single RemoteSwitchLegController owned by a DomainDeviceBase. Fetch loads the existing
 * one from the database for a saved owner, while SetNew and ReplaceNew create a fresh one with the
 * default name through Set or Replace.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    internal class RemoteSwitchLegControllerSingleChild : DomainObjectSingleChildBase<RemoteSwitchLegController, DomainDeviceBase>
    {
        /// <exclude />
        public RemoteSwitchLegControllerSingleChild(DomainDeviceBase parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        /// <exclude />
        public override void Fetch()
        {
            // A new owner has no stored rows, so nothing is queried for it.
            if (this.Owner.IsNew == false)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RemoteSlcInDevice"))
                {
                    provider.Add("@InpParentDeviceID", Owner.Id);
                    provider.Add("@InpParentDeviceType", (byte)Owner.ObjectType);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    // Suppresses the owner's list-changed events while the loaded children are
                    // set, and turns them back on after the last row.
                    Owner.SuppressListChangedEvent = true;

                    while (reader.Read() == true)
                    {
                        RemoteSwitchLegController child = RemoteSwitchLegController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Each row passes through the cache check, so an already-loaded controller
                        // is reused rather than built again.
                        Set(child);
                    }

                    Owner.SuppressListChangedEvent = false;
                }
            }
        }
        /// <exclude />
        public RemoteSwitchLegController SetNew()
        {
            RemoteSwitchLegController newObject = RemoteSwitchLegController.Create(DefaultName, Owner);
            Set(newObject);
            return newObject;
        }
        /// <exclude />
        public RemoteSwitchLegController ReplaceNew()
        {
            // Same as SetNew, but the new object goes through Replace instead of Set.
            RemoteSwitchLegController newObject = RemoteSwitchLegController.Create(DefaultName, Owner);
            Replace(newObject);
            return newObject;
            }
     }
}
