/*
 * Keeps a project's LoadTypeValues items in list order and creates new ones named after their load
 * type. Fetch loads the items of a saved project from the database, resolving each row through the
 * LoadTypeValues cache so that existing instances are reused. RestoreDefaultLoadTypeValues resets
 * each item's boost percentage to the default for its load type.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a list of LoadTypeValues.
    /// </summary>
    internal class LoadTypeValuesList : DomainObjectListBase<LoadTypeValues, Project>
    {
        /// <summary>
        /// Constructor. Constructing the list.
        /// </summary>
        /// <param name="parent">Parent context.</param>
        /// <param name="listName">List context.</param>
        public LoadTypeValuesList(Project parent, string listName)
            : base(parent, listName)
        {
            // Sets a localized default base name, which AddNew and InsertNew later replace with a
            // load type name.
            DefaultItemBaseName = VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)I18NStringEnum.I18NString12922);
        }

        /// <summary>
        /// This method fetches Load Type Values for the current project.
        /// </summary>
        public override void Fetch()
        {
            // The owner is fetched again by id before loading and assigned afterwards, so the list
            // ends up pointing at the Project instance that Project.Fetch returns.
            uint parentProjectId = OwnerOfTheList.Id;
            Project parentProject = Project.Fetch(parentProjectId);
            FetchLoadTypeValuesList(parentProjectId);
            OwnerOfTheList = parentProject;
        }

        /// <summary>
        ///  Method to add load type values to the list
        /// </summary>
        /// <param name="loadType"></param>
        /// <param name="boostPercentage"></param>
        /// <returns></returns>
        public LoadTypeValues AddNew(LoadType loadType, double boostPercentage)
        {
            // The new item's name is built from the load type's enum name, and DefaultItemBaseName
            // keeps that name after the call.
            DefaultItemBaseName = loadType.ToString();
            string nextObjectName = this.GetNextObjectName(3);
            // Create stores the boost percentage as given, with no rounding or business rules,
            // because the constructor sets the field directly.
            LoadTypeValues loadTypeValuesNextItem = LoadTypeValues.Create(nextObjectName, loadType, boostPercentage, this.OwnerOfTheList);
            this.Add(loadTypeValuesNextItem);
            return loadTypeValuesNextItem;
        }

        /// <summary>
        /// Method to insert load type values to the list
        /// </summary>
        /// <param name="index"></param>
        /// <param name="loadType"></param>
        /// <param name="boostPercentage"></param>
        /// <returns></returns>
        public LoadTypeValues InsertNew(int index, LoadType loadType, double boostPercentage)
        {
            DefaultItemBaseName = loadType.ToString();
            String nextObjectName = this.GetNextObjectName(3);
            LoadTypeValues loadTypeValuesNextItem = LoadTypeValues.Create(nextObjectName, loadType, boostPercentage, this.OwnerOfTheList);
            // Works the same as AddNew, but places the item at the given index instead of at the
            // end.
            this.Insert(index, loadTypeValuesNextItem);
            return loadTypeValuesNextItem;
        }


        /// <summary>
        ///  This function will restore the default Load Type Values
        /// </summary>
        internal void RestoreDefaultLoadTypeValues()
        {
            foreach (LoadTypeValues loadTypeValue in this.Items)
            {
                // Assigning through the property means each reset is rounded and checked by the
                // business rules, and an item is marked dirty only if its value actually changes.
                loadTypeValue.BoostPercentage = LoadTypeDefaultValues.GetBoostPercentage(loadTypeValue.LoadType);
            }
        }

        /// <summary>
        /// Fetches Load Type Values Present in Project
        /// </summary>
        /// <param name="parentProjectId">Parent Project Id</param>
        private void FetchLoadTypeValuesList(uint parentProjectId)
        {
            // Fetching load type values for the project when the project is not new.
            if (!OwnerOfTheList.IsNew)
            {
                // Rows come from sel_LoadTypeValuesInProject for this project id.
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_LoadTypeValuesInProject"))
                {
                    provider.Add("@ProjectID", parentProjectId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    OwnerOfTheList = Project.Fetch(parentProjectId);
                    // List-changed events on the project are suppressed while the rows are added,
                    // so filling the list does not raise one event per item, and they are turned
                    // back on after the last row.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Resolved through the cache, so an item already loaded elsewhere is added
                        // as that same instance.
                        LoadTypeValues loadTypeValues = LoadTypeValues.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(loadTypeValues);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
    }
}
