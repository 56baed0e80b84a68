/*
 * Places an available-option item on a one-line drawing page and supplies the localized "{Switch}"
 * and "{by Others}" texts for it. The insertion point is the cell's bottom-left corner, shifted
 * only when the decorated option is a power pack for an emergency driver fixture. The two offset
 * properties override the base class with fixed values.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal class AvailableOptionsDecorator : PhysicalPositionAwareDecorator
    {
        private const double horizontalOffsetFromInsertionPoint = -0.005;
        private const double verticalOffsetFromInsertionPoint = -0.29;
        public AvailableOptionsDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }

        public override double HorizontalOffsetFromInsertionPoint { get { return horizontalOffsetFromInsertionPoint; } }
        public override double VerticalOffsetFromInsertionPoint { get { return verticalOffsetFromInsertionPoint; } }


        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // Copies the corner into a new point so the power pack shift starts from the cell
            // corner itself.
            var point = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
            // Only this option type is shifted, right by one constant and down by another; every
            // other type sits exactly on the cell corner.
            if (this.GetObjectOfType<IOneLineAvailableOptions>().AvailableOptionType == AvailableOptionalModelType.PowerPackForEmergencyDriverFixture)
            {
                point.X += OneLineDrawingConstants.HorizontalOffsetForPowerPackAvailableOption;
                point.Y -= OneLineDrawingConstants.VerticalOffsetForPowerPackAvailableOption;
            }
            // The point and page number are stored together, so the item is placed on the page the
            // cell belongs to.
            InsertionPoint = point;
            PageNumber = pageNumber;
        }

        public override void FillTextReplacementContext()
        {
            // Both texts are looked up in the report culture, not the thread culture.
            AddTextReplacement("{Switch}", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineDefaultText_SWITCH, ReportUtilities.ReportCultureInfo));
            AddTextReplacement("{by Others}", VisualIdManager.GetManager().GetString(I18NStringKey.OneLineDefaultText_BYOTHERS, ReportUtilities.ReportCultureInfo));
        }
    }
}
