/*
 * Keeps the list of backlight components under one parent object. The list is filled from the
 * database when the parent is stored and grows through AddNew for new components. Loading reuses
 * cached components and keeps the parent's list-change events quiet during the bulk add.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.DomainObjects
{
    internal class BacklightComponentList : DomainObjectListBase<BacklightComponent, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Sets the base name used to generate names for new items.
        /// </summary>
        public BacklightComponentList(ProjectDomainObjectBase parent, string listName) : base(parent, listName)
        {
            this.DefaultItemBaseName = "BacklightComponent";
        }

        public override void Fetch()
        {
            uint parentId = this.OwnerOfTheList.Id;
            FetchBacklightComponentList(parentId);
        }

        private void FetchBacklightComponentList(uint parentId)
        {
            // A parent that has not been saved yet has no stored children, so the query is
            // skipped.
            if (this.OwnerOfTheList.IsNew == true)
            {
                return;
            }

            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_BacklightComponentForParentDevice"))
            {
                dbProvider.Add("@ParentId", parentId);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                // Events stay suppressed while the rows are added, so the parent does not react to
                // each one.
                this.OwnerOfTheList.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    BacklightComponent backlightComponent = BacklightComponent.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    this.Add(backlightComponent);
                }

                this.OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        /// <summary>
        /// Creates the component with the list's owner as its parent, so the constructor's
        /// preference defaults see that owner, and then adds it to the list.
        /// </summary>
        public BacklightComponent AddNew(BacklightComponentType backlightComponentType)
        {
            BacklightComponent newbacklight = BacklightComponent.Create(this.GetNextObjectName(3), OwnerOfTheList, backlightComponentType);
            this.Add(newbacklight);
            return newbacklight;
        }
    }
}
