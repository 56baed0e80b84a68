/*
 * Turns a FloorPlanExportType into its file extension and the file dialog filter string for that
 * format.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public static class FloorPlanExportTypeExtensions
    {
        public static string GetFileFilter(this FloorPlanExportType type)
        {
            switch (type)
            {
                case FloorPlanExportType.PDF:
                    // The PDF label comes from the localized string table and is combined with the
                    // extension into the form "label (*.ext)|*.ext".
                    return string.Format(I18NManager.CurrentCulture, "{0} (*{1})|*{1}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ADOBEPDFFILE, null), type.GetFileExtension());
                case FloorPlanExportType.DXF:
                    // The DXF label is fixed text, giving "DXF File (*.dxf)|*.dxf".
                    return string.Format(I18NManager.CurrentCulture, "{0} (*{1})|*{1}", "DXF File", type.GetFileExtension());
            }

            // Any other type gets an empty filter, just as GetFileExtension returns an empty
            // extension.
            return string.Empty;
        }

        public static string GetFileExtension(this FloorPlanExportType type)
        {
            switch (type)
            {
                case FloorPlanExportType.PDF:
                    return ".pdf";
                case FloorPlanExportType.DXF:
                    return ".dxf";
                default:
                    return string.Empty;
            }
        }
    }
}
