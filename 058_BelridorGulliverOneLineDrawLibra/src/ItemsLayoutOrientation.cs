/*
 * Lists the directions in which laid-out items may run, including a zig-zag order.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary;

public enum ItemsLayoutOrientation
{
    LeftToRight,
    RightToLeft,
    TopToBottom,
    BottomToTop,
    ZigZag
}
