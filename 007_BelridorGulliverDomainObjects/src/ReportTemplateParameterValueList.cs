/*
 * Keeps the parameter values of one report template. Fetch loads them from the project database,
 * and the AddNew and InsertNew overloads create new ones bound to a report function parameter.
 * Fetch reads only for a template that is already saved and reuses cached instances. The overloads
 * build each value through ReportTemplateParameterValue.Create, using either the given name or a
 * generated one, and then append it or insert it at a position.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using BelridorI18N = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader;
using I18N = Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects {
    internal class ReportTemplateParameterValueList : DomainObjectListBase<ReportTemplateParameterValue, ReportTemplate> {
        public ReportTemplateParameterValueList(ReportTemplate ownerOfList, string listName)
            : base(ownerOfList, listName) {
            // The base name for generated item names comes from the localized string table, so it
            // follows the current UI language.
            DefaultItemBaseName = BelridorI18N.GetReader().GetInstance().GetString(I18N.I18NStringKey.REPORT_TEMPLETE_PARAMETER_VALUE);
        }

        public override void Fetch() {
            FetchReportTemplateParameterValueList(this.OwnerOfTheList.Id);
        }

        /// <summary>
        /// A new template has no rows in the database, so nothing is read and the list stays as it
        /// is.
        /// </summary>
        private void FetchReportTemplateParameterValueList(uint parentReportTemplateId) {
            if (!this.OwnerOfTheList.IsNew) {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ReportParamValForReportTmpl")) {

                    provider.Add("InpTemplateID", parentReportTemplateId);
                    IBelridorDataReader reader = provider.ExecuteReader();
                    // List-changed events on the owning template are switched off while rows are
                    // added, so loading many rows does not raise one notification per item. They
                    // are switched back on after the last row.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read()) {
                        // The cache lookup returns the instance already in memory for a row that
                        // was loaded before, so one database record never gives two objects.
                        ReportTemplateParameterValue reportTemplateParameterValue = ReportTemplateParameterValue.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(reportTemplateParameterValue);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;

                }
            }
        }

        public ReportTemplateParameterValue AddNew(ReportFunctionParameterInfo parameterfunction) {
            // With no name given, the name comes from GetNextObjectName. The value is then
            // appended through the base list, which links it to the owning template.
            ReportTemplateParameterValue reportTemplateParameterValue = ReportTemplateParameterValue.Create(this.GetNextObjectName(3), parameterfunction, this.OwnerOfTheList);
            base.Add(reportTemplateParameterValue);
            return reportTemplateParameterValue;
        }
        public ReportTemplateParameterValue InsertNew(int index, ReportFunctionParameterInfo parameterfunction) {
            ReportTemplateParameterValue reportTemplateParameterValue = ReportTemplateParameterValue.Create(this.GetNextObjectName(3), parameterfunction, this.OwnerOfTheList);
            base.Insert(index, reportTemplateParameterValue);
            return reportTemplateParameterValue;
        }
        public ReportTemplateParameterValue AddNew(string name, ReportFunctionParameterInfo parameterfunction) {
            ReportTemplateParameterValue reportTemplateParameterValue = ReportTemplateParameterValue.Create(name, parameterfunction, this.OwnerOfTheList);
            base.Add(reportTemplateParameterValue);
            return reportTemplateParameterValue;
        }
        public ReportTemplateParameterValue InsertNew(int index, string name, ReportFunctionParameterInfo parameterfunction) {
            ReportTemplateParameterValue reportTemplateParameterValue = ReportTemplateParameterValue.Create(name, parameterfunction, this.OwnerOfTheList);
            base.Insert(index, reportTemplateParameterValue);
            return reportTemplateParameterValue;
        }

    }
}
