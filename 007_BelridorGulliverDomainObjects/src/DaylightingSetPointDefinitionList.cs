/*
 * Loads and creates the daylighting set-point definitions that belong to one domain. Fetch reads
 * the domain's rows through the sel_DLSetPtDefinitionsInDomain query and reuses definitions
 * already in the cache. The AddNew and InsertNew overloads create new definitions parented to the
 * owning domain, named either by the caller or by the base list's name generator.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// This is the DaylightingSetPointDefinitionList class
    /// </summary>
    internal class DaylightingSetPointDefinitionList : DomainObjectListBase<DaylightingSetPointDefinition, Domain>
    {
        /// <summary>
        /// Initializes a new instance of the DaylightingSetPointDefinitionList class.
        /// </summary>
        /// <param name="parent">Parent object</param>
        /// <param name="listName">List name</param>
        public DaylightingSetPointDefinitionList(Domain parent, string listName)
            : base(parent, listName)
        {
            // This is the base name the list's name generator builds on when AddNew or InsertNew
            // is called without a name, taken from the localized strings.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DaylightingSetPoint);
        }

        /// <summary>
        /// Fetches the SetPointDefinition list
        /// </summary>
        public override void Fetch()
        {
            uint parentDomainId = this.OwnerOfTheList.Id;
            // The helper below reassigns OwnerOfTheList to the result of a second Domain.Fetch, so
            // the owner looked up here is put back afterwards and is what the list ends up
            // holding.
            Domain existingOwner = Domain.Fetch(parentDomainId);

            this.FetchDaylightingSetPointDefinitionList(parentDomainId);

            this.OwnerOfTheList = existingOwner;
        }

        /// <summary>
        /// Fetches DaylightingSetPointDefinition List
        /// </summary>
        /// <param name="parentDomainId">Parent domain Id</param>
        private void FetchDaylightingSetPointDefinitionList(uint parentDomainId)
        {
            // A new domain has no rows in the database yet, so no query is run and the list is
            // left as it was.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DLSetPtDefinitionsInDomain"))
                {
                    provider.Add("@DomainID", parentDomainId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    this.OwnerOfTheList = Domain.Fetch(parentDomainId);
                    // List-changed events on the domain are held off while the rows are added, and
                    // switched back on once the reader has no more rows.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // A definition already in the cache is reused rather than rebuilt, so the
                        // list holds the same instance that other fetches of that id return.
                        DaylightingSetPointDefinition item = DaylightingSetPointDefinition.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(item);
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// AddNew
        /// </summary>
        /// <returns>DaylightingSetPointDefinition</returns>
        public override DaylightingSetPointDefinition AddNew()
        {
            // With no name given, the name comes from the base list's generator, which builds on
            // the DefaultItemBaseName set in the constructor; Add appends the new definition at
            // the end.
            DaylightingSetPointDefinition newItem = DaylightingSetPointDefinition.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            this.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// InsertNew
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>DaylightingSetPointDefinition</returns>
        public override DaylightingSetPointDefinition InsertNew(int index)
        {
            DaylightingSetPointDefinition newItem = DaylightingSetPointDefinition.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            // Insert places the new definition at the given position instead of appending it.
            this.Insert(index, newItem);
            return newItem;
        }

        /// <summary>
        /// AddNew
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>DaylightingSetPointDefinition</returns>
        public override DaylightingSetPointDefinition AddNew(string name)
        {
            // The caller's name is used as given, without going through the name generator.
            DaylightingSetPointDefinition newItem = DaylightingSetPointDefinition.Create(name, this.OwnerOfTheList);
            this.Add(newItem);
            return newItem;
        }

        /// <summary>
        /// InsertNew
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="name">name</param>
        /// <returns>DaylightingSetPointDefinition</returns>
        public override DaylightingSetPointDefinition InsertNew(int index, string name)
        {
            DaylightingSetPointDefinition newItem = DaylightingSetPointDefinition.Create(name, this.OwnerOfTheList);
            this.Insert(index, newItem);
            return newItem;
        }
    }
}
