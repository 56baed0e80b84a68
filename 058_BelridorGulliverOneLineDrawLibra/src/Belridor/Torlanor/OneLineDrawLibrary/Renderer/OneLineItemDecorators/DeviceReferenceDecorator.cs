/*
 * Places a device-reference marker, which points from one network's sheet to processors elsewhere,
 * and fills its sentence. FillInsertionPointOfOneLineItem offsets the cell corner only when the
 * decorated item really contains a device reference, then stores the point and page in inherited
 * state. FillTextReplacementContext chooses a bridged-to or connected-to phrase by the associated
 * network's type and formats it with the processor count.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Text;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators;

public class DeviceReferenceDecorator : PhysicalPositionAwareDecorator
{
    private const int LastRowIndex = 8;
    private const string ToQP3OnPageHash = "To QP3 on Page ##";
    private const string ToQP3Onpage = "To QP3 on page ##";
    private const string ToQP3OnPageX = "{QP3}";
    private const string PageReference = "##";

    /// <summary>
    /// Initializes a new instance of the DeviceReferenceDecorator class.
    /// </summary>
    /// <param name="objToDecorate">The obj to decorate.</param>
    /// <param name="pageSizeType">Type of the page size.</param>
    public DeviceReferenceDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
    {
    }

    private const string ToQP3OnPage = "To QP3 on page ";
    private const string ToQP4OnPage = "To QP4 on page ";
    private const string CloudText = "{Cloud Text}";
    private const string BacNETText = "{BACnet Text}";
    private const double InsertionPointVerticalFactor = 0.19;
    private const double InsertionPointHorizontalFactorRightSideReferences = 1.35;
    private const double InsertionPointHorizontalFactorLeftSideReferences = 0.7;
    private const double InsertionPointVerticalFactorDeviceRow = 1.4;


    /// <summary>
    /// Fills the insertion point of one line item.
    /// </summary>
    /// <param name="bottmLeftCornerOfCell">The bottom left corner of cell.</param>
    /// <param name="pageNumber">The page number.</param>
    public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
    {
        // A working copy of the corner, so the stored point reflects only the adjustments below.
        Point insertionPoint = new(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);

        // Items without a device reference keep the raw corner on every page size.
        if (ObjToDecorate.GetObjectOfType<IOneLineDeviceReferenceItem>() is not null)
        {
            // As in the other decorators, a corner with X equal to 0 gets no offset.
            if (bottmLeftCornerOfCell.X != 0)
            {
                if (PageSizeType == PageSizeType.D)
                {
                    insertionPoint.Y = OneLineDrawingConstants.myRoomVerticalFactor;
                    insertionPoint.X = OneLineDrawingConstants.NetworkHorizontalFactor;
                }
                else
                {
                    // On non-D pages the marker shifts right 2.22 and down 2.3. Example: a corner
                    // at (3, 5) becomes (5.22, 2.7).
                    insertionPoint.X += 2.22;
                    insertionPoint.Y -= 2.3;
                }
            }
        }

        InsertionPoint = insertionPoint;
        PageNumber = pageNumber;
    }

    /// <summary>
    /// Returns true only for processor indexes 1 and 9.
    /// </summary>
    private static bool IsDeviceAtTop(int indexOfProcessor)
    {
        return indexOfProcessor == 1 || indexOfProcessor == 9;
    }

    /// <summary>
    /// Fills the text replacement context.
    /// </summary>
    public override void FillTextReplacementContext()
    {
        // There is no null check here. The decorated item must contain a device reference with an
        // AssociatedNetwork, or the property access below throws.
        IOneLineDeviceReferenceItem deviceReference = ObjToDecorate.GetObjectOfType<IOneLineDeviceReferenceItem>();

        // Automation, BACnet and KNX networks each use their own "bridged to" key, formatted with
        // ProcessorCount.
        if (deviceReference.AssociatedNetwork.NetworkType == NetworkType.Automation)
        {
            AddTextReplacement("{Text}",
                               VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_IsBridgedTo,
                                                                      ReportUtilities.ReportCultureInfo, deviceReference.ProcessorCount).ToUpper());
        }
        else if (deviceReference.AssociatedNetwork.NetworkType == NetworkType.Backnet)
        {
            AddTextReplacement("{Text}",
                               VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_BACnetISBridgedTo,
                                                                      ReportUtilities.ReportCultureInfo, deviceReference.ProcessorCount).ToUpper());
        }
        else if (deviceReference.AssociatedNetwork.NetworkType == NetworkType.KNX)
        {
            AddTextReplacement("{Text}",
                               VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_KNXISBridgedTo,
                                                                      ReportUtilities.ReportCultureInfo, deviceReference.ProcessorCount).ToUpper());
        }
        else
        {
            // Any other network type falls back to the "connected to" phrasing, also formatted
            // with ProcessorCount.
            AddTextReplacement("{Text}",
                               VisualIdManager.GetManager().GetString(I18NStringKey.OneLine_IsConnectedTo,
                                                                      ReportUtilities.ReportCultureInfo, deviceReference.ProcessorCount).ToUpper());
        }
    }
}
