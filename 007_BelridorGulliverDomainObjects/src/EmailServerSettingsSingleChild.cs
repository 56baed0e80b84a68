/*
 * Manages the single EmailServerSettings child of a project. Fetch loads the child from the
 * database for a saved project, using the cache-aware creation in EmailServerSettings, and SetNew
 * creates a fresh child and attaches it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Single child set containing Email Settings
    /// </summary>
    internal class EmailServerSettingsSingleChild : DomainObjectSingleChildBase<EmailServerSettings, Project>
    {
        /// <summary>
        /// Captures the Sql File Name for E Mail Settings
        /// </summary>
        private const string SelectEmailServerSettingsInProject = "sel_EmailSvrSettingsInProject";

        /// <summary>
        /// Project Identifier
        /// </summary>
        private const string ProjectIdParameter = "@ProjectID";

        /// <summary>
        /// Initializes a new instance of the EmailServerSettingsSingleChild class.
        /// </summary>
        /// <param name="parent">Parent setup part of this set</param>
        public EmailServerSettingsSingleChild(Project parent)
            : base(parent, "EmailServerSettings")
        {

        }

        /// <summary>
        /// Fetches Email Settings from DB and sets the single childs
        /// </summary>
        public override void Fetch()
        {
            // A new project has no stored row, so nothing is queried and the child is left as it
            // is.
            if (!this.Owner.IsNew)
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider(SelectEmailServerSettingsInProject))
                {
                    db.Add(ProjectIdParameter, this.Owner.Id);

                    IBelridorDataReader reader = db.ExecuteReader();

                    // List-changed events on the owner are switched off while rows are loaded and
                    // switched back on after the loop.
                    this.Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // A row whose ID is already cached yields the cached instance. Each row's
                        // object is passed to Set in turn, in row order.
                        EmailServerSettings emailServerSettings = EmailServerSettings.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                        this.Set(emailServerSettings);
                    }

                    this.Owner.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Creates a new Email Settings instance and returns it
        /// </summary>
        /// <returns>Newly Created E mail Settings</returns>
        public EmailServerSettings SetNew()
        {
            // The new object is owned by this project and is set as the child before it is
            // returned.
            EmailServerSettings emailServerSettings = EmailServerSettings.Create(this.Owner);
            this.Set(emailServerSettings);
            return emailServerSettings;
        }
    }
}
