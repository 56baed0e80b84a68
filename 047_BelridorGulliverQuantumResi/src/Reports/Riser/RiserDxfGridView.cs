/*
 * Draws the riser grid into the DXF page. Continuous horizontal lines go at each row point after
 * the first, and dashed vertical lines at each column point except the last. Floor names go at the
 * left of the rows, and riser names are centred between column points. All positions come from
 * RiserGridDrawingData through RiserTransformationGroup, and label heights are fractions of the
 * renderer's vertical grid scale. Nothing is drawn for a grid without children. The header methods
 * run after CreateGrid and index the same point lists.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.OneLineDrawLibrary;
using Report = Belridor.Gulliver.OneLineDrawLibrary.Report;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserDxfGridView : RiserDxfViewBase
    {
        RiserGridViewConfiguration configuration;
        public RiserDxfGridView(IRiserViewData riserViewData) : base(riserViewData)
        {
            this.configuration = riserViewData.DrawingConfiguration as RiserGridViewConfiguration;
            // This is null when the view data is not a RiserGridViewData.
            var gridviewData = riserViewData as RiserGridViewData;

            if (riserViewData.ChildViewData.Any())
            {
                CreateGrid(gridviewData);

                AddFloorNames(gridviewData);
                AddRiserNames(gridviewData);
            }
        }
        
        #region  RiserView DxfDrawing

        private void CreateGrid(RiserGridViewData gridViewData)
        {
            var drawingData = gridViewData.GetDrawingData() as RiserGridDrawingData;
            
            // Grid Creation
            if (drawingData != null)
            {
                var gridBounds = RiserTransformationGroup.TransformBounds(drawingData.Bounds);

                // Row point 0 draws no line. With 4 row points, 3 lines are drawn, each as wide as
                // the transformed grid.
                for (int i = 1; i < drawingData.RowPoints.Count; i++)
                {
                    var startPoint = RiserTransformationGroup.Transform(drawingData.RowPoints[i]);
                    var lineStartPoints = new List<System.Windows.Point> { startPoint, new System.Windows.Point(startPoint.X + gridBounds.Width, startPoint.Y) };
                    dxfDrawUtility.DrawLines(lineStartPoints.AsReadOnly(), dxfPageModel, Report.LineType.Solid);
                }

                // The last column point draws no line. With 5 column points, 4 dashed lines run
                // from points 0 to 3, each a full grid height toward lower Y.
                for (int i = 0; i < drawingData.ColumnPoints.Count - 1; i++)
                {
                    var startPoint = RiserTransformationGroup.Transform(drawingData.ColumnPoints[i]);
                    var lineStartPoints = new List<System.Windows.Point> { startPoint, new System.Windows.Point(startPoint.X, startPoint.Y - gridBounds.Height) };
    
                    dxfDrawUtility.DrawLines(lineStartPoints.AsReadOnly(), dxfPageModel, Report.LineType.Dashed);
                }
            }
        }
        // Text need to be placed after the grid drawing as we need the points from grid drawing 
        private void AddFloorNames(RiserGridViewData gridViewData)
        {
            var drawingData = gridViewData.GetDrawingData() as RiserGridDrawingData;

            if (drawingData != null && gridViewData.RowHeaders.Any())
            {
                var gridBounds = RiserTransformationGroup.TransformBounds(drawingData.Bounds);
                
                // Only X is used: every floor name is right-aligned at 5 units, before
                // transformation, inside the grid's left edge.
                var startX = RiserTransformationGroup.Transform(new Point(drawingData.Bounds.Left + 5, 0)).X;
                
                using var floorsFont = new Font(configuration.RowFont.FontFamily.Source, (float)configuration.RowFont.FontSize);
                var timesPoints = drawingData.RowPoints;
                var floorCount = 1; //first point is to simply build the grid so skip. 
                // Headers pair with row points from index 1, so there must be at least one more
                // row point than there are headers; header 0 sits at row point 1.
                foreach (var floor in gridViewData.RowHeaders)
                {
                    var h = RiserTransformationGroup.Transform(timesPoints[floorCount]);
                    // The text is shifted by 0.05 of the vertical scale from the row line, with a
                    // height of 0.12 of it; for example, scale Y 10 gives a shift of 0.5 and a
                    // height of 1.2.
                    var insertPoint = new System.Windows.Point(startX, h.Y + 0.05 * Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y);
                    
                    dxfDrawUtility.DrawText(floor.Header, DxfPageModel, insertPoint, floorsFont,
                        0.12 * Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y,
                        double.NaN, DxfAttachmentPoint.MiddleRight);
                    floorCount++;
                }
            }
        }

        private void AddRiserNames(RiserGridViewData gridViewData)
        {
            var drawingData = gridViewData.GetDrawingData() as RiserGridDrawingData;

            if (drawingData != null && drawingData.RowPoints.Any())
            {
                var gridBounds = RiserTransformationGroup.TransformBounds(drawingData.Bounds);
                var firstRowPoint = RiserTransformationGroup.Transform(drawingData.RowPoints[0]);

                // Riser names sit halfway in Y between the grid bottom and the first row point.
                var startY = (gridBounds.Bottom + firstRowPoint.Y) / 2;

                // Select is lazy, so each ElementAt call below transforms the points again;
                // nothing is cached.
                var timesPoints = drawingData.ColumnPoints.Select(p=> 
                    RiserTransformationGroup.Transform(p));

                var riserIndex = 0;
                using var risersFont = new Font(configuration.ColumnFont.FontFamily.Source, (float)configuration.ColumnFont.FontSize);
                
                var startX = gridBounds.Left;

                foreach (var riser in gridViewData.ColumnHeaders)
                {
                    // Each name is centred between the previous column point (the grid's left edge
                    // for the first riser) and the current one. For example, left edge 0 and
                    // column points at X 10 and 30 put riser 0 at X 5 and riser 1 at X 20.
                    var startPoint = new Point((startX + timesPoints.ElementAt(riserIndex).X) / 2, startY);
                    startX = timesPoints.ElementAt(riserIndex).X;
                    // The riser name's height is 0.2 of the vertical scale, and it is attached
                    // bottom-centre.
                    dxfDrawUtility.DrawText(riser.Header, DxfPageModel, startPoint, risersFont,
                        0.2 * Singleton<RiserRenderer>.Instance.RiserGridScaleFactor.Y,
                        double.NaN, DxfAttachmentPoint.BottomCenter);
                    riserIndex++;
                }
            }
        }

        #endregion
    }
}
