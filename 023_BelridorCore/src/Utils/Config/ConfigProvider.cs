/*
 * Reads typed settings from the application's appSettings, with a fallback value when a key is
 * absent or empty.
 */
namespace Belridor.Core.Utils.Config
{
    using System;
    using System.Configuration;

    public class ConfigProvider
    {
        internal T GetProperty<T>(string propertyName, T defaultValue = default(T))
        {
            var property = this.GetPropertyFromConfiguration(propertyName);

            // For example "30" with T int gives 30; text that cannot convert makes ChangeType
            // throw.
            return string.IsNullOrEmpty(property)
                       ? defaultValue
                       : (T)Convert.ChangeType(property, typeof(T));
        }

        protected virtual string GetPropertyFromConfiguration(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
