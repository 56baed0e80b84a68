/*
 * Holds a project's faceplate group colour objects, loads the stored ones for a saved project in
 * one query, and creates new ones already attached to the owning project. New items are made
 * through FaceplateSystemGroupColor.Create and then added or inserted, so they start with their
 * group's default colour unless InsertNew is handed a colour.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class FaceplateSystemGroupColorList : DomainObjectListBase<FaceplateSystemGroupColor, Project>
    {
        public FaceplateSystemGroupColorList(Project parent, string listName)
            : base(parent, listName)
        {
            // Base name that the list uses when it generates names for new items.
            this.DefaultItemBaseName = "FaceplateSystemGroupColor";
        }

        /// <summary>
        /// Re-fetches the owning project by id, loads its colours, and then sets the owner back to
        /// the project fetched first, because the loading step replaces OwnerOfTheList.
        /// </summary>
        public override void Fetch()
        {
            uint projectId = this.OwnerOfTheList.Id;
            Project self = Project.Fetch(projectId);
            FetchFacePlateSystemGroupColorList(projectId);
            this.OwnerOfTheList = self;
        }

        private void FetchFacePlateSystemGroupColorList(uint parentProjectId)
        {
            // A new project has no stored rows, so nothing is queried for it.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_FpSystemGrpColorsInProject"))
                {
                    dbProvider.Add("@ProjectID", new uint?(parentProjectId));
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    OwnerOfTheList = Project.Fetch(parentProjectId);
                    // List-change events are turned off on the project while the stored rows are
                    // added and back on afterwards.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Each row gives the cached instance if there is one; otherwise a new
                        // object is built from that row.
                        this.Add(FaceplateSystemGroupColor.CreateNewIfNotInCacheElseReturnCachedVersion(reader));
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// This method adds new FaceplateSystemGroupColor object with the specified faceplateSystemGroupInfo to the FaceplateSystemGroupColorList
        /// </summary>
        /// <param name="faceplateSystemGroupInfo">FaceplateSystemGroupInfo for which FaceplateSystemGroupColor has to be created</param>
        /// <returns>FaceplateSystemGroupColor object that was created</returns>
        public FaceplateSystemGroupColor AddNew(FaceplateSystemGroupInfo faceplateSystemGroupInfo)
        {
            // The name comes from the list's own name generator, and the group's default colour is
            // used.
            FaceplateSystemGroupColor faceplateSystemGroupColor = FaceplateSystemGroupColor.Create(this.GetNextObjectName(3), faceplateSystemGroupInfo, this.OwnerOfTheList);
            this.Add(faceplateSystemGroupColor);

            return faceplateSystemGroupColor;
        }

        /// <summary>
        /// Same as AddNew but places the new item at index instead of appending it.
        /// </summary>
        public FaceplateSystemGroupColor InsertNew(int index, FaceplateSystemGroupInfo faceplateSystemGroupInfo)
        {
            FaceplateSystemGroupColor faceplateSystemGroupColor = FaceplateSystemGroupColor.Create(this.GetNextObjectName(3), faceplateSystemGroupInfo, this.OwnerOfTheList);
            this.Insert(index, faceplateSystemGroupColor);

            return faceplateSystemGroupColor;
        }

        /// <summary>
        /// This method adds new FaceplateSystemGroupColor object with the specified faceplateSystemGroupInfo to the FaceplateSystemGroupColorList
        /// </summary>
        /// <param name="faceplateSystemInfo">FaceplateSystemGroupInfo for which FaceplateSystemGroupColor has to be created</param>
        /// <returns>FaceplateSystemGroupColor object that was created</returns>
        public FaceplateSystemGroupColor AddNew(string name, FaceplateSystemGroupInfo faceplateSystemInfo)
        {
            // The caller supplies the name, so the list does not generate one.
            FaceplateSystemGroupColor faceplateSystemGroupColor = FaceplateSystemGroupColor.Create(name, faceplateSystemInfo, this.OwnerOfTheList);
            this.Add(faceplateSystemGroupColor);

            return faceplateSystemGroupColor;
        }

        public FaceplateSystemGroupColor InsertNew(int index, string name, FaceplateSystemGroupInfo faceplateSystemGroupInfo, ColorInfo colorInfo)
        {
            FaceplateSystemGroupColor faceplateSystemGroupColor = FaceplateSystemGroupColor.Create(name, faceplateSystemGroupInfo, this.OwnerOfTheList);
            faceplateSystemGroupColor.SetPropertyInternal(nameof(FaceplateSystemGroupColor.ColorInfo), colorInfo);
            this.Insert(index, faceplateSystemGroupColor);

            return faceplateSystemGroupColor;
        }
    }
}
