/*
 * Gives a ContentControl its ContentTemplate only while it is loaded: AssociatedTemplate is
 * assigned on Loaded and cleared on Unloaded, so the template's content exists only while the
 * control is in the tree.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class ContentTemplateLoaderBehaviour : Behavior<ContentControl>
    {
        private static DependencyProperty AssociatedTemplateProperty = DependencyProperty.Register("AssociatedTemplate", typeof(DataTemplate), typeof(ContentTemplateLoaderBehaviour), new PropertyMetadata(null, null));
        public DataTemplate AssociatedTemplate
        {
            get { return (DataTemplate)GetValue(AssociatedTemplateProperty); }
            set { SetValue(AssociatedTemplateProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        /// <summary>
        /// Both handlers are removed because which one is hooked depends on whether the control is
        /// loaded right now; removing an unhooked handler has no effect.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
        }

        /// <summary>
        /// Swaps subscriptions so exactly one of Loaded or Unloaded is hooked at a time, and a
        /// second Loaded without an Unloaded in between does not reassign.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += AssociatedObject_Unloaded;
            ((ContentControl)sender).ContentTemplate = AssociatedTemplate;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.Loaded += AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            ((ContentControl)sender).ContentTemplate = null;
        }
    }
}
