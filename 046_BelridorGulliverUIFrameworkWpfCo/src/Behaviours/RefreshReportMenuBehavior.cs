/*
 * Publishes a request to refresh the available report list each time the attached menu item opens
 * its submenu. It hooks SubmenuOpened on attach, unhooks it on detach, and sends the message
 * through the shared event messenger from ServiceLocator.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class RefreshReportMenuBehavior :  Behavior<MenuItem>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            var menuItem = AssociatedObject;
            if (menuItem != null)
            {
                menuItem.SubmenuOpened += MenuItem_SubmenuOpened;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            var menuItem = AssociatedObject;
            if (menuItem != null)
            {
                menuItem.SubmenuOpened -= MenuItem_SubmenuOpened;
            }
        }

        /// <summary>
        /// Static and stateless, so one handler serves every attached menu, and the same delegate
        /// is removed in OnDetaching.
        /// </summary>
        private static void MenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            var messageEvent = new UICommunicationEventArgs(null,UICommunicationType.UpdateAvailableReportList,null);
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(messageEvent);
        }
    }
}
