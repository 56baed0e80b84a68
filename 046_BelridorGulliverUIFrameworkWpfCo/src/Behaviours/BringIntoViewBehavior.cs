/*
 * When its trigger fires, scrolls the ListBox given in OwnerList to its selected item, doing
 * nothing if OwnerList is not a ListBox or nothing is selected.
 */
using System.Windows;

using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class BringIntoViewBehavior : TriggerAction<UIElement>
    {
        protected override void Invoke(object parameter)
        {
            if (OwnerList is ListBox listBox && listBox.SelectedItem != null)
            {
                listBox.ScrollIntoView(listBox.SelectedItem);
            }
        }

        /// <summary>
        /// Registered as attached, but read through the OwnerList property on the action itself.
        /// </summary>
        public static readonly DependencyProperty OwnerListProperty = DependencyProperty.RegisterAttached("OwnerList", typeof(object), typeof(BringIntoViewBehavior), new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        public object OwnerList
        {
            get => GetValue(OwnerListProperty);
            set => SetValue(OwnerListProperty, value);
        }
    }
}
