/*
 * Holds a project's emitter channel setups and creates new ones. Fetch fills the list from the
 * cache when the project's children of this type are already there. Otherwise it reads them from
 * the database for a saved project, and an unsaved project gets an empty list. The owner's
 * list-changed events are silenced during loading and restored afterwards. AddNew builds a setup
 * with a generated name under the project and adds it to the list.
 */
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    internal class EmitterChannelConfigList : DomainObjectListBase<EmitterChannelConfig, Project>
    {
        #region Constructor
        internal EmitterChannelConfigList(Project parent, string listName)
            : base(parent, listName)
        {
            // New items take their names from this localized base name through GetNextObjectName.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DOMAIN_EMITTER_CHANNEL_CONFIG_DEFAULT_ITEM_BASE_NAME);
        }
        #endregion Constructor
        #region ILUTRONSERIALIZABLELIST
        public override void Fetch()
        {
            // Overriding basic fetch so we can better control the loading of the associations
            // when we load all emitter channel configs by default.
            bool tempSuppress = OwnerOfTheList.SuppressListChangedEvent;
            // The caller's previous setting is saved and put back at the end, so a nested load
            // does not switch events back on early.
            OwnerOfTheList.SuppressListChangedEvent = true;

            CacheGetAllChildrenResult requestObject = Cache.GetCache().GetAllChildren(OwnerOfTheList.Id, ObjectType.EmitterChannelConfig);
            // Any status other than AllObjectsNotLoaded means the cache already holds this
            // project's setups, so no database query is made.
            if (requestObject.ChildrenCacheStatus != ObjectTypeLoadStatus.AllObjectsNotLoaded)
            {
                //Add all the actual non-deleted EmitterChannelConfigs to the list.
                this.CreateListFromMemory(requestObject, new ObjectType[] { ObjectType.EmitterChannelConfig }, true);
            }
            else if (OwnerOfTheList.IsNew == false)
            {
                using (IDBProvider dbRead = DataAccessManager.NewProjectProvider("sel_EmitterChannelConfigsInParent"))
                {
                    dbRead.Add("@ParentID", this.OwnerOfTheList.Id);

                    IBelridorDataReader reader = dbRead.ExecuteReader();

                    while (reader.Read())
                    {
                        // Rows for setups already in the cache return the cached object, so its
                        // in-memory state is kept.
                        EmitterChannelConfig emitterChannelConfig = EmitterChannelConfig.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(emitterChannelConfig);
                    }
                }
            }

            OwnerOfTheList.SuppressListChangedEvent = tempSuppress;
        }

        public EmitterChannelConfig AddNew(uint channelConfigID, ChannelConfig channelConfig, CctMixingStrategy cctMixingStrategy)
        {
            // The name is built from DefaultItemBaseName by GetNextObjectName(3), and the owning
            // project becomes the parent.
            EmitterChannelConfig newEmitterChannelConfig = EmitterChannelConfig.Create(GetNextObjectName(3), OwnerOfTheList, channelConfigID, channelConfig, cctMixingStrategy);
            Add(newEmitterChannelConfig);
            return newEmitterChannelConfig;
        }
        #endregion IBelridorSerializableList
    }
}
