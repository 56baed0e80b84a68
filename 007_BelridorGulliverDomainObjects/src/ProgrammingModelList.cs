/*
 * Keeps the programming models that belong to one Domain as a savable list. Fetch loads them from
 * the project database by domain id, and the AddNew and InsertNew overloads create a model owned
 * by the list's owner and place it in the list. New items get a localized default base name. While
 * loading, the owning domain reference is refreshed and its list-changed events are suppressed.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A list object of ProgrammingModel objects that can be saved to and fetched from the database.
    /// </summary>
    internal class ProgrammingModelList :
        DomainObjectListBase<ProgrammingModel, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Constructor for ProgrammingModelList
        /// </summary>
        /// <param name="parent">the Domain where the list will live</param>
        /// <param name="listName">the name of the list</param>
        public ProgrammingModelList(Domain parent, string listName)
            : base(parent, listName)
        {
            // Localized base used for naming new items, read once when the list is built.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NotificationManager_Logic, null);
        }

        /// <summary>
        /// Fetches the ProgrammingModels of the owning domain from the database
        /// </summary>
        public override void Fetch()
        {
            // The id is taken before any refetch. The domain fetched here becomes the owner only
            // after loading, so the owner ends up refreshed even when the load is skipped.
            uint parentDomainId = this.OwnerOfTheList.Id;
            Domain domainContext = Domain.Fetch(parentDomainId);
            this.FetchProgrammingModelList(parentDomainId);
            this.OwnerOfTheList = domainContext;
        }

        private void FetchProgrammingModelList(uint parentDomainId)
        {
            // A new owner has nothing stored yet, so the query is skipped and the list is left as
            // it is.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_ProgrammingModelsInDomain"))
                {
                    dataProvider.Add("@DomainID", parentDomainId);
                    Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader dataReader = dataProvider.ExecuteReader();
                    // The owner is replaced by a fresh fetch of the same domain before the rows
                    // are added.
                    this.OwnerOfTheList = Domain.Fetch(parentDomainId);
                    // Events from the owner are silenced for the bulk add and turned back on after
                    // the last row.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (dataReader.Read())
                    {
                        // Each row becomes a model through ProgrammingModel, and whatever instance
                        // that call returns is added.
                        ProgrammingModel programmingModel = ProgrammingModel.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        this.Add(programmingModel);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds a new ProgrammingModel to the list
        /// </summary>
        /// <returns>The programmingModel that was added</returns>
        public ProgrammingModel AddNew(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType)
        {
            // Created with the list's owner as parent and a generated name, then appended at the
            // end.
            ProgrammingModel newItem =
                ProgrammingModel.CreateNewProgrammingModel(objectType, this.OwnerOfTheList);
            this.Add(newItem);

            return newItem;
        }

        /// <summary>
        /// Inserts a new ProgrammingModel into the List
        /// - WARNING:  Be careful when calling this signature overload of the method. It can have a 
        /// 		    	    side effect in the recalculation of the default name
        /// </summary>
        /// <param name="objectType">The object type of the new ProgrammingModel</param>
        /// <param name="index">The position within the list at which to insert the new ProgrammingModel</param>
        /// <returns>The newly inserted ProgrammingModel</returns>
        public ProgrammingModel InsertNew(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType, int index)
        {
            // Same as AddNew, but the model is placed at index instead of appended.
            ProgrammingModel newItem = 
                ProgrammingModel.CreateNewProgrammingModel(objectType, this.OwnerOfTheList);
            this.Insert(index, newItem);

            return newItem;
        }

        /// <summary>
        /// Adds a new ProgrammingModel to the list by creating the item using the passed in name
        /// </summary>
        /// <param name="name">The name for the new ProgrammingModel</param>
        /// <param name="objectType">The object type for the new programmingModel</param>
        /// <returns>Returns the newly created programmingModel</returns>
        public ProgrammingModel AddNew(string name, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType)
        {
            // The caller's name is used instead of a generated one.
            ProgrammingModel newItem =
                ProgrammingModel.CreateNewProgrammingModel(name, objectType, this.OwnerOfTheList);
            this.Add(newItem);

            return newItem;
        }

        /// <summary>
        /// Inserts a new ProgrammingModel into the List by creating the item using the passed in name at the position specified
        /// </summary>
        /// <param name="name">The name for the ProgrammingModel being created</param>
        /// <param name="objectType">The object type for the ProgrammingModel</param>
        /// <param name="index">The position within the list at which to insert the new ProgrammingModel</param>
        /// <returns>Returns the newly created ProgrammingModel</returns>
        public ProgrammingModel InsertNew(string name, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType objectType, int index)
        {
            // Named like AddNew(name, objectType) but placed at index instead of appended.
            ProgrammingModel newItem =
                ProgrammingModel.CreateNewProgrammingModel(name, objectType, this.OwnerOfTheList);
            this.Insert(index, newItem);

            return newItem;
        }
    }
}
