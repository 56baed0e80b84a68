/*
 * Describes how fixtures, zones, loops and their labels are drawn. FixtureShapeConfiguration
 * bundles size, border, font, alignment, padding and colours for one drawn element.
 * FixtureConfiguration holds one such bundle per element kind, plus shared colours and font.
 * ColorConfig is a plain settable colour trio, unlike the constructor-built ColorConfigration.
 */
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class FixtureShapeConfiguration
    {
        /// <summary>
        /// Height and width for all symbols 
        /// </summary>
        public ShapeDimensionConfigration ShapeDimension { get; set; }

        public BorderConfigration Border { get; set; }

        public FontConfiguration Font { get; set; }

        public AlignmentConfigration Alignment { get; set; }

        /// <summary>
        /// Stored as a double although it reads as a count; nothing here rounds it.
        /// </summary>
        public double MaxLoopPerRow { get; set; }

        /// <summary>
        /// Thickness is a struct, so Padding always has a value even when never set.
        /// </summary>
        public Thickness Padding { get; set; }

        public ColorConfig ColorName { get; set; }
    }

    public class ColorConfig
    {
        /// <summary>
        /// Fully qualified because this file imports System.Windows rather than
        /// System.Windows.Media.
        /// </summary>
        public System.Windows.Media.Color FillColor { get; set; }

        public System.Windows.Media.Color ForegroundColor { get; set; }

        public System.Windows.Media.Color BackgroundColor { get; set; }
    }

    public class FixtureConfiguration
    {
        public FixtureShapeConfiguration ZoneRectangleConfiguration { get; set; }

        public FixtureShapeConfiguration DaylightRowConfiguration { get; set; }

        public FixtureShapeConfiguration FixtureRectangleConfiguration { get; set; }

        public FixtureShapeConfiguration FixtureRectangleAssignedOnLoopConfiguration { get; set; }

        public FixtureShapeConfiguration UndefinedFixtureRectangleConfiguration { get; set; }

        public FixtureShapeConfiguration FixtureQuantityConfiguration { get; set; }

        public FixtureShapeConfiguration FixtureQuantityAssignedOnLoopConfiguration { get; set; }

        public FixtureShapeConfiguration BallastNumberOnFixtureConfiguration { get; set; }

        public FixtureShapeConfiguration LoopNameOnFixtureConfiguration { get; set; }

        public FixtureShapeConfiguration MeshLoopNameOnFixtureConfiguration { get; set; }

        public FixtureShapeConfiguration BallastNumberOnInterfaceConfiguration { get; set; }

        public FixtureShapeConfiguration LoopNameOnInterfaceConfiguration { get; set; }

        public FixtureShapeConfiguration LoopNameOnDeviceConfiguration { get; set; }

        public FixtureShapeConfiguration FixtureShapeConfiguration { get; set; }

        /// <summary>
        /// These colours and font sit beside the per-kind bundles, each of which carries its own
        /// ColorName and Font.
        /// </summary>
        public ColorConfig ColorName { get; set; }

        public FontConfiguration Font { get; set; }

        public FixtureShapeConfiguration BackgroundColorInZoneModeConfiguration { get; set; }
    }
}
