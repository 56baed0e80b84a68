  /*
   * Reports how much power each requested area is currently saving, as the gap between its maximum
   * power and its present power. ParseParameters fills areaList from the template's Area
   * parameters, then Execute writes one row per area that has a runtime object. Each row holds the
   * area Id, the saving in Value and the maximum in MaxPower.
   */
  using System.Collections.Generic;
  using System.Data;
  using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
  using Belridor.Gulliver.Infrastructure.ReportingFramework;

  namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
  {
      internal class AreaInstantaneousPowerSavingReport : DomainObjectReportBase
      {
          #region Public Methods
  
          /// <summary>
          /// ParseParameters must run first, because the loop reads the areaList that it fills.
          /// </summary>
          internal override DataTable Execute(ReportTemplate reportTemplate)
          {
              ParseParameters(reportTemplate);
              returnDataTable = InitializeReturnDataTable();
  
              DataRow row = null;
              AreaRuntimeDomainObject areaRuntimeDomainObject = null;
              foreach (Area area in areaList)
              {
                  row = returnDataTable.NewRow();
                  row[objectIdColumnName] = area.Id;
                  // The cast assumes any runtime object attached to an area is an
                  // AreaRuntimeDomainObject.
                  areaRuntimeDomainObject = (AreaRuntimeDomainObject)area.RuntimeDomainObject;
                  // An area with no runtime object gets no row, because the row is only added
                  // inside this check.
                  if (null != areaRuntimeDomainObject)
                  {
                      // Both readings are needed to compute a saving; if either one is missing,
                      // the row shows zero for both columns.
                      if (areaRuntimeDomainObject.MaxPower.HasValue && areaRuntimeDomainObject.Power.HasValue)
                      {
                          row[maxPowerColumnName] = areaRuntimeDomainObject.MaxPower.Value;
                          // The saving is the maximum minus the current power, so MaxPower 1000
                          // and Power 400 give Value 600.
                          row[valueColumnName] = areaRuntimeDomainObject.MaxPower.Value - areaRuntimeDomainObject.Power.Value;
                      }
                      else
                      {
                          row[maxPowerColumnName] = 0;
                          row[valueColumnName] = 0;
                      }
  
                      returnDataTable.Rows.Add(row);
                  }
              }
  
              return returnDataTable;
          } 
          #endregion
  
          #region Private Methods
  
          protected override void ParseParameters(ReportTemplate reportTemplate)
          {
              // Only parameters of type Area that have a value set contribute to areaList; all
              // other parameters are ignored.
              IEnumerable<ReportTemplateParameterValue> reportTemplateParameterValues = reportTemplate.GetReportTemplateParameterValues();
              foreach (ReportTemplateParameterValue reportTemplateParameterValue in reportTemplateParameterValues)
              {
                  if ((ReportFunctionParameterType.ListOfDomainObjects == reportTemplateParameterValue.ReportFunctionParameterInfo.ParameterType) && reportTemplateParameterValue.HasValueBeenSet())
                  {
                      // A single parameter can carry several area ids, and each id is fetched and
                      // appended in the order given.
                      foreach (uint areaId in reportTemplateParameterValue.GetValuesAsIds())
                      {
                          areaList.Add(Area.Fetch(areaId));
                      }
                  }
              }
          }
  
          /// <summary>
          /// Both power columns are long, so the int zeros assigned in Execute are converted to
          /// long when they are stored.
          /// </summary>
          private DataTable InitializeReturnDataTable()
          {
              return new DataTable()
              {
                  Columns ={
                      {objectIdColumnName, typeof(uint)},
                      {valueColumnName, typeof(long)},
                      {maxPowerColumnName, typeof(long)},
                  }
              };
          }
  
          #endregion
  
          #region Fields
  
          private const string objectIdColumnName = "ObjectId";
          private const string valueColumnName = "Value";
          private const string maxPowerColumnName = "MaxPower";
          DataTable returnDataTable;
          List<Area> areaList = new List<Area>();
          #endregion
      }
  }
