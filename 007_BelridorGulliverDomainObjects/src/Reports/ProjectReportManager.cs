/*
 * Validates a report template and produces bill-of-materials report data from it. Every parameter
 * value of the template must have been set, otherwise a BelridorException naming the parameter type
 * is thrown. The template's function type then picks the report class, and only the BOM type is
 * handled, so any other type yields null. The chosen BillOfMaterialReport gets the pricing flag
 * when it is built and the filter flags and area groups when it generates.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.myBelridorService;


namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// This is a front facing class to retrive report related data.
    /// This class interacts with Class files in Reports folder.
    /// </summary>
    public class ProjectReportManager
    {
        
        #region Generate BOM Report 

        /// <summary>
        /// This method generates the project report for given functionType and given report options.
        /// </summary>
        internal static ProjectReportData GenerateBOMReport(ReportTemplate reportTemplate, bool applyDeviceFilter, bool applyReportGroupByFilter, List<AreaGroup> areaGroups, bool includePricing)
        {
            // The check runs before any report object is built, so a template with an unset
            // parameter never reaches generation; the loop stops at the first unset value it
            // meets.
            foreach (ReportTemplateParameterValue reportTemplateParameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                if (!reportTemplateParameterValue.HasValueBeenSet())
                {
                    throw new BelridorException(I18NStringKey.PLEASE_SET_VALUE_FOR, reportTemplateParameterValue.ReportFunctionParameterInfo.ParameterType.ToString());
                }
            }

            BillOfMaterialReport domainObjectReport = null;
            switch (reportTemplate.ReportFunction.FunctionType)
            {
                case ReportFunctionType.BillOfMaterial:
                    domainObjectReport = new BillOfMaterialReport(includePricing);
                    break;
            }

            // Null here means the function type is not BOM, and callers receive null instead of an
            // exception.
            if (domainObjectReport == null)
                return null;

            return domainObjectReport.GenerateReport(reportTemplate, applyDeviceFilter, applyReportGroupByFilter, areaGroups);
        }
        #endregion
    }
}
