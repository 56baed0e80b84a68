/*
 * Holds the report templates owned by one project domain object and loads them from the database
 * by owner id. New templates get either a name from the base list's generator or a given name, and
 * are appended or inserted at an index. Loading skips owners that are still new and turns off
 * list-change events on the owner while rows are added.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ReportTemplateList : DomainObjectListBase<ReportTemplate, ProjectDomainObjectBase>
    {
        public ReportTemplateList(ProjectDomainObjectBase belridorParent, string listName)
            : base(belridorParent, listName)
        {
            // Localized base name passed to the base list's name generator.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance()
                .GetString(I18NStringKey.ReportTemplate_DefaultItemName);
        }

        public override void Fetch()
        {
            var parentId = OwnerOfTheList.Id;
            FetchReportTemplateList(parentId);
        }

        public ReportTemplate AddNew(ReportFunctionInfo reportFunction)
        {
            // Name comes from the base list's generator; the new template belongs to the list
            // owner.
            var step = ReportTemplate.Create(GetNextObjectName(3), reportFunction, OwnerOfTheList);
            Add(step);
            return step;
        }

        public ReportTemplate InsertNew(int index, ReportFunctionInfo reportFunction)
        {
            var step = ReportTemplate.Create(GetNextObjectName(3), reportFunction, OwnerOfTheList);
            Insert(index, step);
            return step;
        }
        public ReportTemplate AddNew(string name,ReportFunctionInfo reportFunction)
        {
            var step = ReportTemplate.Create(name, reportFunction, OwnerOfTheList);
            Add(step);
            return step;
        }

        public ReportTemplate InsertNew(int index, string name, ReportFunctionInfo reportFunction)
        {
            var step = ReportTemplate.Create(name, reportFunction, OwnerOfTheList);
            Insert(index, step);
            return step;
        }

        private void FetchReportTemplateList(uint parentId)
        {
            // A new owner has nothing saved yet, so the database is not queried.
            if (OwnerOfTheList.IsNew)
            {
                return;
            }
            using var dbProvider = DataAccessManager.NewProjectProvider("sel_ReportTemplateByParentId");
            dbProvider.Add("@InpParentID", parentId);
            var reader = dbProvider.ExecuteReader();
            // Events stay off while rows are added; if a read throws, they are not turned back on.
            OwnerOfTheList.SuppressListChangedEvent = true;
            while (reader.Read())
            {
                // Templates already cached are reused rather than built again from the row.
                var reportTemplate = ReportTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                Add(reportTemplate);
            }
            OwnerOfTheList.SuppressListChangedEvent = false;
        }
    }


}
