/*
 * Builds one floor-plan view record for each graphical sheet of the current project. Each
 * graphical area drawn on a sheet is attached to that sheet's view as a drawn area carrying
 * GeoJSON geometry. Every view also carries an MD5 hash of the sheet's image file, which is read
 * from disk for each sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.PCDesigner.OnPremSupport.OnPremExports;

public class OnPremPlanViewExportService
{
    public List<PlanViewAreaOnPremDto> GetExportData()
    {
        Project project = Project.Fetch();
        List<PlanViewAreaOnPremDto> planViews = [];
        foreach (GraphicalSheet sheet in project.GetFloorPlanGraphicalItems())
        {
            // The sheet's Xid serves as both the view's XID and its ImageArtifactXID, so the image
            // is referenced by the same identifier as the plan view.
            PlanViewAreaOnPremDto planView = new()
            {
                XID = sheet.Xid,
                Type = PlanType.FloorPlan,
                ImageHash = UtilityFuntions.GetMD5HashFromFile(ProjectUtility.GetImagePathForSheet(sheet)),
                ImageArtifactXID = sheet.Xid
            };
            // Only items of type GraphicalArea are exported. Any other graphical object on the
            // sheet is skipped.
            sheet.GetGraphicalDomainObjects().OfType<GraphicalArea>().ForEach(gArea =>
                              {
                                  // The cast expects every area's drawing data to be ShapeData.
                                  // The one object supplies both the geometry type and the
                                  // coordinates, so the two always describe the same shape.
                                  // AreaXID links the drawn shape to the domain area it
                                  // represents.
                                  ShapeData drawingData = (ShapeData)gArea.GetDrawingData();
                                  PlanViewDrawnAreaOnPremDto drawnArea = new()
                                  {
                                      XID = gArea.Xid,
                                      PlanViewXID = sheet.Xid,
                                      AreaXID = gArea.AssociatedDomainObject.Xid,
                                      GeoJsonGeometryType = OnPremExportHelper.GetGeoJsonGeometryType(drawingData),
                                      Coordinates = drawingData.GetJeoJsonCoordinates()
                                  };
                                  planView.DrawnAreas.Add(drawnArea);
                              });
            planViews.Add(planView);
        }

        return planViews;
    }
}
