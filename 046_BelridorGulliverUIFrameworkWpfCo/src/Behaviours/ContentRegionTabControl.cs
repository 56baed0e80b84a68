/*
 * Tab control that ignores key presses, so the keyboard cannot switch tabs.
 */
using System.Windows.Controls;
using System.Windows.Input;
namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class ContentRegionTabControl : TabControl
    {
        protected override void OnKeyDown(KeyEventArgs e)// Added for Tab disabled keyboard behavior 
        {

        }

    }
}
