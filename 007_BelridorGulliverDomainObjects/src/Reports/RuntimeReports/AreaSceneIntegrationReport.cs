  /*
   * Lists the area scenes in every instance or non-templated area as rows that pair the scene
   * path, shown with display names and without the root area, with the scene's integration text. A
   * scene is included when it is an area scene and either has an integration ID or the configured
   * product type passes IsQuantumResiOrRadioRa3. For those product types, every area scene is
   * listed whether or not it has an ID. The table has no numeric ID column, unlike the area
   * integration report.
   */
  using System.Collections.Generic;
  using System.Data;
  using System.Linq;
  using Belridor.Gulliver.Infrastructure.ReportingFramework;
  using Belridor.Gulliver.Infrastructure.Configuration;

  namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
  {
      internal class AreaSceneIntegrationReport : DomainObjectReportBase
      {
          #region Internal Methods

          internal override DataTable Execute(ReportTemplate reportTemplate)
          {
              ParseParameters(reportTemplate);
              // Template parameters do not narrow the output; every area reachable from the root
              // is scanned.
              return GetAreaSceneIntegrationReport(reportTemplate);
          }

          #endregion



          #region Private Methods

          private DataTable GetAreaSceneIntegrationReport(ReportTemplate reportTemplate)
          {
              DataTable returnDataTable = InitializeReturnDataTable(reportTemplate);
              Project loadedProject = Project.Fetch();
              IEnumerable<Area> areas = RootArea.GetAllInstanceAndNonTemplatedAreas();
              foreach (Area area in areas)
              {
                  // The filtered scenes are copied into a read-only list before the loop, so rows
                  // are built from a fixed snapshot of the area's child scenes.
                  IEnumerable<Scene> scenes = area.SceneController.GetChildScenes().Where(scene => scene.IsAreaScene && (scene.HasIntegrationId || GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())).ToList().AsReadOnly();
                  foreach (Scene scene in scenes)
                  {
                      DataRow row = returnDataTable.NewRow();
                      row[areaSceneNameColumnName] = scene.Path.FullPathWithoutRootAreaWithDisplayName;
                      // Scenes without an integration ID, which are included only for the
                      // qualifying product types, still get a row using whatever IntegrationText
                      // returns for them.
                      row[integrationIdColumnName] = scene.IntegrationText;

                      returnDataTable.Rows.Add(row);
                  }
              }

              return returnDataTable;
          }

          private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
          {
              return new DataTable()
              {
                  Columns =
                  {
                      {areaSceneNameColumnName, typeof(string)},
                      {integrationIdColumnName, typeof(string)}
                  }
              };
          }

          #endregion



          #region Fields

          private const string areaSceneNameColumnName = "AreaSceneName";
          private const string integrationIdColumnName = "ID";
          #endregion
      }
  }
