/*
 * Builds filled shapes inside CadLib page blocks. Each shape is a DxfHatch whose boundary path
 * traces the outline, usually paired with a visible outline entity such as a polyline or circle.
 * The Add…ToBlock methods insert the pair at the front of the page component's DxfBlock.
 * CreatePolygonHatchEntity instead returns the pair in a collection for the caller to place. Every
 * entity passes through SetEntityProperties, which asks the shared DxfDrawFactory instance for a
 * layer in the given model and falls back to a direct entity colour when no layer comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Belridor.Gulliver.OneLineDrawLibrary.Cadlib
{
    using System.Windows;
    using WW.Cad.Drawing;
    using WW.Cad.Model;
    using WW.Cad.Model.Entities;
    using WW.Cad.Model.Tables;
    using WW.Math;
    using Color = System.Windows.Media.Color;

    internal class CadlibEntityDrawHandler
    {
        /// <summary>
        /// Fills a rectangle of `length` along X and `width` along Y, placed relative to
        /// `startingPosition` according to `originPosition`. `clippingAngle` only matters for
        /// LeftCenter. For any other `originPosition` value no branch runs, so an empty hatch and
        /// an empty polyline are still inserted.
        /// </summary>
        internal static void AddRectangleHatchToBlock(Interfaces.IDxfPageModel model, Interfaces.IDxfPageComponent pageComponent, double length, double width, double clippingAngle, DxfBlockBasepointPositon originPosition, Point startingPosition, System.Drawing.Color color, string layerName = null)
        {
            // If the component is not a DxfBlock, `block` is null and the Insert calls at the end
            // throw a NullReferenceException.
            var block = pageComponent.Component as DxfBlock;
            var hatchEntity = new DxfHatch();
            var boundaryPath = new DxfHatch.BoundaryPath();
            hatchEntity.BoundaryPaths.Add(boundaryPath);

            // `clippingAngle` is in degrees and is converted to radians here. Example: 45° with
            // width 2 gives tan(45°)·1 = 1, so the slanted left edges reach 1 unit in from the
            // tip. At 0° the value is 0 and the left end is a straight edge with an extra vertex
            // at its midpoint.
            var tangentialLength = Math.Tan(clippingAngle * Math.PI / 180.0) * (width / 2);

            var polyline = new DxfPolyline2D();

            // Here `startingPosition` is the tip at the left centre, and the body runs right to x
            // + length. The result is a pentagon whose left end comes to a point.
            if (originPosition == DxfBlockBasepointPositon.LeftCenter)
            {
                polyline.Vertices.Add(new Point2D(startingPosition.X, startingPosition.Y));
                polyline.Vertices.Add(new Point2D(startingPosition.X + tangentialLength, startingPosition.Y + width/2));
                polyline.Vertices.Add(new Point2D(startingPosition.X + length, startingPosition.Y + width/2));
                polyline.Vertices.Add(new Point2D(startingPosition.X + length, startingPosition.Y - width/2));
                polyline.Vertices.Add(new Point2D(startingPosition.X + tangentialLength, startingPosition.Y - width/2));
                // The polyline repeats the first vertex so it draws closed. The hatch closes
                // itself through its last edge, which returns to the tip.
                polyline.Vertices.Add(new Point2D(startingPosition.X, startingPosition.Y));

                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X, startingPosition.Y),
                                            new Point2D(startingPosition.X + tangentialLength, startingPosition.Y + width / 2)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X + tangentialLength, startingPosition.Y + width / 2),
                                            new Point2D(startingPosition.X + length, startingPosition.Y + width / 2)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X + length, startingPosition.Y + width / 2),
                                            new Point2D(startingPosition.X + length, startingPosition.Y - width / 2)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X + length, startingPosition.Y - width / 2),
                                            new Point2D(startingPosition.X + tangentialLength, startingPosition.Y - width / 2)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X + tangentialLength, startingPosition.Y - width / 2),
                                            new Point2D(startingPosition.X, startingPosition.Y)));
            }
            else if (originPosition == DxfBlockBasepointPositon.BottomLeft)
            {
                // `startingPosition` is the bottom-left corner. The vertices go up, then right,
                // then down, and back to the start.
                polyline.Vertices.Add(new Point2D(startingPosition.X, startingPosition.Y));
                polyline.Vertices.Add(new Point2D(startingPosition.X, startingPosition.Y + width));
                polyline.Vertices.Add(new Point2D(startingPosition.X + length, startingPosition.Y + width));
                polyline.Vertices.Add(new Point2D(startingPosition.X + length, startingPosition.Y));
                polyline.Vertices.Add(new Point2D(startingPosition.X, startingPosition.Y));

                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X, startingPosition.Y),
                                            new Point2D(startingPosition.X, startingPosition.Y + width)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X, startingPosition.Y + width),
                                            new Point2D(startingPosition.X + length, startingPosition.Y + width)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X + length, startingPosition.Y + width),
                                            new Point2D(startingPosition.X + length, startingPosition.Y)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X + length, startingPosition.Y),
                                            new Point2D(startingPosition.X, startingPosition.Y)));

            }
            else if (originPosition == DxfBlockBasepointPositon.Centre)
            {
                // `startingPosition` is the centre. Example: length 4 and width 2 at (0,0) give
                // corners from (-2,-1) to (2,1).
                polyline.Vertices.Add(new Point2D(startingPosition.X - length / 2, startingPosition.Y - width / 2));
                polyline.Vertices.Add(new Point2D(startingPosition.X - length / 2, startingPosition.Y + width / 2));
                polyline.Vertices.Add(new Point2D(startingPosition.X + length / 2, startingPosition.Y + width / 2));
                polyline.Vertices.Add(new Point2D(startingPosition.X + length / 2, startingPosition.Y - width / 2));
                polyline.Vertices.Add(new Point2D(startingPosition.X - length / 2, startingPosition.Y - width / 2));


                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X - length / 2, startingPosition.Y - width / 2),
                    new Point2D(startingPosition.X - length / 2, startingPosition.Y + width / 2)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X - length / 2, startingPosition.Y + width / 2),
                    new Point2D(startingPosition.X + length / 2, startingPosition.Y + width / 2)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X + length / 2, startingPosition.Y + width / 2),
                    new Point2D(startingPosition.X + length / 2, startingPosition.Y - width / 2)));
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X + length / 2, startingPosition.Y - width / 2),
                    new Point2D(startingPosition.X - length / 2, startingPosition.Y - width / 2)));

            }
            // `layerName` may be null. The colour travels inside the layer info, and
            // SetEntityProperties decides whether it lands on a layer or on the entity itself.
            var dxfLayerInfo = new DxfLayerInfo(layerName) { LayerColor = color };
            var dxfModel = model.Model as DxfModel;
            SetEntityProperties(dxfModel, hatchEntity, dxfLayerInfo);
            SetEntityProperties(dxfModel, polyline, dxfLayerInfo);
            // Both entities go to index 0: first the polyline, then the hatch in front of it. The
            // block's list therefore starts hatch, polyline, followed by whatever it held before.
            block.Entities.Insert(0, polyline);
            block.Entities.Insert(0, hatchEntity);
        }

        /// <summary>
        /// Fills a full circle of `radius` around `centre` and adds a DxfCircle outline with the
        /// same radius. Both entities go to the front of the block, as in the rectangle method.
        /// </summary>
        internal static void AddCircleHatchToBlock(Interfaces.IDxfPageModel model, Interfaces.IDxfPageComponent pageComponent, double radius, Point centre, System.Drawing.Color color, string layerName = null)
        {
            var block = pageComponent.Component as DxfBlock;
            var hatchEntity = new DxfHatch();
            var boundaryPath = new DxfHatch.BoundaryPath();
            hatchEntity.BoundaryPaths.Add(boundaryPath);
            // An ellipse edge with major axis (radius, 0) and a minor-to-major ratio of 1 is a
            // circle. Sweeping from 0 to 2π radians counter-clockwise closes it with a single
            // edge.
            var ellipseEdge = new DxfHatch.BoundaryPath.EllipseEdge();
            ellipseEdge.CounterClockWise = true;
            ellipseEdge.MajorAxisEndPoint = new Vector2D(radius, 0);
            ellipseEdge.MinorToMajorRatio = 1;
            ellipseEdge.StartAngle = 0;
            ellipseEdge.EndAngle = 2 * Math.PI;
            ellipseEdge.Center = centre.ToPoint2D();
            boundaryPath.Edges.Add(ellipseEdge);
            var circle = new DxfCircle();
            circle.Radius = radius;
            circle.Center = centre.ToPoint3D();
            var dxfLayerInfo = new DxfLayerInfo(layerName) { LayerColor = color };
            var dxfModel = model.Model as DxfModel;
            SetEntityProperties(dxfModel, hatchEntity, dxfLayerInfo);
            SetEntityProperties(dxfModel, circle, dxfLayerInfo);
            block.Entities.Insert(0, circle);
            block.Entities.Insert(0, hatchEntity);
        }

        /// <summary>
        /// Fills a sector around `startingPosition`; the angles are radians, since they feed
        /// Math.Cos and Math.Sin directly. Only the hatch is inserted and no outline entity is
        /// added.
        /// </summary>
        internal static void AddSectorHatchToBlock(Interfaces.IDxfPageModel model, Interfaces.IDxfPageComponent pageComponent, double radius, double startAngle, double endAngle, Point startingPosition, System.Drawing.Color color, string layerName = null)
        {
            var block = pageComponent.Component as DxfBlock;
            var hatchEntity = new DxfHatch();
            var boundaryPath = new DxfHatch.BoundaryPath();
            hatchEntity.BoundaryPaths.Add(boundaryPath);

            // The arc edge is counter-clockwise from `startAngle` to `endAngle`, centred on
            // `startingPosition`.
            var arcEdge = GetArcEdge(true, startAngle, endAngle, startingPosition.ToPoint2D(), radius);

            boundaryPath.Edges.Add(arcEdge);
            // Each straight edge runs from the centre to the centre plus radius·(cos, sin) of its
            // angle. Example: centre (0,0), radius 1 and startAngle 0 give an edge to (1, 0).
            boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X, startingPosition.Y),
                                        new Point2D(startingPosition.X + radius * Math.Cos(startAngle), startingPosition.Y + radius * Math.Sin(startAngle))));
            boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(new Point2D(startingPosition.X, startingPosition.Y),
                                        new Point2D(startingPosition.X + radius * Math.Cos(endAngle), startingPosition.Y + radius * Math.Sin(endAngle))));

            var dxfLayerInfo = new DxfLayerInfo(layerName) { LayerColor = color };
            SetEntityProperties(model.Model as DxfModel, hatchEntity, dxfLayerInfo);
            block.Entities.Insert(0, hatchEntity);
        }

        /// <summary>
        /// Builds a filled polygon and its outline from `points` and returns them without inserting
        /// them anywhere. An empty `points` list throws at First().
        /// </summary>
        internal static DxfEntityCollection CreatePolygonHatchEntity(Interfaces.IDxfPageModel model, IList<Point> points, Color? color, DxfLayerInfo dxfLayerInfo = null)
        {
            var polygonHatch = new DxfHatch();
            var boundaryPath = new DxfHatch.BoundaryPath();
            polygonHatch.BoundaryPaths.Add(boundaryPath);
            var point2dList = new List<Point2D>(points.Select(p => { return p.ToPoint2D(); }));
            var firstPoint = points.First();
            var polyline = new DxfPolyline2D();
            // The polyline gets exactly the given vertices. Unlike the rectangle outlines, it only
            // draws closed if the caller repeats the first point.
            point2dList.ForEach(p => { polyline.Vertices.Add(p); });
            // For n points this adds n−1 consecutive edges, and the edge after the loop closes the
            // ring back to the first point. Example: 3 points give edges 0→1, 1→2 and 2→0.
            for (int i = 0; i < point2dList.Count - 1; i++)
            {
                boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(point2dList[i], point2dList[i + 1]));
            }
            boundaryPath.Edges.Add(new DxfHatch.BoundaryPath.LineEdge(point2dList.Last(), point2dList.First()));
            var dxfModel = model.Model as DxfModel;
            dxfLayerInfo = dxfLayerInfo ?? new DxfLayerInfo((string)null);
            SetEntityProperties(dxfModel, polygonHatch, dxfLayerInfo);
            SetEntityProperties(dxfModel, polyline, dxfLayerInfo);
            // An explicit colour is applied after SetEntityProperties, so it overrides any colour
            // set there. Only the RGB channels are used, and alpha is dropped.
            if (color != null)
            {
                polyline.Color = EntityColor.CreateFromRgb((byte)color.Value.R, (byte)color.Value.G, (byte)color.Value.B);
                polygonHatch.Color = EntityColor.CreateFromRgb((byte)color.Value.R, (byte)color.Value.G, (byte)color.Value.B);
            }
            // The collection holds the polyline first and the hatch second. Placing the collection
            // into a block or model is left to the caller.
            var entityCollection = new DxfEntityCollection();
            entityCollection.Add(polyline);
            entityCollection.Add(polygonHatch);
            return entityCollection;
        }

        /// <summary>
        /// Wraps the CadLib arc-edge setup. The angles and radius are stored exactly as given, with
        /// no unit conversion.
        /// </summary>
        internal static DxfHatch.BoundaryPath.ArcEdge GetArcEdge(bool isCounterClockWise, double startAngle,
        double endAngle, Point2D center, double radius)
        {
            var arcEdge = new DxfHatch.BoundaryPath.ArcEdge();
            arcEdge.CounterClockWise = isCounterClockWise;
            arcEdge.StartAngle = startAngle;
            arcEdge.EndAngle = endAngle;
            arcEdge.Center = center;
            arcEdge.Radius = radius;
            return arcEdge;
        }

        /// <summary>
        /// Puts `entity` on the layer that the factory returns for `dxfLayerInfo` in `dxfModel`.
        /// The colour is set on the entity only when no layer comes back and a LayerColor exists,
        /// so a returned layer suppresses the direct colour.
        /// </summary>
        public static void SetEntityProperties(DxfModel dxfModel, DxfEntity entity, DxfLayerInfo dxfLayerInfo)
        { 
            var dxfLayer = Factory.DxfDrawFactory.GetInstance().AddLayerToDXF(dxfModel, dxfLayerInfo);
            if (dxfLayer != null)
            {
                entity.Layer = dxfLayer;
            }
            if (dxfLayerInfo.LayerColor.HasValue && dxfLayer == null)
            {
                entity.Color = EntityColor.CreateFrom(
                   WW.Drawing.ArgbColor.FromArgb((dxfLayerInfo.LayerColor.Value).ToArgb(), true)
               );
                // Transparency is built from the colour's alpha byte. Example: a colour with A =
                // 128 passes 128 to Transparency.Create.
                entity.Transparency = WW.Cad.Model.Transparency.Create(dxfLayerInfo.LayerColor.Value.A);
            }
        }
    }
}
