/*
 * Holds a project's RFI notes and creates new ones, either appended or inserted at an index. Fetch
 * reloads the owning project by id. For a project that is already saved it then reads the notes
 * with sel_RFIInObject, going through the RFI cache so each id maps to one shared instance. The
 * add and insert methods take an explicit name or ask the base list for the next generated name,
 * and pass the owning project as parent to RFI.Create, which links the note to its first area.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a collection of RFINotes keyed off the 'Project'
    /// </summary>
    internal class RFIList : DomainObjectListBase<RFI, Project>
    {
        public RFIList(Project parent, string listName)
            : base(parent, listName)
        {
            // Base name the list uses when it generates default names for new notes.
            this.DefaultItemBaseName = "RFI";
        }

        /// <summary>
        /// Fetch
        /// </summary>
        public override void Fetch()
        {
            uint parentId = OwnerOfTheList.Id;
            // The owner is fetched again by id but assigned only after FetchRFIList runs, so the
            // IsNew check and the event suppression apply to the owner held before.
            Project parentObject = Project.Fetch(parentId);
            this.FetchRFIList(parentId);
            this.OwnerOfTheList = parentObject;
        }

        /// <summary>
        /// This will populate the RFIList
        /// </summary>
        /// <param name="parentId"></param>
        private void FetchRFIList(uint parentId)
        {
            // A new project has no stored rows, so the database is not queried and the list is
            // left as it is.
            if (!(this.OwnerOfTheList.IsNew))
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RFIInObject"))
                {
                    provider.Add("@InpParentID", parentId);

                    IBelridorDataReader reader = provider.ExecuteReader();

                    // List change events on the owner are suppressed while rows are added, so
                    // loading is not reported as edits.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Cached notes are reused instead of being rebuilt from the row.
                        RFI rfiNote = RFI.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(rfiNote);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Adds a new RFINote to the RFIList
        /// </summary>
        /// <param name="area">the area the RFI is associated with</param>
        /// <param name="rfiCommandParameters">input params used by command</param>
        /// <returns>An RFI object</returns>
        public RFI AddNewRFI(Area area, RFICommandParameters rfiCommandParameters)
        {
            // Appends a note with a generated name; InsertNewRFI places it at a given index
            // instead.
            RFI rfi = RFI.Create(this.GetNextObjectName(3), this.OwnerOfTheList, area, rfiCommandParameters);
            this.Add(rfi);
            return rfi;
        }

        /// <summary>
        /// Inserts a new RFINote to the RFIList
        /// </summary>
        /// <param name="index">insertion index position</param>
        /// <param name="area">the area the RFI is associated with</param>
        /// <param name="rfiCommandParameters">input params used by command</param>
        /// <returns>An RFI object</returns>
        public RFI InsertNewRFI(int index, Area area, RFICommandParameters rfiCommandParameters)
        {
            RFI rfi = RFI.Create(this.GetNextObjectName(3), this.OwnerOfTheList, area, rfiCommandParameters);
            this.Insert(index, rfi);
            return rfi;
        }

        /// <summary>
        /// Adds a new RFINote to the RFIList
        /// </summary>
        /// <param name="name">name of the rfi in the list</param>
        /// <param name="area">the area the RFI is associated with</param>
        /// <param name="rfiCommandParameters">RFI command parameters</param>
        /// <returns>An RFI object</returns>
        public RFI AddNewRFI(string name, Area area, RFICommandParameters rfiCommandParameters)
        {
            // Uses the caller's name exactly as given instead of generating one.
            RFI rfi = RFI.Create(name, this.OwnerOfTheList, area, rfiCommandParameters);
            this.Add(rfi);
            return rfi;
        }

        /// <summary>
        /// Inserts a new RFINote to the RFIList
        /// </summary>
        /// <param name="index">insertion index position</param>
        /// <param name="name">name of the rfi in the list</param>
        /// <param name="area">the area the RFI is associated with</param>
        /// <param name="rfiCommandParameters">input params used by command</param>
        /// <returns>An RFI object</returns>
        public RFI InsertNewRFI(int index, string name, Area area, RFICommandParameters rfiCommandParameters)
        {
            RFI rfi = RFI.Create(name, this.OwnerOfTheList, area, rfiCommandParameters);
            this.Insert(index, rfi);
            return rfi;
        }
    }
}
