/*
 * Window automation peer that reports an empty child list, so UI automation sees the window as
 * having no child elements.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;

namespace Belridor.Gulliver.UIFramework.WpfCore
{ 
    public class MockAutomationPeer : WindowAutomationPeer
    {
        public MockAutomationPeer(Window window) : base(window)
        {
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            return new List<AutomationPeer>();
        }
    }
}
