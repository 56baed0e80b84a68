/*
 * Fills a stairwell fixture symbol's {Text} from its model, an "Area - Name" string and its
 * description, and places the symbol relative to its grid cell. Placement adds the shared device
 * insertion offset and records the page number: down on D-size pages, and up with an extra
 * stairwell horizontal offset on other sizes.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public class StairwellFixtureDeviceDecorator : PhysicalPositionAwareDecorator
    {
        /// <summary>
        /// Fixed value returned by the HorizontalOffsetFromInsertionPoint override.
        /// </summary>
        private const double horizontalOffsetFromInsertionPoint = -0.42;

        public StairwellFixtureDeviceDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType)
                           : base(objToDecorate, pageSizeType)
        {
        }

        public override double HorizontalOffsetFromInsertionPoint => horizontalOffsetFromInsertionPoint;
        /// <summary>
        /// Fill Text replacement table on stairwell fixture decorator item.
        /// </summary>
        public override void FillTextReplacementContext()
        {
            // Requires the decorated object to be an IOneLineStairwellFixtureDevice, since its
            // fields are read directly.
            IOneLineStairwellFixtureDevice fixture = this.GetObjectOfType<IOneLineStairwellFixtureDevice>();

            var parameters = new List<OneLineItemDescriptionParameter>
            {
                new OneLineItemDescriptionParameter(fixture.ModelNumber),
                new OneLineItemDescriptionParameter(string.Format("{0} - {1}", fixture.AreaName, fixture.DisplayName)),
                new OneLineItemDescriptionParameter(fixture.Description ?? string.Empty)
            };

            AddTextReplacement("{Text}", GenerateOneLineDescription(parameters));
        }

        /// <summary>
        /// Call this method to set the location of itemToDecorate
        /// </summary>
        /// <param name="bottmLeftCornerOfCell">Bottom left corner coordinate of given cell</param>
        /// <param name="pageNumber">pageNumber where the item is getting placed</param>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // Offsets are applied to a new Point built from the cell corner.
            var insertionPoint = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
            if (PageSizeType == PageSizeType.D)
            {
                insertionPoint.X += OneLineDrawingConstants.DeviceInsertionPoint.X;
                // On D-size pages Y is reduced by the device offset, so the point moves down from
                // the corner.
                insertionPoint.Y -= OneLineDrawingConstants.DeviceInsertionPoint.Y;
            }
            else
            {
                // On other page sizes the fixture also shifts by StairwellFixtureHorizontalOffset,
                // and Y is increased instead of reduced.
                insertionPoint.X += OneLineDrawingConstants.DeviceInsertionPoint.X + OneLineDrawingConstants.StairwellFixtureHorizontalOffset;
                insertionPoint.Y += OneLineDrawingConstants.DeviceInsertionPoint.Y;
            }

            InsertionPoint = insertionPoint;
            PageNumber = pageNumber;
        }
    }
}
