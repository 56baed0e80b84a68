/*
 * Exports a graphical floor plan sheet to DXF. A DxfCanvas is created in the administrator's
 * preferred drawing unit. The floor plan and all its graphical objects are drawn on it, then a
 * legend is added. The overall size is the canvas width plus the legend width, with the taller of
 * the two heights. The file is named from the parent floor and sheet names.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using LD = Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.IO;
using System.Windows;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using TempFile = Belridor.Gulliver.Infrastructure.Utilities.TempFile;

namespace Belridor.Gulliver.FloorPlan.Export
{
    public class FloorPlanDXFExportProvider : LD.FloorPlanExportProviderBase
    {
        /// <summary>
        /// The temporary path is made a folder and passed to SaveDXFFile as the output location, and
        /// the path of the file written there is returned to the caller.
        /// </summary>
        public override string Export()
        {
            // create temp file name       
            string tempFilePath = TempFile.GetTempFileName(LD.FloorPlanExportType.DXF.GetFileExtension());
            Directory.CreateDirectory(tempFilePath);
            return SaveDXFFile(tempFilePath);
        }

        private string SaveDXFFile(string outputPath)
        {
            // set canvas to be used for drawing
            DxfCanvas canvas = new DxfCanvas((MeasurementUnit)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.PRFT_DXF_DRAW_UNIT, PreferenceTypes.Administrator));

            // Export Floorplan to dxf
            canvas.ImportFloorPlan(this.graphicalSheet, outputPath);
            // Objects are added only after ImportFloorPlan has set up the canvas for this sheet
            // and path.
            FloorPlanRenderer.Instance.AddAllGraphicalObjectsOnCanvas(canvas, graphicalSheet);
            // The legend must be inserted after the objects. Its returned size is needed to
            // enlarge the exported extent.
            var legendCanvasSize = canvas.InsertLegendData(graphicalSheet);
            var canvasSize = GetCanvasSize(canvas.GetCanvasSize(), legendCanvasSize);
            // Layer states are set after all drawing is done and before the export.
            canvas.SetLayerState();            
            // The floor and sheet names are joined with a hyphen, and the result goes through
            // GetValidDxfFileName.
            string dxfFileName = FloorPlanUtilities.GetValidDxfFileName($"{this.graphicalSheet.AssociatedDomainObject.GetParentFloor().Name}-{this.graphicalSheet.Name}");
            // The file is placed under outputPath with the DXF extension. The combined size is
            // passed to the export.
            string dxfFilePath = Path.ChangeExtension(Path.Combine(outputPath, dxfFileName), LD.FloorPlanExportType.DXF.GetFileExtension());
            DxfDrawFactory.GetInstance().ExportDxf(canvas.DxfPageModel, dxfFilePath,canvasSize);
            return dxfFilePath;
        }

        private Size GetCanvasSize(Size sizeOfCanvas, Size sizeOfLegend)
        {
            // The legend sits beside the plan, so widths add and the height is the larger of the
            // two. For example, 800x600 with 200x900 gives 1000x900.
            sizeOfCanvas.Width += sizeOfLegend.Width;
            if (sizeOfLegend.Height > sizeOfCanvas.Height)
                sizeOfCanvas.Height = sizeOfLegend.Height;
            return sizeOfCanvas;
        }
        /// <summary>
        /// Writes straight to the caller's path, with no temporary file.
        /// </summary>
        public override void Export(string outputPath)
        {
            SaveDXFFile(outputPath);
        }

        public FloorPlanDXFExportProvider(GraphicalSheet graphicalFloorPlan, LD.FloorPlanExportPrintParameters parameters)
            : base(graphicalFloorPlan, parameters)
        {
        }
    }
}
