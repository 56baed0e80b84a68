/*
 * Copies values from a product translator's response onto domain objects.
 * SetPropertiesFromTranslatorResponse checks its inputs and asks the derived class which objects
 * and property maps make up the domain object. For each map it sets only the keys the response
 * also contains. Each value is matched to a public instance property by name, converted from text
 * to that property's type and assigned by reflection. Missing or read-only properties, empty or
 * unconvertible values and setter failures are skipped or logged. CombineProperties flattens
 * per-source maps into one, keeping the first value for each name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Adapters
{
    [BelridorLogging]
    public abstract class PolarisProductTranslatorAdapterBase : IPolarisProductTranslatorAdapter
    {
        #region Properties

        private static ILogger<PolarisProductTranslatorAdapterBase> Log
        {
            // A single static logger, shared by the static CombineProperties and the instance
            // methods.
            get { return BelridorLogging<PolarisProductTranslatorAdapterBase>.Log; }
        }

        #endregion

        #region Constructors

        protected PolarisProductTranslatorAdapterBase()
        {
        }

        #endregion

        #region Public methods

        public abstract Dictionary<string, string> FetchProperties(DomainObjectBase domainObject);

        public abstract Dictionary<DomainObjectBase, Dictionary<string, string>> FetchPropertiesBySource(DomainObjectBase domainObject);

        public virtual void SetPropertiesFromTranslatorResponse(DomainObjectBase domainObject, Dictionary<string, string> configuredProperties)
        {
            if (!ValidateArguments(domainObject, configuredProperties))
                return;

            // Only the keys of each source map matter here; their values are never used when
            // setting.
            foreach (KeyValuePair<DomainObjectBase, Dictionary<string, string>> entry in FetchPropertiesBySource(domainObject))
            {
                SetPropertiesOnObject(entry.Key, entry.Value, configuredProperties);
            }
        }

        public static Dictionary<string, string> CombineProperties(Dictionary<DomainObjectBase, Dictionary<string, string>> propertiesBySource)
        {
            if (propertiesBySource == null)
            {
                Log.LogInformation("Cannot combine properties from null dictionary");
                return new Dictionary<string, string>();
            }

            Dictionary<string, string> combinedProperties = new Dictionary<string, string>();
            foreach (KeyValuePair<DomainObjectBase, Dictionary<string, string>> source in propertiesBySource)
            {
                foreach (KeyValuePair<string, string> property in source.Value)
                {
                    // TryAdd keeps the first value seen for a name, so when two sources share a
                    // key the one enumerated first wins. For example, A{Color:red} followed by
                    // B{Color:blue} gives Color=red.
                    combinedProperties.TryAdd(property.Key, property.Value);
                }
            }
            return combinedProperties;
        }

        #endregion

        #region Protected methods

        protected virtual void SetPropertiesOnObject(DomainObjectBase targetObject, Dictionary<string, string> properties, Dictionary<string, string> responseProperties)
        {
            foreach (KeyValuePair<string, string> property in properties)
            {
                string responseValue;
                // A key missing from the response leaves the target property untouched.
                if (responseProperties.TryGetValue(property.Key, out responseValue))
                    SetPropertyValue(targetObject, property.Key, responseValue);
            }
        }

        protected virtual void SetPropertyValue(DomainObjectBase targetObject, string propertyName, string value)
        {
            if (targetObject == null)
            {
                Log.LogInformation("Cannot set property on null target object");
                return;
            }
            if (string.IsNullOrEmpty(propertyName))
            {
                Log.LogInformation("Property name cannot be null or empty");
                return;
            }

            PropertyInfo property = FindProperty(targetObject, propertyName);
            // A missing or read-only property is skipped without logging.
            if (property == null || !property.CanWrite)
                return;

            object convertedValue = ConvertValue(value, property.PropertyType);
            // A null result covers both an empty value and a failed conversion, so neither one
            // clears an existing property value.
            if (convertedValue != null)
                SetPropertySafely(targetObject, property, convertedValue);
        }

        protected virtual PropertyInfo FindProperty(DomainObjectBase targetObject, string propertyName)
        {
            // Exact-case lookup among public instance properties, so a non-public property is not
            // found.
            return targetObject.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
        }

        protected virtual void SetPropertySafely(DomainObjectBase targetObject, PropertyInfo property, object value)
        {
            // Exceptions thrown inside the setter arrive wrapped in TargetInvocationException;
            // they are logged with the inner message and not rethrown.
            try
            {
                property.SetValue(targetObject, value);
            }
            catch (TargetInvocationException ex)
            {
                Log.LogInformation("Failed to set property {PropertyName} on {TargetType}: {ErrorMessage}", property.Name, targetObject.GetType().Name, ex.InnerException?.Message);
            }
        }

        protected virtual object ConvertValue(string value, Type targetType)
        {
            if (string.IsNullOrEmpty(value))
                return null;

            // Nullable targets convert to their underlying type; e.g. int? parses as int, and the
            // boxed int is accepted by the int? setter.
            Type underlyingType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            try
            {
                if (underlyingType == typeof(string))
                    return value;
                // The numeric Parse calls use the current culture, so decimal separators follow
                // the running locale. "300" for byte raises OverflowException and "abc" for int
                // raises FormatException; both are logged and return null.
                if (underlyingType == typeof(uint))
                    return uint.Parse(value);
                if (underlyingType == typeof(int))
                    return int.Parse(value);
                // bool.Parse accepts True or False in any letter case.
                if (underlyingType == typeof(bool))
                    return bool.Parse(value);
                if (underlyingType == typeof(double))
                    return double.Parse(value);
                if (underlyingType == typeof(float))
                    return float.Parse(value);
                if (underlyingType == typeof(decimal))
                    return decimal.Parse(value);
                if (underlyingType == typeof(long))
                    return long.Parse(value);
                if (underlyingType == typeof(ulong))
                    return ulong.Parse(value);
                if (underlyingType == typeof(short))
                    return short.Parse(value);
                if (underlyingType == typeof(ushort))
                    return ushort.Parse(value);
                if (underlyingType == typeof(byte))
                    return byte.Parse(value);
                if (underlyingType == typeof(sbyte))
                    return sbyte.Parse(value);
                // Enum names match case-insensitively, and numeric strings parse as well.
                if (underlyingType.IsEnum)
                    return Enum.Parse(underlyingType, value, true);
                // Other types go through Convert.ChangeType. An InvalidCastException from it is
                // logged and returns null like the other conversion failures.
                return Convert.ChangeType(value, underlyingType);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException || ex is InvalidCastException)
            {
                Log.LogInformation("Failed to convert value '{Value}' to type {TargetType}: {ErrorMessage}", value, targetType.Name, ex.Message);
                return null;
            }
        }

        protected virtual bool ValidateArguments(DomainObjectBase domainObject, Dictionary<string, string> configuredProperties)
        {
            if (domainObject == null)
            {
                Log.LogInformation("Cannot set properties on null domain object");
                return false;
            }
            if (configuredProperties == null)
            {
                Log.LogInformation("Cannot set properties from null translator response");
                return false;
            }
            // An empty response is rejected like a null one, so nothing is fetched or set.
            if (configuredProperties.Count == 0)
            {
                Log.LogInformation("Translator response contains empty properties list");
                return false;
            }
            return true;
        }

        #endregion
    }
}
