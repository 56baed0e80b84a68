/*
 * Marks the tabs that ExtendedTabControl's focus handler watches for vetoable selection.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore.Controls
{
    public class ExtendedTabItem : TabItem
    {
    }
}
