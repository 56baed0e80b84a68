/*
 * Snaps the length of a drawn shade to the nearest preferred panel width in the project.
 * SnapObjectOnMove converts the canvas distance between the two points into the units the widths
 * are compared in, and asks GetSnappingLength for a width within snappingLengthOffset. It then
 * moves pointToSnap along the same direction so the length equals that width, or the input rounded
 * to a whole unit when nothing matched. ClearSnapping does nothing because the engine keeps no
 * drawn state between calls.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects;
using System;
using System.Windows;

namespace Belridor.Gulliver.FloorPlan
{
    public class LengthSnappingEngine : ISnappingEngine
    {
        public void ClearSnapping() { }
        /// <summary>
        /// Match tolerance, read once when the engine is built.
        /// </summary>
        private double snappingLengthOffset = Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeSnappingConfiguration.SnappingLookupLengthOffsetForShade;

        public Point SnapObjectOnMove(double floorScaleFactor, Point pointToSnap, Point referencePoint, out bool isSnapped)
        {
            var inputLength = DrawingUtilityFactory.GetDrawingUtility.GetDistanceBetweenPoints(pointToSnap, referencePoint);
            // Multiplies by 12 and divides by floorScaleFactor so that the length can be compared
            // directly with ShadePanelPreferedWidth.
            inputLength = inputLength * 12 / floorScaleFactor;
            // Angle in degrees, in the range (-180, 180], from referencePoint to pointToSnap in
            // canvas coordinates.
            var angle = GetRotationAngle(pointToSnap, referencePoint, inputLength);
            var snapLength = 0.0;
            snapLength = GetSnappingLength(inputLength);
            if (snapLength > 0)
            {
                isSnapped = true;
            }
            else
            {
                // No width matched, so the length is rounded to a whole unit with Math.Round's
                // default midpoint-to-even rule. For example, 50.3 becomes 50 and 2.5 becomes 2.
                snapLength = Math.Round(inputLength);
                isSnapped = false;
            }
            if (snapLength > 0)
            {
                var snappedAngle = 360 - angle;
                // The point moves by the difference in lengths: a length of 47.6 snapped to 48
                // passes 0.4, and a shorter snapped length passes a negative value. The direction
                // is passed as 360 minus the angle.
                return FloorPlanUtilities.GetPointAtDistanceToReferencePoint(snapLength - inputLength, floorScaleFactor, snappedAngle, pointToSnap);
            }
            else
            {
                // Reached only when the rounded length is 0, that is for inputs up to 0.5, which
                // are left where they are.
                return pointToSnap;
            }
        }

        private double GetRotationAngle(Point mousePoint, Point previousPoint, double length)
        {
            return Math.Atan2(mousePoint.Y - previousPoint.Y, mousePoint.X - previousPoint.X) * 180 / Math.PI;
        }

        /// <summary>
        /// The binary search assumes ShadePanelPreferedWidth is sorted ascending. It stops at the
        /// first width within tolerance, then scans up and down from there for a closer one, and
        /// returns -1 for an empty list or no match. Example: with widths 24, 36, 48, 49, 60, an
        /// offset of 2 and a length of 48.8, the search hits 48 (0.8 away). The upward scan then
        /// finds 49 (0.2 away) and stops at 60, so 49 is returned.
        /// </summary>
        private double GetSnappingLength(double currentLength)
        {
            double newValue = currentLength;
            int left = 0;
            int right = Project.Fetch().ShadePanelPreferedWidth.Count - 1;
            bool found = false;
            //If the shade is snapping this helps to snapto nearby value if the snapped value is disabled in the library.
            double differenceValue = 0;
            double snappingValue = -1;
            int middle = -1;
            while (left <= right)
            {
                middle = (left + right) / 2;
                if (Math.Abs(Project.Fetch().ShadePanelPreferedWidth[middle] - newValue) <= snappingLengthOffset)
                {
                    found = true; break;
                }
                else if (Project.Fetch().ShadePanelPreferedWidth[middle] > newValue)
                {
                    right = middle - 1;
                }
                else if (Project.Fetch().ShadePanelPreferedWidth[middle] < newValue)
                {
                    left = middle + 1;
                }
            }
            if (found)
            {
                differenceValue = Math.Abs(Project.Fetch().ShadePanelPreferedWidth[middle] - currentLength);
                snappingValue = Project.Fetch().ShadePanelPreferedWidth[middle];
                int i = middle;
                // Each scan takes about offset plus one steps at most and stops at the end of the
                // list or at the first width outside tolerance. Because the comparison is strict,
                // a tie keeps the width found first.
                for (double j = (int)(snappingLengthOffset); j >= 0; j--)
                {
                    if (i > Project.Fetch().ShadePanelPreferedWidth.Count - 1 || Math.Abs(Project.Fetch().ShadePanelPreferedWidth[i] - newValue) > snappingLengthOffset)
                    {
                        break;
                    }
                    if (Math.Abs(Project.Fetch().ShadePanelPreferedWidth[i] - newValue) < differenceValue)
                    {
                        differenceValue = Math.Abs(Project.Fetch().ShadePanelPreferedWidth[i] - newValue);
                        snappingValue = Project.Fetch().ShadePanelPreferedWidth[i];
                    }
                    i++;
                }
                i = middle;
                for (double j = snappingLengthOffset; j >= 0; j--)
                {
                    if (i < 0 || Math.Abs(Project.Fetch().ShadePanelPreferedWidth[i] - newValue) > snappingLengthOffset)
                    {
                        break;
                    }
                    if (Math.Abs(Project.Fetch().ShadePanelPreferedWidth[i] - newValue) < differenceValue)
                    {
                        differenceValue = Math.Abs(Project.Fetch().ShadePanelPreferedWidth[i] - newValue);
                        snappingValue = Project.Fetch().ShadePanelPreferedWidth[i];
                    }
                    i--;
                }
            }
            return snappingValue;
        }
    }
}
