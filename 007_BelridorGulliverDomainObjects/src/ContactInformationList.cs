/*
 * Keeps the contact records of one project as a list. Fetch reloads the owning project by its Id
 * and fills the list from the sel_ContactInfsInProject query, taking cached ContactInformation
 * instances where they exist. The AddNew and InsertNew overloads build a new contact bound to the
 * owning project and place it at the end or at a given index. The owner reference is replaced by a
 * freshly fetched Project during loading, and the project's list-changed events are off while rows
 * are added.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a collection of ContactInformation objects owned by a Project.
    /// Inherits from DomainObjectListBase to provide standard list behaviors and database fetch logic.
    /// </summary>
    internal class ContactInformationList : DomainObjectListBase<ContactInformation, Project>
    {
        /// <summary>
        /// Initializes a new instance of the ContactInformationList class for a specific project.
        /// </summary>
        /// <param name="parent">The Project instance that owns this list.</param>
        /// <param name="listName">The logical name of the list.</param>
        public ContactInformationList(Project parent, string listName) : base(parent, listName) 
        {
            // Sets the base name used when generating names for new contacts
            DefaultItemBaseName = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Contact, null);
        }

        /// <summary>
        /// Loads all contact information for the associated project from the database.
        /// Stores the parent ID and project reference before the list is fetched.
        /// </summary>
        public override void Fetch()
        {
            // The Id is read before anything replaces OwnerOfTheList, so both the project lookup
            // and the query use the project this list was created for.
            uint ownerId = OwnerOfTheList.Id;

            // Fetched here and assigned back at the end, so OwnerOfTheList finishes as this
            // instance whatever the loading step assigns to it.
            Project ownerProjectRef = Project.Fetch(ownerId);

            FetchContactInformationList(ownerId);

            // Restore reference to the original owner
            OwnerOfTheList = ownerProjectRef;
        }

        /// <summary>
        /// Internal method to fetch all contact records linked to a specific project ID.
        /// </summary>
        /// <param name="parentProjectId">The unique ID of the project.</param>
        private void FetchContactInformationList(uint parentProjectId)
        {
            // Proceed only if the project has been saved
            if (!OwnerOfTheList.IsNew)
            {
                // Reached only for a saved project; for a new one no query runs and the list stays
                // as it is.
                using (var provider = DataAccessManager.NewProjectProvider("sel_ContactInfsInProject"))
                {
                    // Input parameter: Filter by ProjectID
                    provider.Add("@ProjectID", new uint?(parentProjectId));

                    // Execute query and populate the list
                    IBelridorDataReader objReader = provider.ExecuteReader();

                    // The owner is replaced by the project fetched for the same Id before events
                    // are suppressed, so the flag is set on the instance that stays the owner
                    // during the loop.
                    OwnerOfTheList = Project.Fetch(parentProjectId);
                    OwnerOfTheList.SuppressListChangedEvent = true; // Suppress events during bulk loading

                    // Each row yields either a new ContactInformation or the cached instance for
                    // that row's Id, so a contact already in memory is added as that same object;
                    // an empty result adds nothing.
                    while (objReader.Read())
                    {
                        // Instantiates ContactInformation objects from DB rows and adds them to this collection
                        ContactInformation objItem = ContactInformation.CreateNewIfNotInCacheElseReturnCachedVersion(objReader);
                        // The list is filled one row at a time while the owner's change events are
                        // still off.
                        Add(objItem);
                    }

                    // Reached only when the loop finishes, turning notifications back on once the
                    // whole batch is in the list.
                    OwnerOfTheList.SuppressListChangedEvent = false; // Resume event notifications
                }
            }
        }

        /// <summary>
        /// Creates a new default ContactInformation instance with an auto-generated name.
        /// </summary>
        /// <returns>The newly created ContactInformation object.</returns>
        public override ContactInformation AddNew()
        {
            // The name is generated by the base list, and the contact is created with the owning
            // project before it joins the list, so it belongs to that project from the start.
            ContactInformation objNew = ContactInformation.Create(GetNextObjectName(3), OwnerOfTheList);
            Add(objNew);
            return objNew;
        }

        /// <summary>
        /// Creates a new ContactInformation instance with a custom name.
        /// </summary>
        /// <param name="name">The custom name to assign.</param>
        /// <returns>The newly created ContactInformation object.</returns>
        public override ContactInformation AddNew(string name)
        {
            // Same as the generated-name overload, except that the caller's name is used
            // unchanged, with no check for duplicates here.
            ContactInformation objNew = ContactInformation.Create(name, OwnerOfTheList);
            Add(objNew);
            return objNew;
        }

        /// <summary>
        /// Inserts a new ContactInformation instance at a specific index with an auto-generated name.
        /// </summary>
        /// <param name="index">The target zero-based index for insertion.</param>
        /// <returns>The newly created ContactInformation object.</returns>
        public override ContactInformation InsertNew(int index)
        {
            // Like AddNew, but Insert places the contact at index instead of at the end; index
            // must be valid for the base list's Insert.
            ContactInformation objNew = ContactInformation.Create(GetNextObjectName(3), OwnerOfTheList);
            Insert(index, objNew);
            return objNew;
        }

        /// <summary>
        /// Inserts a new ContactInformation instance at a specific index with a custom name.
        /// </summary>
        /// <param name="index">The target zero-based index for insertion.</param>
        /// <param name="name">The custom name to assign.</param>
        /// <returns>The newly created ContactInformation object.</returns>
        public override ContactInformation InsertNew(int index, string name)
        {
            // Uses the caller's name as given and places the contact at index.
            ContactInformation objNew = ContactInformation.Create(name, OwnerOfTheList);
            Insert(index, objNew);
            return objNew;
        }

        /// <summary>
        /// Overloaded method that adds a new contact and explicitly sets its primary installer status.
        /// </summary>
        /// <param name="name">The contact name.</param>
        /// <param name="isPrimaryInstaller">True if this contact is the primary system installer; otherwise, false.</param>
        /// <returns>The newly created ContactInformation object.</returns>
        public ContactInformation AddNew(string name, bool isPrimaryInstaller)
        {
            // Passes isPrimaryInstaller to Create, so the flag is set when the contact is made
            // rather than changed after it is in the list.
            ContactInformation objNew = ContactInformation.Create(name, OwnerOfTheList, isPrimaryInstaller);
            Add(objNew);
            return objNew;
        }
    }
}
