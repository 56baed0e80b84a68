/*
 * Holds a project's area templates. Fetch reads them from the project database with the
 * sel_AreaTemplateInParent query, then recalculates every label. AddNew places a new template
 * right after the last template with the same room type name, so templates of one type stay
 * contiguous. InsertNew instead puts a template at an index the caller chooses.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    internal class AreaTemplateList : DomainObjectListBase<AreaTemplate, Project>
    {
        #region Constructors

        public AreaTemplateList(Project parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreaTemplate_DefaultName_Cap);
        }

        #endregion

        #region BaseListOverrides

        public override void Fetch()
        {
            // The owner is kept before loading and restored afterwards, because
            // FetchAreaTemplateList replaces OwnerOfTheList with a freshly fetched project.
            uint parentId = OwnerOfTheList.Id;
            var oldBelridorParent = OwnerOfTheList;
            FetchAreaTemplateList(parentId);
            // Labels are recalculated only after every row has been added.
            this.ForEach(areaTemplate => areaTemplate.ReCalculateLabel());
            OwnerOfTheList = oldBelridorParent;
        }

        private void FetchAreaTemplateList(uint parentProjectId)
        {
            // An unsaved project has no stored rows, so the list stays as it is.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbReader = DataAccessManager.NewProjectProvider("sel_AreaTemplateInParent"))
                {
                    dbReader.Add("@InpParentID", parentProjectId);
                    var belridorDataReader = dbReader.ExecuteReader();

                    OwnerOfTheList = Project.Fetch(parentProjectId);
                    // Change events are suppressed during the bulk load and afterwards set to
                    // false, not to the value they had before.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (belridorDataReader.Read())
                    {
                        AreaTemplate newAreaTemplate = AreaTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
                        Add(newAreaTemplate);
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        #endregion

        #region BaseListOverrides Unused

        public override AreaTemplate AddNew()
        {
            return AddNew(GetNextObjectName(ObjectType.AreaTemplate));
        }

        #endregion

        #region Public Unused Methods

        internal AreaTemplate InsertNew(ObjectType childObjectType, int index, string name)
        {
            AreaTemplate newAreaTemplate = CreateNewAreaTemplate(name);
            Insert(index, newAreaTemplate);

            return newAreaTemplate;
        }

        private AreaTemplate CreateNewAreaTemplate(string name)
        {
            AreaTemplate newAreaTemplate = AreaTemplate.Create(name, OwnerOfTheList);

            return newAreaTemplate;
        }

        #endregion

        public override AreaTemplate AddNew(string name)
        {
            AreaTemplate newAreaTemplate = CreateNewAreaTemplate(name);
            AddPrivate(newAreaTemplate);
            return newAreaTemplate;
        }

        private void AddPrivate(AreaTemplate areaTemplate)
        {
            // Example: the list is [A Office, B Office, C Lobby] and D Office is added. The last
            // other Office template is B at index 1, so D goes in at index 2, giving [A, B, D, C].
            // With no Office template, D is appended.
            var areaTemplateCompare = this.LastOrDefault(x => x != areaTemplate && x.RoomType.Name == areaTemplate.RoomType.Name);

            if (areaTemplateCompare != null)
            {
                Insert(this.IndexOf(areaTemplateCompare) + 1, areaTemplate);
            }
            else
            {
                Add(areaTemplate);
            }

            // Templates of the same room type with a lower SortOrder than the new one are
            // relabelled.
            this.Where(x => x.RoomType == areaTemplate.RoomType && x.SortOrder < areaTemplate.SortOrder).ForEach(x => x.ReCalculateLabel());
        }
    }
}
