/*
 * Turns a pair of connection ends into the corner points of an orthogonal polyline from the source
 * point to the sink point. Cross-cell routes claim lanes by advancing the shared counters, placing
 * each run a fraction of a margin away from a cell so parallel wires stay apart. Claiming changes
 * state, so routing the same pair twice gives different lanes, and the order in which lines are
 * routed fixes the layout.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    internal class PathFinder
    {
        internal static List<Point> GetConnectionLine(RiserConnectionInfo source, RiserConnectionInfo sink)
        {
            // Either end being cross-cell is enough; a null horizontal counter on the source alone
            // selects the simpler cross-cell route.
            if (source.IsCrossCellConnection || sink.IsCrossCellConnection)
            {
                if (source.HorizontalWiringPipes == null)
                {
                    return GetCrossCellConnectionPointsWithoutSourceWiringPipes(source, sink);
                }
                else
                {
                    return GetCrossCellConnectionPoints(source, sink);
                }
            }
            return GetConnectionPoints(source, sink);
        }

        private static List<Point> GetConnectionPoints(RiserConnectionInfo source, RiserConnectionInfo sink)
        {
            List<Point> lines = new List<Point>();
            lines.Add(source.ConnectionPoint);

            if (source.ConnectionPoint.Y != sink.ConnectionPoint.Y)
            {
                Rect sourceOffsetBounds = GetOffSetBounds(source);
                Rect sinkOffsetBounds = GetOffSetBounds(sink);
                Point point = source.ConnectionPoint;

                // The owner goes right to the edge of its own margin, drops to the sink's height,
                // then runs to the sink. Example: source (100,50) with Bounds.Right 100 and right
                // margin 20, and sink (80,200), give (100,50),(120,50),(120,200),(80,200).
                if (source.IsConnectionOwner)
                {
                    point = new Point(sourceOffsetBounds.Right, point.Y);
                    lines.Add(point);
                    point = new Point(point.X, sink.ConnectionPoint.Y);
                    lines.Add(point);
                }
                else if (source.ConnectionPosition == ConnectionPosition.Right && sink.ConnectionPosition == ConnectionPosition.Right)
                {
                    // Both ends face right, so the vertical leg uses the right margin edge of the
                    // end whose point lies further right, clearing both devices.
                    if (source.ConnectionPoint.X < sink.ConnectionPoint.X)
                    {
                        point = new Point(sinkOffsetBounds.Right, source.ConnectionPoint.Y);
                        lines.Add(point);
                    }
                    else
                    {
                        point = new Point(sourceOffsetBounds.Right, source.ConnectionPoint.Y);
                        lines.Add(point);
                    }
                    point = new Point(point.X, sink.ConnectionPoint.Y);
                    lines.Add(point);
                }
                else if (source.ConnectionPosition != ConnectionPosition.Right && sink.ConnectionPosition != ConnectionPosition.Right)
                {
                    // Mirror case on the left: the vertical leg uses the left margin edge of the
                    // end whose point lies further left.
                    if (source.ConnectionPoint.X < sink.ConnectionPoint.X)
                    {
                        point = new Point(sourceOffsetBounds.Left, source.ConnectionPoint.Y);
                        lines.Add(point);
                    }
                    else
                    {
                        point = new Point(sinkOffsetBounds.Left, source.ConnectionPoint.Y);
                        lines.Add(point);
                    }
                    point = new Point(point.X, sink.ConnectionPoint.Y);
                    lines.Add(point);
                }
            }

            // When the ends share a height, or one faces right and the other doesn't and neither
            // owns the line, no bends were added, so the list holds just the two endpoints.
            lines.Add(sink.ConnectionPoint);
            return lines;
        }

        private static List<Point> GetCrossCellConnectionPoints(RiserConnectionInfo source, RiserConnectionInfo sink)
        {
            List<Point> lines = new List<Point>();
            lines.Add(source.ConnectionPoint);
            Point point = source.ConnectionPoint;
            int wiringPipeIndex = 0;
            if (source.IsConnectionOwner)
            {
                wiringPipeIndex = source.VerticalWiringPipes.GetWiringPipeIndex(VerticalWiringLocation.Processor);
                // Processor lanes step outward from the device's right edge by a tenth of its
                // right margin: with Right 200 and margin 30, lane 1 sits at x 203 and lane 2 at x
                // 206.
                point = new Point(source.Bounds.Right + wiringPipeIndex * source.BoundsOffset.Right / VerticalWiringPipes.TotalPipes, point.Y);
                lines.Add(point);
                // When both ends hold the same counter instance, one vertical leg reaches the
                // sink's height.
                if (source.VerticalWiringPipes == sink.VerticalWiringPipes)
                {
                    point = new Point(point.X, sink.ConnectionPoint.Y);
                    lines.Add(point);
                }
                else
                {
                    // A smaller Top is higher on screen, so a source above the sink reaches the
                    // sink cell through a lane above it, and otherwise through a lane below; lanes
                    // step by a thirteenth of that margin.
                    if (source.Bounds.Top < sink.Bounds.Top)
                    {
                        wiringPipeIndex = sink.HorizontalWiringPipes.GetWiringPipeIndex(HorizontalWiringLocation.Top);
                        point = new Point(point.X, sink.CellBounds.Top - (wiringPipeIndex * sink.CellBoundsOffset.Top / HorizontalWiringPipes.TotalPipes));
                    }
                    else
                    {
                        wiringPipeIndex = sink.HorizontalWiringPipes.GetWiringPipeIndex(HorizontalWiringLocation.Bottom);
                        point = new Point(point.X, sink.CellBounds.Bottom + sink.CellBoundsOffset.Bottom * wiringPipeIndex / HorizontalWiringPipes.TotalPipes);
                    }
                    lines.Add(point);

                    wiringPipeIndex = sink.VerticalWiringPipes.GetWiringPipeIndex(VerticalWiringLocation.Left);
                    // Left lanes count down from the outer edge: lane 1 sits nine tenths of the
                    // left margin away from the cell and lane 2 eight tenths. Example: Left 400
                    // and margin 50 give x 355, then x 360.
                    point = new Point(sink.CellBounds.Left - sink.CellBoundsOffset.Left * (VerticalWiringPipes.TotalPipes - wiringPipeIndex) / VerticalWiringPipes.TotalPipes, point.Y);
                    lines.Add(point);
                    point = new Point(point.X, sink.ConnectionPoint.Y);
                    lines.Add(point);
                }
            }
            else
            {
                // A right-facing source leaves past its cell's right edge on a lane from its own
                // right counter; otherwise it takes a left lane from its own counter.
                if (source.ConnectionPosition == ConnectionPosition.Right)
                {
                    wiringPipeIndex = source.VerticalWiringPipes.GetWiringPipeIndex(VerticalWiringLocation.Right);
                    point = new Point(source.CellBounds.Right + wiringPipeIndex * source.CellBoundsOffset.Right / VerticalWiringPipes.TotalPipes, point.Y);
                    lines.Add(point);
                }
                else
                {
                    wiringPipeIndex = source.VerticalWiringPipes.GetWiringPipeIndex(VerticalWiringLocation.Left);
                    point = new Point(source.CellBounds.Left - source.CellBoundsOffset.Left * (VerticalWiringPipes.TotalPipes - wiringPipeIndex) / VerticalWiringPipes.TotalPipes, point.Y);
                    lines.Add(point);
                }

                if (source.Bounds.Top < sink.Bounds.Top)
                {
                    wiringPipeIndex = sink.HorizontalWiringPipes.GetWiringPipeIndex(HorizontalWiringLocation.Top);
                    point = new Point(point.X, sink.CellBounds.Top - wiringPipeIndex * sink.CellBoundsOffset.Top / HorizontalWiringPipes.TotalPipes);
                }
                else
                {
                    wiringPipeIndex = sink.HorizontalWiringPipes.GetWiringPipeIndex(HorizontalWiringLocation.Bottom);
                    // Unlike the owner branch, this bottom lane is measured from the outer edge
                    // inward: lane 1 lies twelve thirteenths of the bottom margin below the cell.
                    point = new Point(point.X, sink.CellBounds.Bottom + sink.CellBoundsOffset.Bottom * (HorizontalWiringPipes.TotalPipes - wiringPipeIndex) / HorizontalWiringPipes.TotalPipes);
                }
                lines.Add(point);

                wiringPipeIndex = sink.VerticalWiringPipes.GetWiringPipeIndex(VerticalWiringLocation.Left);
                point = new Point(sink.CellBounds.Left - sink.CellBoundsOffset.Left * (VerticalWiringPipes.TotalPipes - wiringPipeIndex) / VerticalWiringPipes.TotalPipes, point.Y);
                lines.Add(point);
                point = new Point(point.X, sink.ConnectionPoint.Y);
                lines.Add(point);
            }

            lines.Add(sink.ConnectionPoint);

            return lines;
        }

        private static List<Point> GetCrossCellConnectionPointsWithoutSourceWiringPipes(RiserConnectionInfo source, RiserConnectionInfo sink)
        {
            List<Point> lines = new List<Point>();

            lines.Add(source.ConnectionPoint);

            Point point = source.ConnectionPoint;

            // A source at a different height claims a right lane off its device bounds, using only
            // its vertical counter.
            if (source.ConnectionPoint.Y != sink.ConnectionPoint.Y)
            {
                int wiringPipeIndex = source.VerticalWiringPipes.GetWiringPipeIndex(VerticalWiringLocation.Right);
                point = new Point(source.Bounds.Right + wiringPipeIndex * source.BoundsOffset.Right / VerticalWiringPipes.TotalPipes, point.Y);
                lines.Add(point);

                // Unless the singleton reports the sink's vertical counter at index 1, the line
                // detours below the sink cell and into a left lane; at index 1 the vertical leg
                // stays on the source's lane.
                if(Singleton<RiserConnectionViewData>.Instance.GetIndexOfVerticalWiringPipe(sink.VerticalWiringPipes) != 1)
                {
                    wiringPipeIndex = sink.HorizontalWiringPipes.GetWiringPipeIndex(HorizontalWiringLocation.Bottom);
                    point = new Point(point.X, sink.CellBounds.Bottom + sink.CellBoundsOffset.Bottom * wiringPipeIndex / HorizontalWiringPipes.TotalPipes);
                    lines.Add(point);

                    wiringPipeIndex = sink.VerticalWiringPipes.GetWiringPipeIndex(VerticalWiringLocation.Left);
                    point = new Point(sink.CellBounds.Left - sink.CellBoundsOffset.Left * (VerticalWiringPipes.TotalPipes - wiringPipeIndex) / VerticalWiringPipes.TotalPipes, point.Y);
                    lines.Add(point);

                }

                point = new Point(point.X, sink.ConnectionPoint.Y);
                lines.Add(point);
            }

            lines.Add(sink.ConnectionPoint);

            return lines;
        }

        private static Rect GetOffSetBounds(RiserConnectionInfo connectorInfo)
        {
            // Grows the device bounds by the margin on every side: Bounds (10,20,100,50) with a
            // margin of 5 all round give (5,15,110,60).
            return new Rect(connectorInfo.Bounds.Left - connectorInfo.BoundsOffset.Left, connectorInfo.Bounds.Top - connectorInfo.BoundsOffset.Top, connectorInfo.Bounds.Width + connectorInfo.BoundsOffset.Left + connectorInfo.BoundsOffset.Right, connectorInfo.Bounds.Height + connectorInfo.BoundsOffset.Top + connectorInfo.BoundsOffset.Bottom);
        }
    }
}
