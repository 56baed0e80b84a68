/*
 * Gives one shared place for lookups: typed object requests go to an ApplicationContext, and named
 * property requests go to a ConfigProvider that the constructor creates.
 */
namespace Belridor.Services.Core.Infrastructure.Config {
    using System;

    using Belridor.Core.Utils.Config;
    using Belridor.Services.Core.Infrastructure.Utils;

    public class ServiceLocator : Singleton<ServiceLocator> {
        private ServiceLocator() {
            ConfigProvider = new ConfigProvider();
        }

        public T Get<T>() where T : class => ApplicationContext.Get<T>();

        public object Get(Type objectType) => ApplicationContext.Get(objectType);

        /// <summary>
        /// Both Get overloads dereference this, so it must be assigned inside the assembly before
        /// any object lookup.
        /// </summary>
        public ApplicationContext ApplicationContext { get; internal set; }

        public ConfigProvider ConfigProvider { private get; set; }

        public string GetProperty(string propertyName) => GetProperty<string>(propertyName, null);

        /// <summary>
        /// The default is passed through to ConfigProvider, which decides when to use it.
        /// </summary>
        public T GetProperty<T>(string propertyName, T defaultValue = default) => ConfigProvider.GetProperty(propertyName, defaultValue);
    }
}
