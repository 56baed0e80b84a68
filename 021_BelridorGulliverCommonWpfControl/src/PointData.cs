/*
 * Pairs a timestamp with a Y value as one point to plot. As a struct with public fields, it is
 * copied on assignment, and either field can be changed after construction.
 */
using System;

namespace Belridor.Gulliver.CommonWpfControls
{
    public struct PointData
    {
        /// <summary>
        /// A time value for the data to be plotted
        /// </summary>
        public DateTime time;
        /// <summary>
        /// A Y axis value for the data to be plotted
        /// </summary>
        public double value;

        // Constructor.
        public PointData(DateTime timeToPlot, double valueToPlot)
        {
            time = timeToPlot;
            value = valueToPlot;
        }
    }
}
