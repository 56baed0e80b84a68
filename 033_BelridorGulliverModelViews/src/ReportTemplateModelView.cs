/*
 * Presents a report template by exposing its data table, report function and parameter values, and
 * runs execution, report generation and filtering on the domain template. All four operations take
 * one static lock, so only one of them runs at a time across every template instance in the
 * process. Parameter values are wrapped on first use in a collection whose parent is this view.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.ReportingFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class ReportTemplateModelView : DomainObjectModelViewBase, IParentModelViewType<ProjectModelView, Project>
    {
        #region members

        private ReportTemplateParameterValueModelViewCollection parameterList;

        /// <summary>
        /// The field is static, so it is shared by all instances: a report call on one template
        /// waits for a call on any other.
        /// </summary>
        static object lockObject = new object();


        #endregion

        #region properties
        /// <summary>
        /// Gets the data table associated with this report template
        /// </summary>
        public DataTable Data
        {
            get
            {
                return ReportTemplate.Data;
            }
        }

        public ReportFunctionInfo ReportFunction
        {
            get
            {
                return ReportTemplate.ReportFunction;
            }
        }

        /// <summary>
        /// Accessor for ReportTemplate
        /// </summary>
        public ReportTemplate ReportTemplate
        {
            // Uses as, so this is null when the domain object is of another type, and the members
            // that use it would then throw.
            get { return this.DomainObject as ReportTemplate; }
        }

        public ReportTemplateParameterValueModelViewCollection ReportTemplateParameterValueModelViewCollection
        {
            get
            {
                // Built once over the template's observable parameter values.
                if (this.parameterList == null)
                {
                    parameterList = new ReportTemplateParameterValueModelViewCollection(ReportTemplate.ObservableReportTemplateParameterValues, this);
                }
                return parameterList;
            }
        }

        public ReportTemplateParameterValueModelView GetReportTemplateParameterValue(ReportFunctionParameterType reportFunctionParameter)
        {
            // Returns the first parameter whose info has the requested type, or null if none does.
            List<ReportTemplateParameterValueModelView> reportParameterModelViews =
                ReportTemplateParameterValueModelViewCollection.Where(reportParameterModelView =>
                    reportParameterModelView.ReportFunctionParameterInfo.ParameterType == reportFunctionParameter).ToList();

            if (reportParameterModelViews.Count > 0)
            {
                return reportParameterModelViews[0];
            }

            return null;
        }

        #endregion

        #region methods

        /// <summary>
        /// Executes this report, creates a new data table.
        /// </summary>
        /// <returns></returns>
        public virtual DataTable Execute()
        {
            // A call on the same thread can enter the lock again, because Monitor locks are
            // reentrant.
            lock( lockObject )
            {
                return ReportTemplate.Execute();
            }
        }

        public virtual Dictionary<string, DataTable> ExecuteDataSet()
        {
            lock( lockObject )
            {
                return ReportTemplate.ExecuteDataSet();
            }
        }
        
        public ProjectReportData GenerateReport( bool applyDeviceFilter = true, bool applyReportGroupByFilter = true, List<DomainObjects.AreaGroup> areaGroups = null )
        {
            lock( lockObject )
            {
                // The fourth argument is always true here. Only the two filter flags and the area
                // groups come from the caller, and a null areaGroups is passed on unchanged.
                return ReportTemplate.GenerateReport( applyDeviceFilter, applyReportGroupByFilter, areaGroups, true );
            }
        }

        public ProjectReportData ApplyFilters( ProjectReportData projectReportData )
        {
            lock( lockObject )
            {
                return ReportTemplate.ApplyFilters( projectReportData );
            }
        }		

		#endregion
    }
}
