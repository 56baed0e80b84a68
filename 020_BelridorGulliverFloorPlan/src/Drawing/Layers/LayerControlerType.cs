/*
 * Context a layer controller serves: the floor plan or one of the report and report-package kinds.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Layers
{
    public enum LayerControlerType
    {
        FloorPlan = 0,
        Report = 1,
        ReportPackage = 2,
        AreaTemplateReport = 3,
        AreaTemplateReportPackage = 4,
        ShadeDriveLayoutReport = 5,
        ShadeDriveLayoutReportPackage = 6,
    }
}
