namespace Belridor.Gulliver.QuantumResi
{
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

    /// <summary>
    /// Represents the daylight retain information.
    /// </summary>
    public class DaylightRetainInfo
    {
        /// <summary>
        /// Gets or sets the sensor associated to the daylightable.
        /// </summary>
        /// <value>
        /// The sensor associated to the daylightable.
        /// </value>
        public Sensor Sensor { get; set; }

        /// <summary>
        /// Gets or sets the daylightable.
        /// </summary>
        /// <value>
        /// The daylightable.
        /// </value>
        public IDaylightable Daylightable { get; set; }

        /// <summary>
        ///  Gets or sets the sort order of daylightable in the gain group card.
        /// </summary>
        /// <value>
        /// The sort order of daylightable in the gain group card.
        /// </value>
        public uint SortOrder { get; set; }

        /// <summary>
        /// Gets or sets the shape.
        /// </summary>
        /// <value>
        /// The shape.
        /// </value>
        public IDrawableShape Shape { get; set; }

        /// <summary>
        /// Gets or sets the type of the daylighting design associated with the daylightable.
        /// </summary>
        /// <value>
        /// The type of the daylighting design.
        /// </value>
        public DaylightingDesignType DaylightingDesignType { get; set; }
    }
}
