/*
 * Contract for the central UI event hub. Publishers post args typed by a UIEventBase subclass.
 * Subscribers register per recipient with an optional filter, an optional token and optional
 * UI-thread delivery. Recipients can be removed per event, per token or all at once. It also
 * relays property and collection change notifications from a source to a recipient.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.UIFramework.WpfCore.Events
{
	/// <summary>
	/// Central communication point for UI Events
	/// </summary>
	public interface IUIEventMessenger
	{
		/// <summary>
		/// This is the untokened publish; the tokened overload lets subscribers limit themselves to
		/// one token, such as an instance id.
		/// </summary>
		void PublishEvent<TEventType, TArgs>(TArgs args) where TEventType : UIEventBase<TArgs> where TArgs : EventArgs;

		/// <summary>
		/// This method posts new event args associated with the given event.  It is equivalent to doing a GetEvent and a Raise operation.
		/// </summary>
		/// <typeparam name="TEventType"></typeparam>
		/// <typeparam name="TArgs"></typeparam>
		/// <typeparam name="TToken"></typeparam>
		/// <param name="args">A reference to this specific event instance.  This can be used to check whether or not a registration is only interested in this event.</param>
		/// <param name="token">The unique event token.  The registrations can use this, e.g., an instanceId, to only accept events which match a certain token.</param>
		void PublishEvent<TEventType, TArgs, TToken>(TArgs args, TToken token)
			where TEventType : UIEventBase<TArgs>
			where TArgs : EventArgs
			where TToken : IEquatable<TToken>;

		/// <summary>
		/// The filter, when given, is a predicate on the args checked for this subscription.
		/// runOnUIThread requests delivery on the UI thread. The recipient object is the key later
		/// used to unsubscribe.
		/// </summary>
		void SubscribeToEvent<TEventType, TArgs>(object recipient, Action<TArgs> action, Predicate<TArgs> filter = null, bool runOnUIThread = false)
			where TEventType : UIEventBase<TArgs>
			where TArgs : EventArgs;

		/// <summary>
		/// This subscriber receives only events published with a matching token, and tokens are
		/// compared through IEquatable. It must be removed with the tokened Unsubscribe overload
		/// and the same token.
		/// </summary>
		void SubscribeToEvent<TEventType, TArgs, TToken>(object recipient, Action<TArgs> action, TToken token, Predicate<TArgs> filter = null, bool runOnUIThread = false)
			where TEventType : UIEventBase<TArgs>
			where TArgs : EventArgs
			where TToken : IEquatable<TToken>;

		/// <summary>
		/// Unsubscribes the specified subscriber to the event.
		/// </summary>
		/// <typeparam name="TEventType"></typeparam>
		/// <typeparam name="TArgs"></typeparam>
		/// <param name="recipient">The subscriber to unsubscribe from the event</param>
		void UnsubscribeToEvent<TEventType, TArgs>(object recipient)
			where TEventType : UIEventBase<TArgs>
			where TArgs : EventArgs;

		/// <summary>
		/// Unsubscribes the specified subscriber to the event using a specific unique token and subscriber
		/// </summary>
		/// <typeparam name="TEventType"></typeparam>
		/// <typeparam name="TArgs"></typeparam>
		/// <typeparam name="TToken"></typeparam>
		/// <param name="recipient">The subscriber to unsubscribe from the event</param>
		/// <param name="token">The unique token to unsubscribe from</param>
		void UnsubscribeToEvent<TEventType, TArgs, TToken>(object recipient, TToken token)
			where TEventType : UIEventBase<TArgs> where TToken : IEquatable<TToken>;
		/// <summary>
		/// Removes every subscription held for the recipient, across all event types and tokens.
		/// </summary>
		void UnsubscribeAll(object recipient);
		/// <summary>
		/// Resets the messenger as a whole rather than one recipient.
		/// </summary>
		void Reset();


		/// <summary>
		///  Subscribes a recipient to property change events with the source
		/// </summary>
		/// <param name="recipient"></param>
		/// <param name="source"></param>
		/// <param name="action"></param>
		void SubscribeToPropertyChange(object recipient, INotifyPropertyChanged source, Action<PropertyChangeEventArgs> action);
		/// <summary>
		///  Unsubscribes a recipient from property change events with the source
		/// </summary>
		/// <param name="recipient"></param>
		/// <param name="source"></param>
		/// <param name="action"></param>
		void UnsubscribeFromPropertyChange(object recipient, INotifyPropertyChanged source, Action<PropertyChangeEventArgs> action);

		/// <summary>
		///  Subscribes a recipient to collection change events with the source
		/// </summary>
		/// <param name="recipient"></param>
		/// <param name="source"></param>
		/// <param name="action"></param>
		void SubscribeToCollectionChange(object recipient, INotifyCollectionChanged source, Action<CollectionChangeEventArgs> action);
		/// <summary>
		///  Unsubscribes a recipient from collection change events with the source
		/// </summary>
		/// <param name="recipient"></param>
		/// <param name="source"></param>
		/// <param name="action"></param>
		void UnsubscribeFromCollectionChange(object recipient, INotifyCollectionChanged source, Action<CollectionChangeEventArgs> action);
	}
}
