/*
 * Base for a view registry tied to a Unity container. The constructor stores the container, lets
 * subclasses configure it, then calls RegisterViews to fill a table keyed by view type and view
 * name. Lookups without a name use the type's simple name.
 */
using Unity;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    public abstract class ApplicationContext
    {
        protected readonly IUnityContainer Container;

        protected readonly IDictionary<Type, IDictionary<string, UIContext>> RegisteredViews =
            new Dictionary<Type, IDictionary<string, UIContext>>();

        /// <summary>
        /// Both calls are virtual and run before any subclass constructor body, so overrides may
        /// use Container and RegisteredViews but not fields the subclass sets.
        /// </summary>
        protected ApplicationContext(IUnityContainer container)
        {
            Container = container;
            ConfigureContainer();
            RegisterViews();
        }

        protected virtual void ConfigureContainer()
        {
        }

        protected abstract void RegisterViews();

        protected void RegisterView(Type type, UIContext uiContext)
        {
            this.RegisterView(type, type.Name, uiContext);
        }

        /// <summary>
        /// Registering the same type and name again replaces the earlier UIContext instead of
        /// adding a second entry.
        /// </summary>
        protected void RegisterView(Type type, string viewName, UIContext uiContext)
        {
            if (!this.RegisteredViews.ContainsKey(type))
            {
                this.RegisteredViews.Add(type, new Dictionary<string, UIContext>());
            }
            var viewsForType = this.RegisteredViews[type];
            if (!viewsForType.ContainsKey(viewName))
            {
                viewsForType.Add(viewName, null);
            }
            viewsForType[viewName] = uiContext;
        }

        public abstract object Resolve(Type type);

        public abstract IView GetView(Type viewType, string viewName);

        public IView GetView(Type viewType)
        {
            return this.GetView(viewType, viewType.Name);
        }

        /// <summary>
        /// True once the type has any registration, whatever its names.
        /// </summary>
        public bool DoesViewRegistered(Type viewType)
        {
            return RegisteredViews.Keys.Any(key => key == viewType);
        }
    }
}
