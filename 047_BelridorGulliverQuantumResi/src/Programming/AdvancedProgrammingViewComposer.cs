/*
 * Turns selection events raised in this composer's own UI context into three abstract hooks that
 * subclasses implement: a programming-model change, a trigger selection and a trigger deselection.
 * When a programming model is selected, a cached tri-state flag is updated, and the change hook
 * fires only when that flag actually changes. The subscriptions are added in
 * ConfigureEventSubscriptions after the base ones.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.QuantumResi.Common;
 
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public abstract class AdvancedProgrammingViewComposer<IViewType> : CompositeViewComposer<IViewType> where IViewType : UIFramework.WpfCore.IView
    {
        // stores whether the advanced conditional programming model is currently selected.
        private bool? isAdvancedConditionalProgrammingSelected = null;

        protected abstract void OnTriggerSelected();

        protected abstract void OnTriggerDESelected();

        protected abstract void OnProgrammingModelChanged(bool isAdvancedConditionalProgrammingSelected);

        protected AdvancedProgrammingViewComposer(IViewModel viewModel)
            : base(viewModel)
        {            
        }
        
        protected override void ConfigureEventSubscriptions()
        {
            // The base is called first so its subscriptions stay in place alongside these.
            base.ConfigureEventSubscriptions();

            // subscribe for programming model and trigger selection changes.
            EventMessenger.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                this,
                OnObjectSelected,
                args => ((UIEventArgs<object>)args).UIContext == this.UIContext,
                false);

            // Unlike the selection filter, this one already checks that the data is a trigger, so
            // the handler needs no type test.
            EventMessenger.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
                this,
                OnTriggerDeSelected,
                args => ((UIEventArgs<object>)args).UIContext == this.UIContext && ((UIEventArgs<object>)args).Data is TriggerModelView,
                false);
        }

        protected virtual void OnObjectSelected(UIEventArgs args)
        {
            // The selection filter checks only the context, so the data type is sorted here. Data
            // that is neither a programming model nor a trigger is ignored.
            ProgrammingModelView programmingModelItem = ((UIEventArgs<object>)args).Data as ProgrammingModelView;
            if (programmingModelItem != null)
            {
                // For example, a model whose type is AdvancedConditional passes true, and any
                // other model type passes false.
                IsAdvancedConditionalProgrammingSelected(programmingModelItem.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel);
            }
            else if (((UIEventArgs<object>)args).Data is TriggerModelView)
            {
                OnTriggerSelected(args);
            }
        }
        /// <summary>
        /// Adapts the event callback to the parameterless hook; the arguments are not used.
        /// </summary>
        private void OnTriggerSelected(UIEventArgs args)
        {
            this.OnTriggerSelected();
        }

        private void OnTriggerDeSelected(UIEventArgs args)
        {
            this.OnTriggerDESelected();
        }

        protected void IsAdvancedConditionalProgrammingSelected(bool isAdvancedConditionalProgrammingSelected)
        {
            // Comparing a nullable value with a bool makes null differ from both true and false.
            // Selecting an advanced model twice raises the hook only once.
            if (this.isAdvancedConditionalProgrammingSelected != isAdvancedConditionalProgrammingSelected)
            {
                this.isAdvancedConditionalProgrammingSelected = isAdvancedConditionalProgrammingSelected;
                OnProgrammingModelChanged(isAdvancedConditionalProgrammingSelected);
            }
        }
    }
}
