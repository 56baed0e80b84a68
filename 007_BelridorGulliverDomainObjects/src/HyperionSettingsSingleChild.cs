/*
 * Holds the single BaseHyperionSettings child of a DomainControlBase owner, either filling it from
 * the project database or creating a fresh one under the default name.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
	internal class HyperionSettingsSingleChild : DomainObjectSingleChildBase<BaseHyperionSettings, DomainControlBase>
	{
        public HyperionSettingsSingleChild(DomainControlBase parent, string defaultName) :
            base(parent, defaultName)
            {
            }

        /// <summary>
        /// Only a saved owner is queried, since a new owner has no stored rows. Each row from
        /// sel_HyperionSettingsInParent goes through the settings cache, so an already loaded
        /// object is reused, and Set is called for every row. List-changed events on the owner are
        /// held off while the rows load.
        /// </summary>
        public override void Fetch()
        {            
            if (!(this.Owner.IsNew))
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_HyperionSettingsInParent"))
                {
                    provider.Add("@InpParentID", this.Owner.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        BaseHyperionSettings pKeyPadBehavior = BaseHyperionSettings.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(pKeyPadBehavior);
                    }

                    Owner.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Creates settings named DefaultName under Owner, makes them the child through Set, and
        /// returns them.
        /// </summary>
        public BaseHyperionSettings SetNew()
        {
            BaseHyperionSettings setting = BaseHyperionSettings.Create(this.DefaultName, this.Owner);
            Set(setting);
            return setting;
        }
    }
}
