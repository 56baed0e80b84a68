/*
 * Gives each derived container type exactly one lazily created instance, plus an Autofac
 * container. The container is filled either by the derived type's own RegisterServices or from a
 * caller-supplied map of ready objects. The derived type names itself as T, so Instance returns
 * the derived type and each T gets its own static instance. Init or RegisterInstances must run
 * before anything resolves from the container. Each of them builds a new container and stores it
 * over the old one, and TearDown disposes whichever container is current.
 */
using System;
using System.Collections.Generic;
using Autofac;

namespace Belridor.Gulliver.Infrastructure.Container
{
    /// <summary>
    /// Base class for singleton container.
    /// </summary>
    /// <typeparam name="T">The type of the singleton container.</typeparam>
    public abstract class BaseSingletonContainer<T> where T : BaseSingletonContainer<T>, new()
    {
        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>The singleton instance.</value>
        public static T Instance
        {
            get
            {
                // Lazy<T> in its default mode creates the instance once, on first access, even
                // when several threads read Instance at the same time.
                return instance.Value;
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Init()
        {
            var builder = new ContainerBuilder();
            RegisterServices(builder);
            // This replaces any container built by an earlier Init or RegisterInstances call.
            container = builder.Build();
        }

        /// <summary>
        /// Registers the instance items with the singleton container.
        /// </summary>
        /// <param name="instanceItems">The instance items.</param>
        public void RegisterInstances(Dictionary<Type, object> instanceItems)
        {
            var builder = new ContainerBuilder();
            // A null map is allowed and yields an empty container, from which every resolve fails.
            if (instanceItems != null)
            {
                foreach (var keyValuePair in instanceItems)
                {
                    // Each object is registered under the type given by its key. Registrations
                    // from RegisterServices are not included, because this builder is separate.
                    builder.RegisterInstance(keyValuePair.Value).As(keyValuePair.Key);
                }
            }

            container = builder.Build();
        }

        /// <summary>
        /// Tear down all the registration which were registered with
        /// the singleton container.
        /// </summary>
        public virtual void TearDown()
        {
            // Does nothing when no container has been built yet. Afterwards the field still refers
            // to the disposed container.
            container?.Dispose();
        }

        /// <summary>
        /// Register the services which the singleton class will provide. For derived class.
        /// </summary>
        /// <param name="builder">A ContainerBuilder of autofac.</param>
        protected abstract void RegisterServices(ContainerBuilder builder);

        /// <summary>
        /// Protected constructor as it is a singleton class.
        /// </summary>
        protected BaseSingletonContainer()
        {
        }

        /// <summary>
        /// Singleton lazy instance of the generic singleton class.
        /// </summary>
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        /// <summary>
        /// The autofac container.
        /// </summary>
        protected IContainer container;
    }
}
