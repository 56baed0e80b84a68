/*
 * Empty ContentControl subclass that adds no behaviour of its own.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
    public class ExtendedListBoxItemContentControl : System.Windows.Controls.ContentControl
    {
    }
}
