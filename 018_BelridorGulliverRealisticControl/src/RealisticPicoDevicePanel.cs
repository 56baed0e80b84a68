/*
 * Places children in an overlapping row: each cell starts ItemWidth minus a 12-unit border offset
 * after the previous one, ignoring DeviceOffset. When the parent list box has DisplayPicoPedestal
 * false, the offset becomes 0 and cells sit edge to edge.
 */
namespace Belridor.Gulliver.RealisticControls
{
    using System.Windows;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;

    public class RealisticPicoDevicePanel : RealisticDesignerDevicePanel
    {
        private double PICO_BORDER_OFFSET = 12;

        protected override Rect[] CalculateRects(Size panelSize)
        {
            // The zero applies to this layout pass only; the field keeps its value of 12.
            // Without a list box parent, the offset stays unchanged.
            var borderOffset = this.PICO_BORDER_OFFSET;
            if (UIHelper.FindVisualParent<RealisticControlStationListBox>(this) is { DisplayPicoPedestal: false })
            {
                borderOffset = 0;
            }

            var rect = new Rect[this.InternalChildren.Count];

            var xPos = (double)0;
            for (var i = 0; i < this.InternalChildren.Count; i++)
            {
                rect[i] = new Rect(xPos, 0, this.ItemWidth, this.ItemHeight);

                // With ItemWidth 86 and the 12 offset, children start at x = 0, 74 and 148.
                xPos += this.ItemWidth - borderOffset;
            }

            return rect;
        }
    }
}
