namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Options for chart types.
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Line chart
        /// </summary>
        LineChart,

        /// <summary>
        /// Bar graph
        /// </summary>
        BarGraph,

        /// <summary>
        /// Pie chart
        /// </summary>
        PieChart,
    }
}
