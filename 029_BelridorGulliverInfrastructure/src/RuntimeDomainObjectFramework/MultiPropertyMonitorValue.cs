#pragma warning disable 1591

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    #region Using

    using System;
    using System.Collections.Generic;

    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    #endregion

    /// <summary>
    /// Monitor value for a sequence of properties on a single 
    /// component.
    /// </summary>
    [Serializable]
    public class MultiPropertyMonitorValue
    {
        #region Fields
        /// <summary>
        /// The <see cref="ObjectId"/> of component
        /// </summary>
        private uint objectId;

        /// <summary>
        /// The <see cref="ObjectType"/> of monitored property
        /// </summary>
        private ObjectType objectType;

        /// <summary>
        /// The sequence of monitored properties.
        /// </summary>
        private Dictionary<ConfigurationPropertyNumberEnum, object> propertyMap;
 
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPropertyMonitorValue"/> class.
        /// </summary>
        /// <param name="objectId">The <see cref="ObjectId"/> of the component whose properties are being monitored.</param>
        /// <param name="objectType">The <see cref="ObjectType"/> of the monitored properties.</param>
        /// <param name="propertyNumber">property number to be monitored.</param>
        public MultiPropertyMonitorValue(uint objectId, ObjectType objectType, ConfigurationPropertyNumberEnum propertyNumber)
        {
            // Zero is the only rejected ID, and any other uint is accepted. Neither the object
            // type nor the property number is checked.
            if (objectId == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.RuntimeFrameworkCannotMonitorInvalidId);
            }

            this.objectId = objectId;
            this.objectType = objectType;
            // The single entry holds null until something writes into PropertyMap, so code reading
            // this map must expect a null value for a property that is listed.
            this.propertyMap = new Dictionary<ConfigurationPropertyNumberEnum, object> { { propertyNumber, null }};
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPropertyMonitorValue"/> class.
        /// </summary>
        /// <param name="objectId">The <see cref="ObjectId"/> of the component whose properties are being monitored.</param>
        /// <param name="objectType">The <see cref="ObjectType"/> of the monitored properties.</param>
        /// <param name="propertyNumber">property number to be monitored.</param>
        /// <param name="propertyValue">The property's value.</param>
        public MultiPropertyMonitorValue(uint objectId, ObjectType objectType, ConfigurationPropertyNumberEnum propertyNumber, object propertyValue)
        {
            if (objectId == 0)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.RuntimeFrameworkCannotMonitorInvalidId);
            }

            this.objectId = objectId;
            this.objectType = objectType;
            // This works like the previous constructor, except that the entry is seeded with the
            // given value, which may itself be null.
            this.propertyMap = new Dictionary<ConfigurationPropertyNumberEnum, object> { { propertyNumber, propertyValue } };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPropertyMonitorValue"/> class.
        /// </summary>
        /// <param name="objectId">The <see cref="ObjectId"/> of the component whose properties are being monitored.</param>
        /// <param name="objectType">The <see cref="ObjectType"/> of the monitored properties.</param>
        /// <param name="propertyMap">The <see cref="PropertyMap"/> describing the properties to monitor and their current values.</param>
        public MultiPropertyMonitorValue(uint objectId, ObjectType objectType, Dictionary<ConfigurationPropertyNumberEnum, object> propertyMap)
        {
            // This constructor checks only the ID, so a null or empty map is accepted and stored.
            if (objectId == 0)
        {
                throw new BelridorInvalidArgumentException(I18NStringKey.RuntimeFrameworkCannotMonitorInvalidId);
        }
            this.objectId = objectId;
            this.objectType = objectType;
            // The caller's dictionary is stored by reference, not copied, so later changes made
            // through either reference are seen by both.
            this.propertyMap = propertyMap;
        }
        #endregion
        
        #region Public Properties
        /// <summary>
        /// Gets or sets the <see cref="ObjectId"/> of the property being monitored.
        /// </summary>
        /// <value>The <see cref="ObjectId"/> of the monitored property.</value>
        public uint ObjectId
        {
            get
            {
                return this.objectId;
            }

            // Unlike the constructors, this setter accepts zero. The inequality test only avoids
            // writing an identical value and does not change the result.
            set
    {
                if (this.objectId != value)
                {
                    this.objectId = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ObjectType"/> of the properties being monitored.
        /// </summary>
        /// <value>The <see cref="ObjectType"/> of the monitored properties.</value>
        public ObjectType ObjectType
        {
            get
            {
                return this.objectType;
            }

            set
    {
                if (this.objectType != value)
                {
                    this.objectType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="PropertyMap"/> describing the monitored properties.
        /// </summary>
        /// <value>The <see cref="PropertyMap"/> describing the monitored properties.</value>
        public Dictionary<ConfigurationPropertyNumberEnum, object> PropertyMap
        {
            get
            {
                return this.propertyMap;
            }

            // The comparison is by reference, so assigning a different dictionary with the same
            // entries still replaces the stored one, and null can be assigned.
            set
            {
                if (this.propertyMap != value)
                {
                    this.propertyMap = value;
            }
        }
    }

        #endregion
    }
}
