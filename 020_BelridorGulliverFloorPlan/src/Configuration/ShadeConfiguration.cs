/*
 * Shade drawing styles: every coupler, fabric panel, drive, shade colour and validation-state
 * colour entry uses the same ShadeShapeConfiguration of border, colour, size, font and padding,
 * alongside snapping distances and drape line settings. DXFExportShadeConfiguration adds no
 * members, so the same JSON layout fills a second, independent set of shade styles kept for DXF
 * export.
 */
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    /// <summary>
    /// One shape's style; each member is a separate object and stays null if the JSON omits it.
    /// </summary>
    public class ShadeShapeConfiguration
    {
        public BorderConfigration Border { get; set; }
        public ColorConfigration ColorName { get; set; }
        public ShapeDimensionConfigration ShapeDimension { get; set; }
        public FontConfiguration Font { get; set; }
        public Thickness Padding { get; set; }
    }

    public class ShadeConfiguration
    {
        public ShadeShapeConfiguration CouplerConfiguration { get; set; }
        public ShadeShapeConfiguration ShadeFabricPanelConfiguration { get; set; }
        public ShadeShapeConfiguration ShadeDriveConfiguration { get; set; }
        public ShadeShapeConfiguration ShadeValidationIndicatorConfiguration { get; set; }

        public ShadeShapeConfiguration BlackoutRollerShadeColorConfiguration { get; set; }
        public ShadeShapeConfiguration SheerRollerShadeColorConfiguration { get; set; }
        public ShadeShapeConfiguration DefaultShadeColorConfiguration { get; set; }
        public ShadeShapeConfiguration UndefinedShadeRectangleConfiguration { get; set; }
        public ShadeShapeConfiguration ShadeShapeConfiguration { get; set; }
        /// <summary>
        /// Validation colours come as one entry per state: valid, invalid, valid with warning,
        /// valid with notice, and unknown.
        /// </summary>
        public ShadeShapeConfiguration ValidShadeValidationColorConfiguration { get; set; }
        public ShadeShapeConfiguration InvalidShadeValidationColorConfiguration { get; set; }
        public ShadeShapeConfiguration ValidShadeWithWarningValidationColorConfiguration { get; set; }
        public ShadeShapeConfiguration ValidShadeWithNoticeValidationColorConfiguration { get; set; }
        public ShadeShapeConfiguration ShadeValidationUnknownValidationColorConfiguration { get; set; }
        public ShadeSnappingConfiguration ShadeSnappingConfiguration { get; set; }

        public ShadeDrapeConfiguration ShadeDrapeConfiguration { get; set; }
    }

    public class DXFExportShadeConfiguration : ShadeConfiguration
    {
    }
    
}
