/*
 * Tests UIEventMessenger's own subscriptions to property and collection changes, and CachedEvent
 * on Prism's EventAggregator. Each test builds its own messenger or aggregator, so no state is
 * shared between tests. Property subscriptions reject duplicates, a collection subscription is
 * replaced rather than added, and UnsubscribeAll detaches both kinds. A cached event holds
 * payloads published before any subscriber and hands them over on subscribe; payloads that the
 * filter refuses are dropped.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Practices.Composite.Events;
using Xunit;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;

// Delivering a published UI event passes through UIEventMessenger.ExecuteAction, whose UI-thread
// branch names WPF's dispatcher types, so publish and subscribe of UI events run only on Windows;
// the change subscriptions that the messenger keeps itself, and the Prism events, run anywhere.
public class EventTests
{
    private sealed class Source : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void Change(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    public sealed class Announcement : CachedEvent<string>
    {
    }

    /// <summary>
    /// Each test gets its own messenger over a strong-reference messenger.
    /// </summary>
    private static UIEventMessenger NewMessenger() => new(new StrongReferenceMessenger(), null);

    [Fact]
    public void PropertyChangesReachTheRecipientUntilItUnsubscribes()
    {
        var messenger = NewMessenger();
        var source = new Source();
        object recipient = new();
        var names = new List<string>();
        Action<PropertyChangeEventArgs> action = e => names.Add(e.Value.PropertyName);

        messenger.SubscribeToPropertyChange(recipient, source, action);
        source.Change("Level");
        // A second subscription with the same recipient, source and action throws.
        Assert.Throws<InvalidOperationException>(() => messenger.SubscribeToPropertyChange(recipient, source, action));
        messenger.UnsubscribeFromPropertyChange(recipient, source, action);
        // This change comes after the unsubscribe, so Name is never recorded.
        source.Change("Name");

        Assert.Equal(new[] { "Level" }, names);
        // A null source throws ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => messenger.SubscribeToPropertyChange(recipient, null, action));
    }

    [Fact]
    public void ACollectionSubscriptionIsReplacedAndUnsubscribeAllDetachesEverything()
    {
        var messenger = NewMessenger();
        var items = new ObservableCollection<int>();
        var source = new Source();
        object recipient = new();
        int collectionCalls = 0, propertyCalls = 0;
        Action<CollectionChangeEventArgs> onCollection = e => { Assert.Same(items, e.Sender); collectionCalls++; };

        messenger.SubscribeToCollectionChange(recipient, items, onCollection);
        // The repeat replaces the first subscription, so one Add still makes one call.
        messenger.SubscribeToCollectionChange(recipient, items, onCollection);
        messenger.SubscribeToPropertyChange(recipient, source, _ => propertyCalls++);
        items.Add(1);
        source.Change("X");
        // This detaches the collection and property subscriptions together, so neither counter
        // moves after it.
        messenger.UnsubscribeAll(recipient);
        items.Add(2);
        source.Change("X");

        Assert.Equal(1, collectionCalls);
        Assert.Equal(1, propertyCalls);
    }

    [Fact]
    public void ACachedEventKeepsPayloadsUntilItHasASubscriber()
    {
        var aggregator = new EventAggregator();
        var announcement = aggregator.GetEvent<Announcement>();
        announcement.Publish("first");
        announcement.Publish("second");
        var received = new List<string>();

        // GetEvent returns the same event object. Subscribing replays first and second, then third
        // arrives live.
        SubscriptionToken token = aggregator.GetEvent<Announcement>().Subscribe(received.Add, ThreadOption.PublisherThread, true, null);
        announcement.Publish("third");
        announcement.Unsubscribe(token);
        // This is published after the unsubscribe, so it is neither delivered nor replayed.
        announcement.Publish("fourth");

        Assert.Equal(new[] { "first", "second", "third" }, received);
    }

    [Fact]
    public void ACachedPayloadThatTheFilterRefusesIsDroppedAllTheSame()
    {
        var announcement = new EventAggregator().GetEvent<Announcement>();
        announcement.Publish("skip me");
        announcement.Publish("keep");
        var received = new List<string>();

        // When the subscription takes the cache, "skip me" fails the filter and is dropped.
        announcement.Subscribe(received.Add, ThreadOption.PublisherThread, true, payload => payload == "keep");
        // Flush after subscribing does not bring the dropped payload back.
        announcement.Flush();

        Assert.Equal(new[] { "keep" }, received);
    }
}
