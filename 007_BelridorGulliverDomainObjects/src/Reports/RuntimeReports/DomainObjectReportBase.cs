  /*
   * Defines the shared base for report builders that turn a report template into one or more
   * ADO.NET tables. A subclass implements Execute to build a single DataTable, and ExecuteDataset
   * wraps that table in a dictionary keyed by the template's report function type. Subclasses
   * reach the project's root area through RootArea, and may override the ParseParameters hooks to
   * read template or request parameters before building rows.
   */
  using System.Collections.Generic;
  using System.Data;
  using Belridor.Gulliver.Infrastructure.ReportingFramework;

  namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
  {
      internal abstract class DomainObjectReportBase
      {
          #region Abstract Methods
  
          /// <summary>
          /// Builds the report's single table from the template; ExecuteDataset relies on it.
          /// </summary>
          internal abstract DataTable Execute(ReportTemplate reportTemplate);
  
          #endregion
  
          #region Properties
  
          protected Area RootArea
          {
              get
              {
                  // Fetches the project again on every access rather than caching the root area.
                  return Project.Fetch().GetRootArea();
              }
          }
  
          #endregion
  
          internal virtual Dictionary<string, DataTable> ExecuteDataset(ReportTemplate reportTemplate)
          {
              // The result always holds exactly one entry, keyed by the function type's ToString
              // text.
              return new Dictionary<string, DataTable>() { { reportTemplate.ReportFunction.FunctionType.ToString(), Execute(reportTemplate) } };
          }
  
          /// <summary>
          /// Does nothing by default, so a subclass that reads no parameters can leave it
          /// unchanged.
          /// </summary>
          protected virtual void ParseParameters(ReportTemplate reportTemplate)
          {
          }
  
          protected virtual void ParseParameters(IReportRequest reportRequest)
          {
          }
      }
  }
