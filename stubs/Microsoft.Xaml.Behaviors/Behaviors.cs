/*
 * Stand-in for the XAML behaviours library Microsoft.Xaml.Behaviors.Wpf (not served here), written
 * from the members that 046 calls and the triggers 047's xaml names. A behaviour is attached to one
 * element (OnAttached) and detached from it (OnDetaching); a trigger is attached the same way and runs
 * its actions (InvokeActions); an action does its work in Invoke. Interaction.GetBehaviors and
 * GetTriggers give an element's own collections, made on first use: adding to one attaches the item
 * to that element, removing it detaches it. Behaviours, triggers, actions and their collections are
 * freezables held by the element, so bindings inside them see the element's data context.
 * EventTrigger runs its actions when the element raises the named event; InvokeCommandAction runs
 * its command when it may.
 */
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Something that is attached to one element at a time.</summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }

    public abstract class Behavior : Animatable, IAttachedObject
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        public DependencyObject AssociatedObject => associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == associatedObject)
            {
                return;
            }
            if (associatedObject != null)
            {
                throw new InvalidOperationException("The behavior is already attached to another element.");
            }
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException($"{GetType().Name} can be attached only to a {associatedType.Name}.");
            }
            associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (associatedObject != null)
            {
                OnDetaching();
            }
            associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>A collection whose items are attached to what the collection is attached to.</summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject where T : DependencyObject, IAttachedObject
    {
        private DependencyObject associatedObject;
        private List<T> attached = new();

        internal AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject => associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            associatedObject = dependencyObject;
            foreach (T item in this)
            {
                item.Attach(dependencyObject);
            }
        }

        public void Detach()
        {
            foreach (T item in this)
            {
                item.Detach();
            }
            associatedObject = null;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (T removed in attached.Except(this).ToList())
            {
                removed.Detach();
            }
            if (associatedObject != null)
            {
                foreach (T added in this.Except(attached).ToList())
                {
                    added.Attach(associatedObject);
                }
            }
            attached = this.ToList();
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType(), true);
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
        internal BehaviorCollection()
        {
        }
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        internal TriggerCollection()
        {
        }
    }

    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        internal TriggerActionCollection()
        {
        }
    }

    /// <summary>Runs its actions, on the element it is attached to, when its condition is met.</summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : Animatable, IAttachedObject
    {
        private DependencyObject associatedObject;

        protected TriggerBase()
        {
            Actions = new TriggerActionCollection();
        }

        public TriggerActionCollection Actions { get; }

        public DependencyObject AssociatedObject => associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (associatedObject != null && dependencyObject != associatedObject)
            {
                throw new InvalidOperationException("The trigger is already attached to another element.");
            }
            associatedObject = dependencyObject;
            Actions.Attach(this);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            Actions.Detach();
            associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    /// <summary>Runs its actions each time the element raises the event named EventName.</summary>
    public class EventTrigger : TriggerBase
    {
        private Delegate handler;
        private EventInfo hookedEvent;

        public string EventName { get; set; } = "Loaded";

        protected override void OnAttached()
        {
            // Only the attached element's own events are looked up in this stub, unlike the
            // library's EventTrigger, which can also listen on an element given by SourceObject or
            // SourceName.
            hookedEvent = AssociatedObject?.GetType().GetEvent(EventName)
                ?? throw new ArgumentException($"{AssociatedObject?.GetType().Name} has no event named {EventName}.");
            MethodInfo onEvent = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);
            handler = Delegate.CreateDelegate(hookedEvent.EventHandlerType, this, onEvent);
            hookedEvent.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            hookedEvent?.RemoveEventHandler(AssociatedObject, handler);
            hookedEvent = null;
        }

        private void OnEvent(object sender, EventArgs e) => InvokeActions(e);
    }

    /// <summary>One piece of work that a trigger runs; its element is the trigger's element.</summary>
    public abstract class TriggerAction : Animatable, IAttachedObject
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal TriggerAction(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        /// <summary>
        /// IsEnabled is a plain property in this stub, so it cannot be bound or animated, unlike
        /// the library, where it is a dependency property.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        public DependencyObject AssociatedObject => associatedObject;

        /// <summary>Takes the trigger it belongs to, and works on the trigger's element.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            // Attaching to a second element simply replaces the first in this stub, unlike the
            // library, which throws when a trigger action is hosted more than once.
            DependencyObject element = dependencyObject is TriggerBase trigger ? trigger.AssociatedObject : dependencyObject;
            if (element != null && !associatedType.IsInstanceOfType(element))
            {
                throw new InvalidOperationException($"{GetType().Name} can be attached only to a {associatedType.Name}.");
            }
            associatedObject = element;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            associatedObject = null;
        }

        internal void CallInvoke(object parameter)
        {
            if (IsEnabled)
            {
                Invoke(parameter);
            }
        }

        protected abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected TriggerAction() : base(typeof(T))
        {
        }

        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>An action that works on a target element: the one set as TargetObject, else its own element.</summary>
    public abstract class TargetedTriggerAction<T> : TriggerAction<DependencyObject> where T : class
    {
        /// <summary>
        /// TargetObject is a plain property with no TargetName beside it in this stub, so it cannot
        /// be bound and no target is found by name, unlike the library, where both are dependency
        /// properties.
        /// </summary>
        public object TargetObject { get; set; }

        protected T Target => (TargetObject ?? AssociatedObject) as T;
    }

    /// <summary>Runs Command with CommandParameter when the command may run.</summary>
    public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(InvokeCommandAction), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(InvokeCommandAction), new PropertyMetadata(null));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// The parameter handed in by the trigger, such as the event's args, is ignored in this
        /// stub, unlike the library, which passes it to the command when PassEventArgsToCommand is
        /// set.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            ICommand command = Command;
            if (AssociatedObject != null && command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj.GetValue(BehaviorsProperty) is not BehaviorCollection behaviors)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            if (obj.GetValue(TriggersProperty) is not TriggerCollection triggers)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
                triggers.Attach(obj);
            }
            return triggers;
        }
    }
}
