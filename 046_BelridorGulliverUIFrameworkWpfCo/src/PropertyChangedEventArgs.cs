using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Custom property change event argument built up of PropertyChangedEventArgs for
    /// wrapping an observable object and aggregating change events from an object
    /// property.
    /// </summary>
    public class PropertyChangeEventArgs : ModelEventArgs<PropertyChangedEventArgs>
    {
        /// <summary>
        /// Constructs a new custom property change event with the caller and event arguments that triggered this event.
        /// </summary>
        /// <param name="sender"> The object of the event.</param>
        /// <param name="args"> Event arguments of the event desired to be aggregated. </param>
        public PropertyChangeEventArgs(object sender, PropertyChangedEventArgs args)
            : base(sender, args)
        {
        }
    }

    /// <summary>
    /// Custom collection change event argument built up of NotifyCollectionChangedEventArgs for
    /// wrapping a collection of observable objects and aggregating change events from an object
    /// collection function.
    /// </summary>
    public class CollectionChangeEventArgs : ModelEventArgs<NotifyCollectionChangedEventArgs>
    {
        /// <summary>
        /// Constructs a new custom collection change event with the caller and event arguments that triggered this event.
        /// </summary>
        /// <param name="sender"> The object of the event.</param>
        /// <param name="args"> Event arguments of the event desired to be aggregated. </param>
        public CollectionChangeEventArgs(object sender, NotifyCollectionChangedEventArgs args)
            : base (sender, args)
        {
        }
    }
}
