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
        // members named by 047, written here; numbers not in the first commit
        AreaTemplates = 13,
        CADLayer = 14,
        CCA = 15,
        Canvas = 16,
        ContractOnlyShadeReportController = 17,
        DisplayOptions = 18,
        Document = 19,
        ExportedLayout = 20,
        FloorPlanLayerController = 21,
        FloorPlayLayer = 22,
        GeneralContractorOnlyShadeReportController = 23,
        Normal = 24,
        QuantumResi = 25,
        Vector = 26,
        // named by 047's shade drive layout report, written here; numbers not in the first commit
        ShadeDriveLayoutLayer = 27,
        ShadeDriveLayoutReportDocument = 28,
        ShadeDriveView = 29,
        VideoDriveView = 30
    }
}
