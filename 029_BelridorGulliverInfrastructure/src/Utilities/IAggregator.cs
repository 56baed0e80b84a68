/*
 * An aggregator that raises PropertyChanged under PropertyName when its aggregated value changes, and
 * its typed form. Absent from the first commit; written from Aggregator, which implements it, and from
 * DescendentAggregator, which observes it.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public interface IAggregator : INotifyPropertyChanged
    {
        string PropertyName { get; }
    }

    public interface IAggregator<A> : IAggregator
    {
        A AggregatedValue { get; }
    }
}
