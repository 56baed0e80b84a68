/*
 * Turns a list of points into a WPF stream geometry and strokes it: two points become one straight
 * segment drawn dotted, and three or more become a closed outline made of small arcs along every
 * edge. Decorate builds the geometry, stores it in lastDrawnGeometry and draws it.
 * IsPointInHitTestCore tests clicks against that stored geometry, so it can only return true after
 * Decorate has run. The arc direction comes from the signed area of the points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class PolygonDecorator : IDecorator
    {
        Color BorderColor;
        double BorderWidth;
        private int cloudDensity;
        /// <summary>
        /// Together with cloudDensity this sets how many arcs an edge gets: length × 0.05 ×
        /// cloudDensity, truncated.
        /// </summary>
        private const double ArcPerUnitLength = 0.05;
        /// <summary>
        /// Holds the geometry from the most recent Decorate call. It stays null until then, and the
        /// hit test reads it.
        /// </summary>
        private Geometry lastDrawnGeometry;

        public PolygonDecorator(Color color,double width,int cloudDensity)
        {
            BorderColor = color;
            BorderWidth = width;
            this.cloudDensity = cloudDensity;
        }

        /// <summary>
        /// Decorates an object of class type IShapeData using the drawing features.
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="drawingData"></param>
        /// <param name="boundingFrame"></param>
        public void Decorate(DrawingContext drawingContext, IShapeData drawingData, Rect boundingFrame)
        {
            var pointData = drawingData as PointData;
            lastDrawnGeometry = GetDecorateGeometry(pointData);
            Pen pen = new Pen(new SolidColorBrush(BorderColor), BorderWidth);

            // Only the two-point case is dotted. Every other case is drawn with the solid pen.
            if (pointData.Points.Count == 2)
            {
                pen.DashStyle = DashStyles.Dot;
            }
            drawingContext.DrawGeometry(null, pen, lastDrawnGeometry);
        }

        /// <summary>
        /// Determines whether or not the point resulting from the <paramref name="hitTestParameters"/> 
        /// is contained within any portion of the Geometry
        /// </summary>
        /// <param name="hitTestParameters"></param>
        /// <returns></returns>
        public bool IsPointInHitTestCore(PointHitTestParameters hitTestParameters)
        {
            var isInHouse = false;           
            if (lastDrawnGeometry != null)
            {
                // The test uses the stroke with the drawing width plus a tolerance of 4, so a
                // click inside the outline but away from the line does not count.
                if (lastDrawnGeometry.StrokeContains(new Pen(new SolidColorBrush(BorderColor), BorderWidth), hitTestParameters.HitPoint, 4, ToleranceType.Absolute))
                {
                    isInHouse = true;            
                }
            }
            return (isInHouse);
        }

        /// <summary>
        /// The geometry to be rendered using the drawingContext.
        /// </summary>
        /// <param name="pointData"></param>
        /// <returns></returns>
        private Geometry GetDecorateGeometry(PointData pointData)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            // A null or empty point list returns an empty StreamGeometry with no figure.
            if (pointData != null && pointData.Points.Any())
            {
                using (var geometryContext = streamGeometry.Open())
                {
                    List<Point> listOfPoints = new List<Point>(pointData.Points);

                    if (pointData.Points.Count == 2)
                    {
                        geometryContext.BeginFigure(listOfPoints.First(), true, true);
                        geometryContext.LineTo(pointData.Points.Last(), true, true);                        
                    }
                    else
                    {
                        // Repeating the first point at the end lets the loop also draw the closing
                        // edge back to the start.
                        listOfPoints.Add(pointData.Points.First());                   

                        geometryContext.BeginFigure(listOfPoints.First(), true, true);

                        for (int i = 1; i < listOfPoints.Count; i++)
                        {
                            var differenceX = listOfPoints[i].X - listOfPoints[i - 1].X;
                            var differenceY = listOfPoints[i].Y - listOfPoints[i - 1].Y;

                            // For example, an edge from (0,0) to (30,40) has length 50. With
                            // cloudDensity 2 that gives 50 × 0.05 × 2 = 5 arcs. Short edges
                            // truncate to 0 and are raised to 1 below.
                            var arcNumber = (int)(Math.Sqrt(Math.Pow(differenceX, 2) + Math.Pow(differenceY, 2)) * ArcPerUnitLength * cloudDensity);

                            if (arcNumber == 0)
                            {
                                arcNumber = 1;
                            }
                            for (int j = 0; j < arcNumber; j++)
                            {
                                // Arc j ends (j+1)/arcNumber of the way along the edge, so the
                                // last arc lands exactly on listOfPoints[i].
                                var p1X = listOfPoints[i - 1].X + (differenceX / arcNumber) * (j + 1);
                                var p1Y = listOfPoints[i - 1].Y + (differenceY / arcNumber) * (j + 1);

                                geometryContext.ArcTo(new Point(p1X, p1Y), new Size(3, 3), 0, false, GetSweepDirection(pointData), true, true);
                            }
                        }
                    }
                }
            }
            return (streamGeometry);
        }

        /// <summary>
        /// Find sweep direction for ArcTo method using shoelace formula
        /// </summary>
        /// <returns></returns>
        private SweepDirection GetSweepDirection(PointData pointData)
        {
            SweepDirection SweepDirection = SweepDirection.Clockwise;

            if (pointData.Points.Count > 2)
            {
                List<Point> listOfPoints = new List<Point>(pointData.Points);
                listOfPoints.Add(pointData.Points.First());

                double sum = 0;

                // The loop runs over the original count, and the appended first point keeps i+1 in
                // range and covers the closing edge. For the square (0,0),(10,0),(10,10),(0,10),
                // only the edge from (10,10) to (0,10) adds anything: -10 × 20 = -200. The
                // negative sum gives Clockwise, which matches that point order on WPF's y-down
                // screen.
                for (int i = 0; i < pointData.Points.Count; i++)
                {
                    sum += (listOfPoints[i + 1].X - listOfPoints[i].X) * (listOfPoints[i + 1].Y + listOfPoints[i].Y);
                }

                SweepDirection = sum < 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
            }

            return (SweepDirection);
        }
    }
}
