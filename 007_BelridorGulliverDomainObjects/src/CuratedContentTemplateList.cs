/*
 * Holds a preset's curated content-template records. Fetch loads them by the preset's Id, and
 * AddNew creates a record for a template number and an optional area.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Diagnostics.CodeAnalysis;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Represents a list of curated content-template application records.
    /// </summary>
    public class CuratedContentTemplateList : DomainObjectListBase<CuratedContentTemplate, Preset>
    {
        /// <summary>
        /// Initializes a new instance of the CuratedContentTemplateList class.
        /// </summary>
        /// <param name="parent">The parent of the list.</param>
        /// <param name="listName">Name of this list. Used for debugging.</param>
        public CuratedContentTemplateList(Preset parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = nameof(CuratedContentTemplate);
        }

        /// <summary>
        /// Fetches all CuratedContentTemplate objects belonging to the parent list from the database.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Design specific to Belridor")]
        public override void Fetch()
        {
            // It is tempting to change this to an assert, but we actually have some tests that test whether or not an
            // exception will be thrown in this situation.
            if (this.OwnerOfTheList == null)
            {
                // A null owner throws before any query.
                throw new BelridorException(I18NStringKey.CmnAssertFailed);
            }

            // A preset still marked new skips the query.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataBaseProvider =
                    DataAccessManager.NewProjectProvider("sel_CuratedContentTemplateInParent"))
                {
                    dataBaseProvider.Add("@InpPresetID", this.OwnerOfTheList.Id);

                    IBelridorDataReader reader = dataBaseProvider.ExecuteReader();

                    // List-changed events are held on the preset while rows are added and enabled
                    // again afterwards.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        // Cached records are reused, and deleted ones return null and are left
                        // out.
                        CuratedContentTemplate belridorObject = CuratedContentTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (belridorObject != null)
                        {
                            this.Add(belridorObject);
                        }
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Add a new curated content-template application record.
        /// The record is added to this list's collection of child curated content-template application records.
        /// </summary>
        internal CuratedContentTemplate AddNew(int contentTemplateId, uint? areaId)
        {
            // No existing record is checked, so a list can hold several records for the same
            // template number or area.
            string name = this.GetNextObjectName(3);

            // create the new CuratedContentTemplate and add it to the list
            CuratedContentTemplate belridorObject = CuratedContentTemplate.Create(name, contentTemplateId, areaId, this.OwnerOfTheList);
            // Added to the list before it is returned, so a later Fetch-free read of the list
            // includes it.
            this.Add(belridorObject);

            return belridorObject;
        }
    }
}
