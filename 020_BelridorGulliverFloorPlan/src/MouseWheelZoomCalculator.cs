/*
 * Turns a mouse-wheel delta into a new zoom level: each standard notch of 120 scales the zoom by 5
 * percent, and the result is clamped to the given minimum and maximum.
 */
using System;

namespace Belridor.Gulliver.FloorPlan
{
    public static class MouseWheelZoomCalculator
    {
        private const double StandardWheelDelta = 120.0;
        private const double ZoomChangePerNotch = 0.05;

        public static double CalculateZoomLevel(double currentZoomLevel, int wheelDelta, double minZoomLevel, double maxZoomLevel)
        {
            if (wheelDelta == 0) return currentZoomLevel;

            var scrollCount = (double)wheelDelta / StandardWheelDelta;
            double zoomMultiplier = 1 + (scrollCount * ZoomChangePerNotch);
            
            // Reached only for deltas of -2400 or less, where the multiplier would reach zero or
            // turn negative; by contrast, -240 gives a multiplier of 0.9.
            if(zoomMultiplier <= 0)
            {
                zoomMultiplier = ZoomChangePerNotch;
            }

            var newZoomLevel = currentZoomLevel * zoomMultiplier;

            return Math.Min(Math.Max(newZoomLevel, minZoomLevel), maxZoomLevel);
        }
    }
}
