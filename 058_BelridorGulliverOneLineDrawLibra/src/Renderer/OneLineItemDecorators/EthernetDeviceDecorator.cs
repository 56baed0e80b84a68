/*
 * Places an Ethernet device on a diagram page and sets its label text. The insertion point starts
 * at the cell's bottom-left corner and moves only when the item resolves to an Ethernet device and
 * the cell's X is nonzero. The label is chosen by device quantity and upper-cased.
 */
using System.Windows;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    public class EthernetDeviceDecorator : PhysicalPositionAwareDecorator
    {

        /// <summary>
        /// Offsets for pages other than D: X is added and Y is subtracted.
        /// </summary>
        private const double InsertionPointX = 2.22;
        private const double InsertionPointY = 2.27;
        public EthernetDeviceDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }

        public override void FillInsertionPointOfOneLineItem(Point bottomLeftCornerOfCell, int pageNumber)
        {
            Point ethernetDeviceInsertionPoint = new Point(bottomLeftCornerOfCell.X, bottomLeftCornerOfCell.Y);
            if (this.ObjToDecorate.GetObjectOfType<IOneLineEthernetDevice>() != null)
            {
                // A cell at X = 0 keeps its corner unchanged, and so does an item that does not
                // resolve to an Ethernet device.
                if (bottomLeftCornerOfCell.X != 0)
                {
                    // D pages ignore the cell and use a fixed absolute point; other sizes shift
                    // it, so a corner at (3, 10) becomes (5.22, 7.73).
                    if (PageSizeType == PageSizeType.D)
                    {
                        ethernetDeviceInsertionPoint.Y = OneLineDrawingConstants.myRoomVerticalFactor;
                        ethernetDeviceInsertionPoint.X = OneLineDrawingConstants.EthernetDeviceHorizontalFactor;
                    }
                    else
                    {
                        // Adding offset
                        ethernetDeviceInsertionPoint.X += InsertionPointX;
                        ethernetDeviceInsertionPoint.Y -= InsertionPointY;
                    }
                }
            }
            // The page number is stored even when the point was left unchanged.
            this.InsertionPoint = ethernetDeviceInsertionPoint;
            this.PageNumber = pageNumber;
        }

        public override void FillTextReplacementContext()
        {
            IOneLineEthernetDevice ethernetDevice = this.ObjToDecorate.GetObjectOfType<IOneLineEthernetDevice>();

            // Only a quantity of exactly 1 gets the name-based text; every other value, including
            // 0, gets the quantity-based text.
            if (ethernetDevice.Quantity == 1)
            {
                AddTextReplacement("{Text}",
                    VisualIdManager.GetManager().GetString(I18NStringKey.Ethernet_Physical_DescriptionText,
                    ReportUtilities.ReportCultureInfo, ethernetDevice.Name).ToUpper());
            }
            else
            {
                AddTextReplacement("{Text}",
                    VisualIdManager.GetManager().GetString(I18NStringKey.Ethernet_Physical_Multiple_DescriptionText,
                    ReportUtilities.ReportCultureInfo, ethernetDevice.Quantity).ToUpper());
            }
        }
    }
}
