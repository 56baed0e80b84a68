/*
 * Holds the single guest-presence detection setting under a parent object. Unlike the GreenPhy
 * link node holder, its constructor loads nothing, so Fetch must be called to read the parent's
 * setting from the database through the cache. SetNew and ReplaceNew create a fresh setting named
 * DefaultName for the parent.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class GuestPresenceDetectionTemplateSettingSingleChild : DomainObjectSingleChildBase<GuestPresenceDetectionTemplateSetting, ProjectDomainObjectBase>
    {
        public GuestPresenceDetectionTemplateSettingSingleChild(ProjectDomainObjectBase parent, string listName) : base(parent, listName)
        {
        }

        #region Public Methods

        public override void Fetch()
        {
            // A parent that is not yet saved has no rows, so nothing is read.
            if (!Owner.IsNew)
            {
                using (var provider = DataAccessManager.NewProjectProvider("sel_GuestPresenceDetectionTemplateSettingInParent"))
                {
                    provider.Add("@InpParentID", Owner.Id);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    // The owner's list-changed events are silenced only while rows are turned into
                    // objects and placed in the slot, and are then set back to their earlier
                    // state.
                    bool suppressListChangedEventOld = Owner.SuppressListChangedEvent;
                    Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        GuestPresenceDetectionTemplateSetting childItem = GuestPresenceDetectionTemplateSetting.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(childItem);
                    }
                    Owner.SuppressListChangedEvent = suppressListChangedEventOld;
                }
            }
        }

        public GuestPresenceDetectionTemplateSetting SetNew()
        {
            // SetNew and ReplaceNew both build a setting for Owner; they differ only in whether
            // the base Set or Replace places it.
            GuestPresenceDetectionTemplateSetting newGuestPresenceDetectionTemplateSetting = GuestPresenceDetectionTemplateSetting.Create(DefaultName, Owner);
            Set(newGuestPresenceDetectionTemplateSetting);
            return newGuestPresenceDetectionTemplateSetting;
        }

        public GuestPresenceDetectionTemplateSetting ReplaceNew()
        {
            GuestPresenceDetectionTemplateSetting newGuestPresenceDetectionTemplateSetting= GuestPresenceDetectionTemplateSetting.Create(DefaultName, Owner);
            Replace(newGuestPresenceDetectionTemplateSetting);
            return newGuestPresenceDetectionTemplateSetting;
        }
        #endregion
    }
}
