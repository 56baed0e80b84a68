/*
 * Stores one value of type T per UIContext for a single property of a
 * NotifiableDependencyObjectBase, and tells that owner the property changed whenever an entry is
 * added or actually changes. Every write goes through UpdateContextualValueMap. That method
 * ignores a null context and skips values equal under EqualityComparer<T>.Default; otherwise it
 * updates or adds the entry and then notifies.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class ContextualValue<T>  
    {
        #region INSTANCE_FIELDS
        private readonly string propertyName;
        private NotifiableDependencyObjectBase notifiableObject;
        private readonly IDictionary<UIContext, T> valuesMap;
        #endregion
        public ContextualValue(NotifiableDependencyObjectBase notifiableDependencyObject, string property)
        {
            valuesMap = new Dictionary<UIContext, T>();
            notifiableObject = notifiableDependencyObject;
            this.propertyName = property;

        }
        #region CONSTRUCTORS
        /// <summary>
        /// The initial entry is added directly, so constructing with a value raises no change
        /// notification.
        /// </summary>
        public ContextualValue(NotifiableDependencyObjectBase notifiableDependencyObject, string property,
                               UIContext uiContext, T value) : this(notifiableDependencyObject, property)
        {
            valuesMap.Add(uiContext, value);
        }
        #endregion
        #region PUBLIC_METHODS
        public T this[UIContext uiContext]
        {
            // Reading a context that was never set throws KeyNotFoundException; use TryGet or
            // ContainsContext when the entry may be missing.
            get => valuesMap[uiContext];
            set => UpdateContextualValueMap(uiContext, value);
        }

        /// <summary>
        /// Copies each entry of the other instance through the same update path, so one
        /// notification is raised per added or changed entry; entries that exist only here are
        /// kept.
        /// </summary>
        public void Set(ContextualValue<T> contextualValue)
        {
            // Do not copy arguments upon null object with override to the instance
            if (contextualValue != null)
            {
                foreach (var uiContext in contextualValue.valuesMap.Keys)
                {
                    UpdateContextualValueMap(uiContext, contextualValue[uiContext]);
                }
            }
        }

        public bool ContainsContext(UIContext uiContext)
        {
            return valuesMap.ContainsKey(uiContext);
        }

        public bool ContainsValue(T value)
        {
            return valuesMap.Values.Contains(value);
        }

        public T TryGet(UIContext uiContext, T otherwise)
        {
            // Example: with only Design set, TryGet(Programming, x) returns x.
            if (!valuesMap.TryGetValue(uiContext, out var value)) return otherwise;
            return value;
        }
        #endregion
        private bool UpdateContextualValueMap(UIContext context, T value)
        {
            // The indexer setter discards this result, so assigning to a null context silently
            // does nothing.
            if (context == null) return false;
            // update the value if the passed context is contained else add the context 
            if (ContainsContext(context))
            {
                if (!EqualityComparer<T>.Default.Equals(this[context], value))
                {
                    UpdateContextualValueForUIContext(context, value);
                }
            }
            else
            {
                AddContextValue(context, value);
            }
            return true;
        }
        private void UpdateContextualValueForUIContext(UIContext context, T value)
        {
            valuesMap[context] = value;
            ContextualValueChanged();
        }
        private void AddContextValue(UIContext context, T value)
        {
            valuesMap.Add(context, value);
            ContextualValueChanged();
        }
        protected virtual void ContextualValueChanged()
        {
            notifiableObject.OnPropertyChanged(propertyName);
        }
    }
}
