/*
 * Declared nowhere in the first commit; written from its caller, 047's activate-devices screen, whose
 * xaml makes one as the device of a placeholder link node (<mv:ActivableDeviceModelViewBase
 * LinkNodeType="{Binding LinkType}"/>) so that the device-type picker can be shown for a link node
 * with no device yet. It is a device model view with no device, carrying the link type of the node.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class ActivableDeviceModelViewBase : DeviceModelViewBase
    {
        public static readonly DependencyProperty LinkNodeTypeProperty =
            DependencyProperty.Register(nameof(LinkNodeType), typeof(LinkType), typeof(ActivableDeviceModelViewBase));

        public LinkType LinkNodeType
        {
            get { return (LinkType)GetValue(LinkNodeTypeProperty); }
            set { SetValue(LinkNodeTypeProperty, value); }
        }
    }
}
