/*
 * Settings for laying out pages in DXF export: item orientation as free text that is not checked
 * here, how many pages fit per row or column, how many pages group together, and page margins.
 */
using System.Diagnostics.CodeAnalysis;
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class DxfExportConfiguration
    {
        public string ItemsLayoutOrientation { get; set; }

        public int MaxPagesPerRowOrColumn { get; set; }

        public int NumberOfPagesToGroup { get; set; }

        /// <summary>
        /// Gets or sets the horizontal margin
        /// </summary>
        public int HorizontalMargin { get; set; }

        /// <summary>
        /// Gets or sets the vertical margin
        /// </summary>
        public int VerticalMargin { get; set; }
    }
}
