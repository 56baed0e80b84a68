/*
 * Lets a Project own its single AlertSettings object as a child slot instead of a collection.
 * SetNew creates fresh settings through AlertSettings.Create and puts them in the slot. Fetch,
 * only for a project that is already saved, reads the project's settings rows and fills the slot
 * through the cache-aware AlertSettings factory.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    /// <summary>
    /// This class helps Project object to manage AlertSettings domain object as its child.
    /// </summary>
    /// <remarks>
    /// Historically, Project object had other children which used to be a single type per project.
    /// Project helps them to manage as its child struct type rather than Collection,
    /// so that, manages life cycle(create, fetch, save) in an efficient way.
    /// </remarks>
    internal class AlertSettingsSingleChild : DomainObjectSingleChildBase<AlertSettings, Project>
    {
        public AlertSettingsSingleChild(Project parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        /// <summary>
        /// Builds the settings with the slot's default name and owner, so the new object already
        /// has its default schedule and configurations.
        /// </summary>
        public AlertSettings SetNew()
        {
            var alertSettings = AlertSettings.Create(this.DefaultName, this.Owner);
            Set(alertSettings);
            return alertSettings;
        }

        public override void Fetch()
        {
            // A new project has nothing stored yet, so no query runs and the slot keeps its
            // current value.
            if (Owner.IsNew == false)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_AlertSettingsInParent"))
                {
                    dbProvider.Add("@InpParentProjectID", (uint?)Owner.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // The project's list-changed events are off while rows are read and are turned
                    // back on after the loop.
                    Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        AlertSettings alertSettings = AlertSettings.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        // Each row is passed to Set in turn; cached objects are reused instead of
                        // being rebuilt.
                        Set(alertSettings);
                    }
                    Owner.SuppressListChangedEvent = false;
                }
            }
        }
    }
}
