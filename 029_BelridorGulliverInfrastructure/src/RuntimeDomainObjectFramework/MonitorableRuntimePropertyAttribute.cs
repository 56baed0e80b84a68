/*
 * An attribute placed once on a property to mark it as monitorable. It records the property's
 * name, whether it is a runtime or configuration property, whether it is a leaf, its property
 * number and any expressions it is calculated from. Every constructor chains to the one taking a
 * plain ushort number, so the enum overloads only convert the number and fill the remaining
 * fields. The two constructors with a params list always set the leaf flag to false, and all
 * others leave the expression list empty.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary> Implemented to identify the properties that can be monitored.  </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class MonitorableRuntimePropertyAttribute : Attribute
    {
        private string propertyName;
        private bool isRuntimeProperty;
        private bool isLeaf;
        /// <summary>
        /// Defaults to an empty array, so CalculateFromExpressions returns null only if a caller
        /// passes null explicitly for the params argument.
        /// </summary>
        private string[] calculateFromExpressions = new string[0];
        /// <summary>
        /// Stored as a plain ushort, so a runtime and a configuration enum member with the same
        /// numeric value give the same number. Only IsRuntimeProperty, which the caller passes
        /// separately, tells them apart.
        /// </summary>
        private ushort propertyNumber;

        /// <summary>
        /// Constructs a MonitorableRuntimePropertyAttribute object
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="isRuntimeProperty">True if the property is a runtime property</param>
        /// <param name="isLeaf">True if the property is a leaf node</param>
        /// <param name="propertyNumber">Corresponding number of the property in Enum</param>
        public MonitorableRuntimePropertyAttribute(string propertyName, bool isRuntimeProperty, bool isLeaf, ushort propertyNumber)
        {
            // Nothing is checked here; the name, flags and number are stored as given.
            this.propertyName = propertyName;
            this.isRuntimeProperty = isRuntimeProperty;
            this.isLeaf = isLeaf;
            this.propertyNumber = propertyNumber;
        }

        /// <summary>
        /// Constructs a MonitorableRuntimePropertyAttribute object
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="isRuntimeProperty">True if the property is a runtime property</param>
        public MonitorableRuntimePropertyAttribute(string propertyName, bool isRuntimeProperty, RuntimePropertyNumberEnum propertyNumber, params string[] calculateFromExpressionParams) : this(propertyName, isRuntimeProperty, false, (ushort)propertyNumber)
        {
            // Replaces the empty default. With no extra arguments the params array is empty, so
            // the result matches the default.
            this.calculateFromExpressions = calculateFromExpressionParams;
        }

        /// <summary>
        /// Constructs a MonitorableRuntimePropertyAttribute object
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="isRuntimeProperty">True if the property is a runtime property</param>
        public MonitorableRuntimePropertyAttribute(string propertyName, bool isRuntimeProperty, ConfigurationPropertyNumberEnum propertyNumber, params string[] calculateFromExpressionParams) : this(propertyName, isRuntimeProperty, false, (ushort)propertyNumber)
        {
            // Same as the runtime-enum overload, but takes a configuration property number; the
            // leaf flag is forced to false here as well.
            this.calculateFromExpressions = calculateFromExpressionParams;
        }

        /// <summary>
        /// Constructs a MonitorableRuntimePropertyAttribute object
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="isRuntimeProperty">True if the property is a runtime property</param>
        /// <param name="isLeaf">True if the property is a leaf node</param>
        public MonitorableRuntimePropertyAttribute(string propertyName, bool isRuntimeProperty, bool isLeaf, ConfigurationPropertyNumberEnum propertyNumber)
            : this(propertyName, isRuntimeProperty, isLeaf, (ushort)propertyNumber)
        {
        }

        /// <summary>
        /// Constructs a MonitorableRuntimePropertyAttribute object
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="propertyNumber">Runtime property number</param>
        public MonitorableRuntimePropertyAttribute(string propertyName, bool isRuntimeProperty, bool isLeaf, RuntimePropertyNumberEnum propertyNumber)
            : this(propertyName, isRuntimeProperty, isLeaf, (ushort)propertyNumber)
        {
        }

        /// <summary>Name of the property that should be monitored</summary>
        public string PropertyName
        {
            get { return propertyName; }
        }

        /// <summary>True if the property is a runtime property. False if a configuration property</summary>
        public bool IsRuntimeProperty
        {
            get { return isRuntimeProperty; }
        }

        /// <summary> Is Leaf  </summary>
        public bool IsLeaf
        {
            get
            {
                return isLeaf;
            }
        }

        /// <summary>
        /// List of properties from other objects for which the value of this property is calculated.
        /// </summary>
        public string[] CalculateFromExpressions
        {
            get
            {
                // Returns the stored array itself, so a caller that changes its elements changes
                // what every later read sees on this attribute instance.
                return this.calculateFromExpressions;
            }
        }

        /// <summary>Corresponding number of the property in Enum</summary>
        public ushort PropertyNumber
        {
            // The numeric value of whichever enum member was passed to the constructor.
            get { return propertyNumber; }
        }
    }
}
