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
        // named by the floor plan's own files; numbers not in the first commit
        BaseSetupLayer = 7,
        MainShadeDriveLayoutReport = 8,
        OutputLayoutReport = 9,
        Plan = 10,
        ZoneLayoutReport = 11,
        SingleLayerController = 12,
    }
}
