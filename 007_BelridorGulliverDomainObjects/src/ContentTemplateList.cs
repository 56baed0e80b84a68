/*
 * Holds a project's content templates and hands out the preset-facing ContentTemplateId for new
 * ones. Fetch loads the templates and raises a counter to the highest number seen, and AddNew
 * takes the next number above it.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Represents a list of ContentTemplate objects.
    /// </summary>
    public class ContentTemplateList : DomainObjectListBase<ContentTemplate, Project>
    {
        /// <summary>
        /// Custom content template IDs start here.
        /// </summary>
        public const int FirstCustomContentTemplateId = 100;

        /// <summary>
        /// Starts at 99 so the first template made by AddNew gets 100. The counter reflects only
        /// templates seen by Fetch or made by this list.
        /// </summary>
        private int highestContentTemplateId = FirstCustomContentTemplateId - 1;

        /// <summary>
        /// Initializes a new instance of the ContentTemplateList class.
        /// </summary>
        /// <param name="parent">The parent of the list.</param>
        /// <param name="listName">Name of this list. Used for debugging.</param>
        public ContentTemplateList(Project parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = nameof(ContentTemplate);
        }

        /// <summary>
        /// Fetches all ContentTemplate objects belonging to the parent list from the database.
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

            // A project still marked new skips the query, leaving the counter unchanged.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataBaseProvider =
                    DataAccessManager.NewProjectProvider("sel_ContentTemplateInParent"))
                {
                    dataBaseProvider.Add("@InpParentID", this.OwnerOfTheList.Id);

                    IBelridorDataReader reader = dataBaseProvider.ExecuteReader();

                    // List-changed events are held on the project while rows are added.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        ContentTemplate belridorObject = ContentTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (belridorObject != null)
                        {
                            this.Add(belridorObject);
                            // Loaded numbers below 100 leave the counter at 99; after loading 100
                            // and 104, it ends at 104.
                            this.highestContentTemplateId = Math.Max(this.highestContentTemplateId, belridorObject.ContentTemplateId);
                        }
                    }

                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds a new content template after the current highest known template ID.
        /// </summary>
        /// <param name="name">Name of the new content template.</param>
        /// <returns>The newly created content template.</returns>
        [SuppressMessage("Microsoft.Design", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0#", Justification = "Must match ListBase definition.")]
        public override ContentTemplate AddNew(string name)
        {
            // Incremented before use: after loading 100 and 104 the new template gets 105, and on
            // an empty list it gets 100. Deleting a template does not lower the counter, so no
            // number is handed out twice by this list.
            this.highestContentTemplateId++;

            ContentTemplate belridorObject = ContentTemplate.Create(name, this.highestContentTemplateId, this.OwnerOfTheList);
            this.Add(belridorObject);

            return belridorObject;
        }
    }
}
