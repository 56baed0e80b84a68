/*
 * Gives each contract a dictionary store whose keys are fixed by the subclass's
 * GetAllowablePropertyTypes and start as null. Subclass properties read and write through GetValue
 * and UpdateValue, so a key outside the allowed set can never be stored. Initialize runs from the
 * constructor and again before DataContract deserialization, so the store exists before any member
 * is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// A base class for all Property value objects
    /// 
    /// </summary>
    [XmlType]
    [DataContract]
    public abstract class PropertyValueObjectBase : ProtocolDataContractBase
    {
        /// <summary>
        /// Maintain an internal store of values 
        /// </summary>
        private PropertyValueDictionary values;

        /// <summary>
        /// Called from the base constructor before subclass constructor bodies run, so overrides
        /// must not depend on subclass fields.
        /// </summary>
        protected abstract IEnumerable<PropertyType> GetAllowablePropertyTypes();

        protected PropertyValueObjectBase()
        {
            this.Initialize();
        }

        protected PropertyValueObjectBase(PropertyValueDictionary values)
            : this()
        {
            // Runs after Initialize, so only keys that are already allowed are taken from values;
            // the rest are dropped.
            this.UpdateValues(values);
        }

        [XmlIgnore]
        public PropertyValueDictionary Values
        {
            get
            {
                // Returns the live store rather than a copy, so changes to it affect this object.
                return values;
            }
        }

        public object GetValue(PropertyType propertyType)
        {
            object value = null;
            // An unknown key leaves value null, so a missing property gives null rather than an
            // exception.
            this.values.TryGetValue(propertyType, out value);
            return value;
        }

        public T GetValue<T>(PropertyType properties)
        {
            // A direct cast: a stored value of another type throws InvalidCastException, while
            // null works for reference and nullable types.
            return (T)GetValue(properties);
        }

        public void UpdateValue(PropertyType properties, object value)
        {
            // Keys not created by Initialize are ignored, so the allowed set is never widened.
            if (this.values != null && this.values.ContainsKey(properties))
            {
                this.values[properties] = value;
            }
        }

        public void UpdateValues(PropertyValueDictionary newValues)
        {
            if (newValues != null)
            {
                foreach (KeyValuePair<PropertyType, object> pair in newValues)
                {
                    this.UpdateValue(pair.Key, pair.Value);
                }
            }
        }

        protected virtual void Initialize()
        {
            // Replaces any existing store, so calling it again discards all values.
            this.values = new PropertyValueDictionary();

            foreach (PropertyType propertyType in this.GetAllowablePropertyTypes())
            {
                this.values.Add(propertyType, null);
            }
        }

        /// <summary>
        /// Gets the list of status property names
        /// </summary>
        /// <param name="type">class type</param>
        /// <returns>an enumeration list of status property names in upper case</returns>
        protected static System.Collections.ObjectModel.ReadOnlyCollection<string> GetStatusPropertyNames(System.Type type, bool subscriptionPropertiesOnly = false)
        {
            if (subscriptionPropertiesOnly)
            {
                // Takes public properties that carry exactly one StatusPropertyAttribute, with
                // inherited attributes included, and keeps only those with CanBeSubscribedTo. It
                // sorts them by name and upper-cases each name; for example Level and OnOff give
                // LEVEL, ONOFF.
                return type.GetProperties().Select(propertyInfo => new { propertyInfo, statusPropertyAttributes = propertyInfo.GetCustomAttributes(typeof(Annotation.StatusPropertyAttribute), true) })
                        .Where(a => a.statusPropertyAttributes != null && a.statusPropertyAttributes.Length == 1 && ((Annotation.StatusPropertyAttribute)a.statusPropertyAttributes[0]).CanBeSubscribedTo)
                        .OrderBy(a => a.propertyInfo.Name)
                        .Select(a => a.propertyInfo.Name.ToUpperInvariant())
                        .ToList<string>().AsReadOnly();
            }

            // Same selection without the subscription filter.
            return type.GetProperties().Select(propertyInfo => new { propertyInfo, statusPropertyAttributes = propertyInfo.GetCustomAttributes(typeof(Annotation.StatusPropertyAttribute), true) })
                    .Where(a => a.statusPropertyAttributes != null && a.statusPropertyAttributes.Length == 1)
                    .OrderBy(a => a.propertyInfo.Name)
                    .Select(a => a.propertyInfo.Name.ToUpperInvariant())
                    .ToList<string>().AsReadOnly();
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // DataContractSerializer does not run constructors, so the store must be built here
            // before members are deserialized.
            this.Initialize();
        }
    }
}
