/*
 * Records how a floor-plan sheet is displayed: its two WPF transform matrices, the chosen
 * background, placement and column settings for three legends, the floor's visibility and height,
 * and its floor-plan image when available. GraphicalEnclosureDTO and GraphicalSensorDTO each build
 * a fresh copy of the sheet they sit on, so a sheet shared by many objects is exported once per
 * object.
 */
using System.IO;
using Belridor.Gulliver.DomainObjects;
using System.Windows.Media;

namespace AsBuilt.DTO
{
    [Serializable]
    public class GraphicalSheetDTO : AsBuiltDomainObjectsBaseDTO
    {
        public GraphicalSheetDTO() { }
        public GraphicalSheetDTO(GraphicalSheet graphicalSheet) : base(graphicalSheet.ObjectType, graphicalSheet.Id, graphicalSheet.Name)
        {
            // System.Windows.Media.Matrix is a struct, so these assignments copy the matrix values
            // rather than sharing them with the sheet.
            TransformMatrix = graphicalSheet.TransformMatrix;
            CanvasTransformMatrix = graphicalSheet.CanvasTransformMatrix;
            SelectedBackground = graphicalSheet.SelectedBackground;
            SystemLayoutLegendLeft = graphicalSheet.SystemLayoutLegendLeft;
            SystemLayoutLegendTop = graphicalSheet.SystemLayoutLegendTop;
            SystemLayoutLegendHeight = graphicalSheet.SystemLayoutLegendHeight;
            SystemLayoutLegendColumnWidth = graphicalSheet.SystemLayoutLegendColumnWidth;
            ShadeDriveLayoutLegendColumnCount = graphicalSheet.ShadeDriveLayoutLegendColumnCount;
            AreaTemplatesLegendLeft = graphicalSheet.AreaTemplatesLegendLeft;
            AreaTemplatesLegendTop = graphicalSheet.AreaTemplatesLegendTop;
            AreaTemplatesLegendHeight = graphicalSheet.AreaTemplatesLegendHeight;
            AreaTemplatesLegendColumnWidth = graphicalSheet.AreaTemplatesLegendColumnWidth;
            AreaTemplatesLegendColumnCount = graphicalSheet.AreaTemplatesLegendColumnCount;
            ShadeDriveLayoutLegendLeft = graphicalSheet.ShadeDriveLayoutLegendLeft;
            ShadeDriveLayoutLegendTop = graphicalSheet.ShadeDriveLayoutLegendTop;
            ShadeDriveLayoutLegendHeight = graphicalSheet.ShadeDriveLayoutLegendHeight;
            ShadeDriveLayoutLegendColumnWidth = graphicalSheet.ShadeDriveLayoutLegendColumnWidth;
            SystemLayoutLegendColumnCount = graphicalSheet.SystemLayoutLegendColumnCount;
            IsFloorHidden = graphicalSheet.IsFloorHidden;
            FloorHeight = graphicalSheet.FloorHeight;
            // Drawing data that is not a FloorPlanImage leaves FloorPlanImage null.
            var floorplanImage = graphicalSheet.DrawingData as FloorPlanImage;
            if (floorplanImage != null)
            {
                // The image is exported only if its file exists on the exporting machine at that
                // moment. File.Exists returns false rather than throwing for a null, empty or
                // malformed path, so a missing image leaves FloorPlanImage null.
                if (File.Exists(floorplanImage.AbsoluteImagePath))
                {
                    FloorPlanImage = new FloorPlanImageDTO(floorplanImage);
                }
            }
        }
        public Matrix TransformMatrix { get; set; }
        public Matrix CanvasTransformMatrix { get; set; }
        public BackgroundType SelectedBackground { get; set; }
        public double SystemLayoutLegendLeft { get; set; }
        public double SystemLayoutLegendTop { get; set; }
        public double SystemLayoutLegendHeight { get; set; }
        public double SystemLayoutLegendColumnWidth { get; set; }
        /// <summary>
        /// Legend settings form three groups: system layout, area templates and shade drive layout.
        /// Each group has left, top, height, column width and column count, but the declarations
        /// interleave the groups, so match them by name.
        /// </summary>
        public int ShadeDriveLayoutLegendColumnCount { get; set; }
        public double AreaTemplatesLegendLeft { get; set; }
        public double AreaTemplatesLegendTop { get; set; }
        public double AreaTemplatesLegendHeight { get; set; }
        public double AreaTemplatesLegendColumnWidth { get; set; }
        public int AreaTemplatesLegendColumnCount { get; set; }
        public double ShadeDriveLayoutLegendLeft { get; set; }
        public double ShadeDriveLayoutLegendTop { get; set; }
        public double ShadeDriveLayoutLegendHeight { get; set; }
        public double ShadeDriveLayoutLegendColumnWidth { get; set; }
        public int SystemLayoutLegendColumnCount { get; set; }
        public bool IsFloorHidden { get; set; }
        public double FloorHeight { get; set; }
        public FloorPlanImageDTO FloorPlanImage { get; set; }
    }
}
