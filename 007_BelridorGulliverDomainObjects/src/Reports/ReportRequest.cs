/*
 * Serializable description of one report run: the report function type, parameter values copied
 * from a template, a locale id and a reporting mode. Every constructor chains to the parameterless
 * one, which creates the empty parameter list and takes the current UI culture's LCID. The other
 * constructors then overwrite only what they receive.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// ReportRequest is a serializable class.
    /// The report package creates a report request then passes it to the core infrastructure
    ///  through the GenerateReport method in IReportingService interface. 
    /// The core infrastructure layer is process that creates a new app domain that 
    /// retrives data from persistence layer.
    /// 
    /// </summary>
    [Serializable]
    public class ReportRequest : IReportRequest
    {
        #region Constructors
        public ReportRequest()
        {
            reportRequestParameterValueList = new List<IReportRequestParameterValue>();
            // The UI culture is the default; only the locale-id constructor replaces it.
            localeID = I18NManager.CurrentUICulture.LCID;
        }

        public ReportRequest(ReportFunctionType functionType)
            : this()
        {
            this.functionType = functionType;
        }

        /// <summary>
        /// The explicit locale id overwrites the UI-culture default set by the chained constructor.
        /// </summary>
        public ReportRequest(ReportFunctionType functionType, int localeID)
            : this()
        {
            this.functionType = functionType;
            this.localeID = localeID;
        }

        public ReportRequest(ReportFunctionType functionType, ReportingMode reportingMode)
            : this()
        {
            this.functionType = functionType;
            this.reportingMode = reportingMode;
        }

        /// <summary>
        /// Each template parameter value is wrapped in a new ReportRequestParameterValue in
        /// template order; the reporting mode keeps its default here.
        /// </summary>
        public ReportRequest(ReportTemplate reportTemplate)
            : this(reportTemplate.ReportFunction.FunctionType)
        {
            foreach (ReportTemplateParameterValue parameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                reportRequestParameterValueList.Add(new ReportRequestParameterValue(parameterValue));
            }
        }

        public ReportRequest(ReportTemplate reportTemplate, ReportingMode reportingMode)
            : this(reportTemplate.ReportFunction.FunctionType, reportingMode)
        {
            foreach (ReportTemplateParameterValue parameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                reportRequestParameterValueList.Add(new ReportRequestParameterValue(parameterValue));
            }
        }

        #endregion


        #region Properties

        public ReportFunctionType FunctionType
        {
            get { return functionType; }
        }

        /// <summary>
        /// The getter returns the internal list itself, so callers can add or remove parameter
        /// values after construction.
        /// </summary>
        public List<IReportRequestParameterValue> ReportRequestParameterValueList
        {
            get { return reportRequestParameterValueList; }
        }

        public int LocaleID
        {
            get { return localeID; }
        }

        public ReportingMode ReportingMode
        {
            get { return reportingMode; }
        }

        #endregion

        #region Variables

        /// <summary>
        /// These fields are assigned only in constructors; the properties have no setters.
        /// </summary>
        ReportFunctionType functionType;
        List<IReportRequestParameterValue> reportRequestParameterValueList;
        int localeID;
        ReportingMode reportingMode;
        #endregion
    }
}
