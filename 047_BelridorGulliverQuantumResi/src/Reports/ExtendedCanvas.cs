/*
 * The canvas that holds a content page of a fixed report (FixedPaginator.GetVisual): its header container and the
 * stack of content and footers are its children. Written from that one caller, which uses no more than a Canvas offers.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ExtendedCanvas : Canvas
    {
    }
}
