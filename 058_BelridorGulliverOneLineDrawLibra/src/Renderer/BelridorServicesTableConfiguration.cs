/*
 * Holds the sizes and text heights for the services table, available only as two fixed presets.
 * Because every setter is private, instances come from the two static factory methods and cannot
 * be changed afterwards. The riser preset scales every text height to 5/11 of the one-line value;
 * for example the header height goes from 0.1188 to 0.054. It also halves the margins, from 0.05
 * to 0.025. In both presets the data text is 0.8 of the header height: 0.09504 / 0.1188 = 0.8 and
 * 0.0432 / 0.054 = 0.8.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Configuration for Belridor services table
    /// </summary>
    public class BelridorServicesTableConfiguration
    {
        /// <summary>
        /// Gets quantity column width
        /// </summary>
        public double BelridorServicesQuantityColumnWidth { get; private set; }

        /// <summary>
        /// Gets model number column width
        /// </summary>
        public double BelridorServicesModelNumberColumnWidth { get; private set; }

        /// <summary>
        /// Gets description column width
        /// </summary>
        public double BelridorServicesDescriptionColumnWidth { get; private set; }

        /// <summary>
        /// Gets horizonrtally margin between cell text
        /// </summary>
        public double BelridorServicesHorizontalMarginBetweenCellText { get; private set; }

        /// <summary>
        /// Gets vertically margin between cell text
        /// </summary>
        public double BelridorServicesVerticalMarginBetweenCellText { get; private set; }

        /// <summary>
        /// Gets header text height
        /// </summary>
        public double BelridorServicesHeaderTextHeight { get; private set; }

        /// <summary>
        /// Gets data text height
        /// </summary>
        public double BelridorServicesDataTextHeight { get; private set; }

        /// <summary>
        /// Gets quantity text height
        /// </summary>
        public double BelridorServicesQuantityTextHeight { get; private set; }

        /// <summary>
        /// Gets table width
        /// </summary>
        public double BelridorServicesTableWidth { get; private set; }

        /// <summary>
        /// One-line preset: the column widths add up to 3.2 + 6.5 + 38.5 = 48.2, and the overall
        /// width passed to the bounds measurement is 64.
        /// </summary>
        public static BelridorServicesTableConfiguration GetConfigurationForOneLine()
        {
            return new BelridorServicesTableConfiguration
            {
                BelridorServicesQuantityColumnWidth = 3.2,
                BelridorServicesModelNumberColumnWidth = 6.5,
                BelridorServicesDescriptionColumnWidth = 38.5,
                BelridorServicesHorizontalMarginBetweenCellText = 0.05,
                BelridorServicesVerticalMarginBetweenCellText = 0.05,
                BelridorServicesHeaderTextHeight = 0.1188,
                BelridorServicesDataTextHeight = 0.09504,
                BelridorServicesQuantityTextHeight = 0.2475,
                BelridorServicesTableWidth = 64
            };
        }

        /// <summary>
        /// Riser preset: a wider quantity column (3.7) and a narrower description column (34),
        /// giving a total of 44.2; the overall measuring width is 100.
        /// </summary>
        public static BelridorServicesTableConfiguration GetConfigurationForRiser()
        {
            return new BelridorServicesTableConfiguration()
            {
                BelridorServicesQuantityColumnWidth = 3.7,
                BelridorServicesModelNumberColumnWidth = 6.5,
                BelridorServicesDescriptionColumnWidth = 34,
                BelridorServicesHorizontalMarginBetweenCellText = 0.025,
                BelridorServicesVerticalMarginBetweenCellText = 0.025,
                BelridorServicesHeaderTextHeight = 0.054,
                BelridorServicesDataTextHeight = 0.0432,
                BelridorServicesQuantityTextHeight = 0.1125,
                BelridorServicesTableWidth = 100
            };
        }
    }
}
