/*
 * Gives derived view models hooks that run only when a ProcessorSystemModelView is selected or
 * deselected at application scope. ConfigureEventSubscriptions routes every ObjectSelectedEvent
 * and ObjectDeSelectedEvent to two filters. The filters drop events from other contexts or with
 * other data, and pass the rest to the empty OnProcessorSystemSelected and
 * OnProcessorSystemDeSelected overrides.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// View derived from this class will be automatically aware of current Processor System.
    /// </summary>
    public abstract class ProcessorSystemAwareViewModelBase : WhereProgrammedAwareViewModelBase
    {
        /// <summary>
        /// Override to perform action when Processor System object is selected in application level.
        /// </summary>
        protected virtual void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Both conditions must hold, so a ProcessorSystemModelView selected in a
            // non-application context never reaches OnProcessorSystemSelected, and neither does
            // any other object selected at application scope.
            if (eventArguments.UIContext == UIContext.Application && eventArguments.Data is ProcessorSystemModelView)
            {
                OnProcessorSystemSelected(eventArguments);
            }
        }

        /// <summary>
        /// Override to perform action when Processor System object is deselected in application level.
        /// </summary>
        protected virtual void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            if (eventArguments.UIContext == UIContext.Application && eventArguments.Data is ProcessorSystemModelView)
            {
                OnProcessorSystemDeSelected(eventArguments);
            }
        }

        /// <summary>
        /// Override to perform action when Processor System is selected in application level.
        /// </summary>
        protected virtual void OnProcessorSystemSelected(UIEventArgs eventArguments)
        { }

        /// <summary>
        /// Override to perform action when Processor System is deselected in application level.
        /// </summary>
        protected virtual void OnProcessorSystemDeSelected(UIEventArgs eventArguments)
        { }

        protected override void ConfigureEventSubscriptions()
        {
            // Keeps the base class subscriptions; an override of this method that skipped this
            // call would lose them.
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnObjectDeSelected);
        }
    }
}
