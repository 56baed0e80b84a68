/*
 * Positions the page-reference label for a T-tap connection on a diagram page. The text
 * replacement fills a fixed template key with the localized page reference, and the insertion
 * point is offset from the cell corner by values that depend on the page size.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    internal class TTapDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// Offsets added to the cell corner on every page size except D.
        /// </summary>
        private const double horizontalFactorForTTap = 0.95;
        private const double verticalFactorForTTap = 0.712;

        public override double VerticalOffsetFromInsertionPoint => verticalOffsetFromInsertionPoint;

        public override double HorizontalOffsetFromInsertionPoint => horizontalOffsetFromInsertionPoint;
        private readonly double verticalOffsetFromInsertionPoint;
        private readonly double horizontalOffsetFromInsertionPoint;

        /// <summary>
        /// The offsets from the insertion point are set once here and exposed through the read-only
        /// overrides.
        /// </summary>
        public TTapDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
            verticalOffsetFromInsertionPoint = 0.00035;
            horizontalOffsetFromInsertionPoint = -0.446;
        }

        public override void FillTextReplacementContext()
        {
            string TextTemplate = "{Refer to TTap details on page #X}";
            _ = this.GetObjectOfType<IOneLineTLink>();
            AddTextReplacement(TextTemplate, VisualIdManager.GetManager().GetString(I18NStringKey.IDS_FORMAT_PAGE_X_TEXT_FOR_REPORTS, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo, 0, 0));
        }

        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            Point Position = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
            // D pages use the shared device insertion point and subtract its Y, while other sizes
            // add the T-tap factors. The corner is copied first, so the argument itself is left
            // unchanged.
            if (PageSizeType == PageSizeType.D)
            {
                Position.X += OneLineDrawingConstants.DeviceInsertionPoint.X;
                Position.Y -= OneLineDrawingConstants.DeviceInsertionPoint.Y;
            }
            else
            {
                Position.X += horizontalFactorForTTap;
                Position.Y += verticalFactorForTTap;
            }
            InsertionPoint = Position;
            PageNumber = pageNumber;
        }
    }
}
