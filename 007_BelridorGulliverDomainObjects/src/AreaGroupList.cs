/*
 * Loads and creates the area groups owned by a project. Fetch reads the project by its id, then,
 * for a project already saved, reads that project's group rows and adds one object per row,
 * reusing cached instances, while the project's list-changed events are held off. The AddNew
 * overloads create a group under the same project and append it; the forms without a type always
 * use ParentArea.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class AreaGroupList : DomainObjectListBase<AreaGroup, Project>
    {
        public AreaGroupList(Project parent, string listName)
            : base(parent, listName)
        {
            // Groups added without a name take their base name from the localized group-name
            // string.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Group_Name);
        }

        public override void Fetch()
        {
            uint parentProjectId = OwnerOfTheList.Id;
            Project.Fetch(parentProjectId);
            FetchAreaGroupList(parentProjectId);
        }

        private void FetchAreaGroupList(uint parentProjectId)
        {
            // A project that is still new has no stored rows, so the list is left as it is.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_AreaGroupInParent"))
                {
                    dataProvider.Add("@InpParentID", parentProjectId);
                    IBelridorDataReader reader = dataProvider.ExecuteReader();
                    // Held off while rows are added so the project raises no change event per row;
                    // turned back on once the reader is exhausted.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Returns the cached group for a row if one exists, so a group already
                        // loaded elsewhere is not duplicated in memory.
                        AreaGroup obj = AreaGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Add(obj);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override AreaGroup AddNew()
        {
            AreaGroup newAreaGroup = AreaGroup.Create(GetNextObjectName(3), OwnerOfTheList, AreaGroupType.ParentArea);
            Add(newAreaGroup);
            return newAreaGroup;
        }

        public override AreaGroup AddNew(string name)
        {
            AreaGroup newAreaGroup = AreaGroup.Create(name,OwnerOfTheList,AreaGroupType.ParentArea);
            Add(newAreaGroup);
            return newAreaGroup;

        }

        public AreaGroup AddNew(string name, AreaGroupType groupType)
        {
            AreaGroup newAreaGroup = AreaGroup.Create(name, OwnerOfTheList, groupType);
            Add(newAreaGroup);
            return newAreaGroup;

        }
    }
}
