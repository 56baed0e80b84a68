/*
 * Carries a pending tab change to BeforeTabSelection listeners: OldIndex is the selected index,
 * NewIndex is the index of the tab gaining focus, and Cancel starts false and is set to true to
 * veto the change.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore.Controls
{
    public class TabChangeEventArgs : RoutedEventArgs
    {
        public int OldIndex { get; private set; }
        public int NewIndex { get; private set; }
        public bool Cancel { get; set; }

        public TabChangeEventArgs(RoutedEvent routedEvent, object source, int oldIndex, int newIndex)
            : base(routedEvent, source)
        {
            this.OldIndex = oldIndex;
            this.NewIndex = newIndex;
            this.Cancel = false;
        }
    }
}
