/*
 * Tracks the subsystem selected in the subsystem context and notifies the view again when that
 * subsystem's processor list changes. A selection event sets the property, and its setter moves
 * the collection listener from the old subsystem to the new one before raising the change.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Specialized;

namespace Belridor.Gulliver.QuantumResi.Design
{
	public class SubsystemAssignedItemsViewModel : ViewModelBase
	{
		private ProcessorSystemModelView selectedProcessorSystemModelView;
		public ProcessorSystemModelView SelectedProcessorSystemModelView
		{
			get
			{
				return selectedProcessorSystemModelView;
			}
			private set
			{
				if (this.selectedProcessorSystemModelView != value)
				{
					if (this.selectedProcessorSystemModelView != null)
					{
						this.RemoveCollectionChangeListener(this.selectedProcessorSystemModelView.ProcessorModelViewCollection, this.ProcessorModelViewCollection_CollectionChanged);
					}

					this.selectedProcessorSystemModelView = value;

					if (this.selectedProcessorSystemModelView != null)
					{
						this.AddCollectionChangeListener(this.selectedProcessorSystemModelView.ProcessorModelViewCollection, this.ProcessorModelViewCollection_CollectionChanged);
					}

					this.RaisePropertyChangedEvent(nameof(SelectedProcessorSystemModelView));
				}
			}
		}

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			// Only selections made in the subsystem context whose data is a
			// ProcessorSystemModelView reach the handler, so the cast in
			// SetSelectedProcessorSystem holds.
			this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.SetSelectedProcessorSystem, (args) =>
			{
				return args.UIContext == QuantumResiUIContext.Subsystem && args.Data is ProcessorSystemModelView;
			}, false);
		}

		private void SetSelectedProcessorSystem(UIEventArgs args)
		{
			this.SelectedProcessorSystemModelView = (ProcessorSystemModelView)args.Data;
		}

		private void ProcessorModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
		{
			// Notifies only when the removed processor was not the last one: with three
			// processors, removing index 1 leaves Count 2, unequal to 1, so it notifies; removing
			// index 2 leaves Count 2, equal to 2, so it does not.
			if (eventArgs.Value.Action == NotifyCollectionChangedAction.Remove
				&& this.selectedProcessorSystemModelView.ProcessorModelViewCollection.Count != eventArgs.Value.OldStartingIndex)
			{
				// When a processor is removed we need to ensure the empty processor panels don't show up if the column doesn't contain all processors
				RaisePropertyChangedEvent(nameof(SelectedProcessorSystemModelView));
			}
		}
	}
}
