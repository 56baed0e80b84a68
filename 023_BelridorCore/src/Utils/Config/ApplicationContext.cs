/*
 * Abstract base for service container setup: its constructor registers the instance with the
 * ServiceLocator singleton, creates a SimpleInjector container, lets the subclass register
 * components through the virtual Configure, and then verifies the container. Consumers resolve
 * components through Get.
 */
using System;
using Belridor.Services.Core.Infrastructure.Config;
using Belridor.Services.Core.Infrastructure.Utils;
using SimpleInjector;

namespace Belridor.Core.Utils.Config
{
    /// <summary>
    /// Common ApplicationContext for configuring the ioc service container.
    /// </summary>
    public abstract class ApplicationContext : IConfigurator
    {
        /// <summary> The container. </summary>
        private readonly Container container;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationContext"/> class.
        /// </summary>
        public ApplicationContext()
        {
            // We can't be static as then we cant have marker classes for separate contexts
            Singleton<ServiceLocator>.Instance.ApplicationContext = this;

            // Setup the container, abstract core and subclasses can register their componenets.
            this.container = new Container();

            // Configure runs from the base constructor, so a subclass's constructor body has not
            // run yet; its Configure can rely only on field initializers.
            this.Configure(this.container);

            // Verify the configuration
            this.container.Verify();
        }

        /// <summary>
        /// Configures the Generic Application Context
        /// </summary>
        /// <param name="container"></param>
        public virtual void Configure(Container container)
        {
        }

        /// <summary>
        /// Get an instance from the container of the generic type param
        /// </summary>
        /// <typeparam name="T">The type to get an instance from the container of</typeparam>
        /// <returns>Instance of the type from the container</returns>
        public T Get<T>()
            where T : class
        {
            return this.container.GetInstance<T>();
        }

        public object Get(Type objectType)
        {
            // Throws SimpleInjector's ActivationException when the type cannot be resolved from
            // the registrations made in Configure.
            return this.container.GetInstance(objectType);
        }

        protected string LoggerName
        {
            get
            {
                // The concrete subclass's full type name, so each context gets its own name.
                return this.GetType().FullName;
            }
        }
    }
}
