/*
 * Expander that re-announces its own expansion and collapse as two bubbling routed events,
 * AnimatedExpand and AnimatedCollapse, and carries a ContentHeight value that defaults to 100.
 * Forwarding is active only between Loaded and Unloaded. On each load the expander is forced
 * collapsed and then subscribes to its own Expanded and Collapsed events. On unload it
 * unsubscribes, so repeated load cycles never stack duplicate handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common.Controls
{
    public partial class AnimatedExpander : Expander
    {
        public AnimatedExpander()
        {
            InitializeComponent();

            Loaded += AnimatedExpander_Loaded;
            Unloaded += AnimatedExpander_Unloaded;
        }

        private void AnimatedExpander_Loaded(object sender, RoutedEventArgs e)
        {
            // Seems like the Expander sets IsExpanded=true upon load (obviously doesn't cause an event Expand/Collapse to be fired), which screws up the ContentHeight animation.

            IsExpanded = false;

            // Subscribing only after the reset means the forced collapse is not forwarded as
            // AnimatedCollapse; only changes made after load raise the new events.
            Expanded += AnimatedExpander_Expanded;
            Collapsed += AnimatedExpander_Collapsed;
        }

        private void AnimatedExpander_Unloaded(object sender, RoutedEventArgs e)
        {
            Expanded -= AnimatedExpander_Expanded;
            Collapsed -= AnimatedExpander_Collapsed;
        }

        private void AnimatedExpander_Collapsed(object sender, RoutedEventArgs e)
        {
            RaiseEvent(AnimatedCollapseEvent);
        }

        private void AnimatedExpander_Expanded(object sender, RoutedEventArgs e)
        {
            RaiseEvent(AnimatedExpandEvent);
        }

        //////////////////////////////// Dependency properties ////////////////////////////////

        public static readonly DependencyProperty ContentHeightProperty = RegisterProperty<double>(nameof(ContentHeight), 100);

        /// <summary>
        /// Generic so the default already has the property's type:
        /// RegisterProperty&lt;double&gt;(..., 100) passes 100.0 as a double, whereas a boxed int
        /// 100 would fail the dependency property's default value type check.
        /// </summary>
        private static DependencyProperty RegisterProperty<T>(string name, T defaultValue = default(T))
        {
            return DependencyProperty.Register(name, typeof(T), typeof(AnimatedExpander), new PropertyMetadata(defaultValue));
        }

        public double ContentHeight
        {
            get { return (double)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }

        //////////////////////////////// Events ////////////////////////////////

        public static readonly RoutedEvent AnimatedExpandEvent = RegisterEvent(nameof(AnimatedExpand), RoutingStrategy.Bubble);
        /// <summary>
        /// Both events bubble with RoutedEventHandler, so any ancestor can handle them through the
        /// owner-qualified event name without holding a reference to the expander.
        /// </summary>
        public static readonly RoutedEvent AnimatedCollapseEvent = RegisterEvent(nameof(AnimatedCollapse), RoutingStrategy.Bubble);

        private static RoutedEvent RegisterEvent(string name, RoutingStrategy routingStrategy = RoutingStrategy.Bubble)
        {
            return EventManager.RegisterRoutedEvent(name, routingStrategy, typeof(RoutedEventHandler), typeof(AnimatedExpander));
        }

        /// <summary>
        /// Overload taking only the event identifier; because no source is given, the routed
        /// event's source becomes this expander when it is raised.
        /// </summary>
        private void RaiseEvent(RoutedEvent routedEvent)
        {
            RaiseEvent(new RoutedEventArgs(routedEvent));
        }

        /// <summary>
        /// Raised when the expander is expanded
        /// </summary>
        public event RoutedEventHandler AnimatedExpand
        {
            add { AddHandler(AnimatedExpandEvent, value); }
            remove { RemoveHandler(AnimatedExpandEvent, value); }
        }

        /// <summary>
        /// Raised when the expander is collapsed
        /// </summary>
        public event RoutedEventHandler AnimatedCollapse
        {
            add { AddHandler(AnimatedCollapseEvent, value); }
            remove { RemoveHandler(AnimatedCollapseEvent, value); }
        }


    }
}
