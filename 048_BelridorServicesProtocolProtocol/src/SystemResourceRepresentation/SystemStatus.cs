/*
 * Reports the live state of one system: a SystemHyperReference naming it, its active alert counts
 * and its connection status, each kept under its own key. ActiveAlertCount and ConnectionStatus
 * carry StatusProperty(true), and the two static helpers pass this type to the base lookup of
 * status property names. Each part has a Specified flag that gates serialization, and HasData
 * combines them. Clone deep-copies the reference and the counts, while the enum copies by value.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    /// <summary>
    /// SystemStatus class represents the status of a system object.
    /// </summary>
    /// <remarks>Primarily xml serialization of SystemStatus does not have namespace.</remarks>
    [XmlType]
    [DataContract]
    public class SystemStatus : PropertyValueObjectBase
    {
        //-----------------------------------------------------------------------------------------
        #region Constructor

        /// <summary>
        /// Initializes an instance of <see cref="SystemStatus"/> class.
        /// </summary>
        /// <remarks>Used by DxpXmlSerializer to create the instance of this class during desrialization.</remarks>
        public SystemStatus()
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="SystemStatus"/> class.
        /// </summary>
        /// <param name="values">The PropertyValueDictionary object.</param>
        /// <remarks>Used by DxpJsonSerializer to create the instance of this class during desrialization.</remarks>
        public SystemStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="SystemStatus"/> class.
        /// </summary>
        /// <param name="href">Hierarchical representation URI to the system.</param>        
        public SystemStatus(string href)
            : this(new SystemHyperReference(null, href, string.Empty, null), null, null)
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="SystemStatus"/> class.
        /// </summary>
        /// <param name="systemReference">Hyper reference of system object.</param>
        /// <param name="activeAlertCount">Contains active alert counts of the system.</param>        
        /// <param name="connectionStatus">Indicates whether the system is online or offline.</param>        
        public SystemStatus(SystemHyperReference systemReference, ActiveAlertCounts activeAlertCount, SystemStatusEnum? connectionStatus)            
        {
            // Assigns through the setters, and any of the three may be null. The href-only
            // constructor reaches this point with a reference built from the href, an empty name
            // and no id or type, and with null counts and status.
            this.System = systemReference;
            this.ActiveAlertCount = activeAlertCount;
            this.ConnectionStatus = connectionStatus;            
        }

        #endregion

        /// <summary>
        /// Gets or sets the SystemHyperReference object representing the system this SystemStatus object is referring to.
        /// </summary>
        [XmlElement]
        public SystemHyperReference System
        {
            // Stored under the SystemHyperReference key. SystemParameters uses a different key,
            // System, for a full SystemDefinition.
            get { return GetValue<SystemHyperReference>(PropertyType.SystemHyperReference); }
            set { UpdateValue(PropertyType.SystemHyperReference, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the System property is set or not.
        /// </summary>
        /// <value>True if the System property is set, false otherwise</value>
        [XmlIgnore]
        public bool SystemSpecified
        {
            // Relies on SystemHyperReference.HasData, which looks only at the base fields, so a
            // reference carrying just a SystemType is treated as absent.
            get { return this.System != null && this.System.HasData; }
        }

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the System property
        /// </summary>        
        [XmlIgnore]
        [DataMember(Name = "System", EmitDefaultValue = false)]
        public SystemHyperReference AreaForJsonSerializer
        {
            get
            {
                // Returns null when SystemSpecified is false, so EmitDefaultValue = false drops
                // the System member from JSON. Setting it writes straight to System.
                if (!this.SystemSpecified)
                {
                    return null;
                }

                return this.System;
            }

            set
            {
                this.System = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ActiveAlertCounts"/> object indicating active alert counts of this system.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public ActiveAlertCounts ActiveAlertCount
        {
            // Marked as a status property. It is stored under the ActiveAlertCount key and written
            // as an XML element.
            get { return GetValue<ActiveAlertCounts>(PropertyType.ActiveAlertCount); }
            set { UpdateValue(PropertyType.ActiveAlertCount, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the ActiveAlertCount property is set or not.
        /// </summary>
        /// <value>True if the ActiveAlertCount property is set, false otherwise</value>
        [XmlIgnore]
        public bool ActiveAlertCountsSpecified
        {
            // Requires counts that report data. An ActiveAlertCounts object with no data is
            // therefore left out of JSON by the twin below.
            get { return this.ActiveAlertCount != null && this.ActiveAlertCount.HasData; }
        }

        /// <summary>
        /// Gets the boolean that XmlSerializer pairs with the ActiveAlertCount property.
        /// </summary>
        /// <value>True if the ActiveAlertCount property is set, false otherwise</value>
        [XmlIgnore]
        public bool ActiveAlertCountSpecified
        {
            get { return this.ActiveAlertCountsSpecified; }
        }

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the ActiveAlertCount property
        /// </summary>        
        [XmlIgnore]
        [DataMember(Name = "ActiveAlertCount", EmitDefaultValue = false)]
        public ActiveAlertCounts ActiveAlertCountForJsonSerializer
        {
            get
            {
                // Returns null when the counts are missing or empty, so the ActiveAlertCount
                // member is dropped from JSON.
                if (!this.ActiveAlertCountsSpecified)
                {
                    return null;
                }

                return this.ActiveAlertCount;
            }

            set
            {
                this.ActiveAlertCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the connection status of system.
        /// </summary>
        [XmlElement]
        [DataMember(Name = "ConnectionStatus", EmitDefaultValue = false)]
        [StatusProperty(true)]
        public SystemStatusEnum? ConnectionStatus
        {
            // The nullable enum carries its own DataMember, so JSON writes it directly and omits
            // it when null. XML writes it as an element.
            get { return GetValue<SystemStatusEnum?>(PropertyType.ConnectionStatus); }
            set { UpdateValue(PropertyType.ConnectionStatus, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the ConnectionStatus property is set or not.
        /// </summary>
        /// <value>True if the ConnectionStatus property is set, false otherwise</value>
        [XmlIgnore]
        public bool ConnectionStatusSpecified
        {
            // XmlSerializer pairs this flag with ConnectionStatus and skips the element when there
            // is no value.
            get { return this.ConnectionStatus.HasValue; }
        }

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the ConnectionStatus property
        /// </summary>
        [XmlIgnore]
        public string ConnectionStatusForJsonSerialization
        {
            // Converts between the enum and its integration string. It has XmlIgnore and no
            // DataMember, so neither serializer here reads or writes it.
            get { return this.ConnectionStatusSpecified ? this.ConnectionStatus.Value.ToIntegrationString() : null; }
            set 
            {
                // Null or empty text clears the status instead of being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    ConnectionStatus = null;
                    return;
                }

                ConnectionStatus = value.ParseIntegrationString<SystemStatusEnum>();
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the this object contains data or not.
        /// </summary>
        /// <value>True if the object has data, False otherwise</value>
        public override bool HasData
        {
            get
            {
                // True when any part is present. For example, a status holding only
                // ConnectionStatus has data even without a system reference.
                return base.HasData || this.SystemSpecified || this.ActiveAlertCountsSpecified || this.ConnectionStatusSpecified;
            }
        }

        /// <summary>
        /// Maintains clone semantics. Clones this instance by cloning the internal properties.
        /// </summary>
        /// <returns>A clone of this instance.</returns>
        public override object Clone()
        {
            // The system reference and the counts are cloned behind null guards, and the nullable
            // enum copies by value.
            return new SystemStatus(this.System == null ? null : (SystemHyperReference)this.System.Clone(),
                this.ActiveAlertCount == null ? null : (ActiveAlertCounts)this.ActiveAlertCount.Clone(),
                this.ConnectionStatus);
        }

        /// <summary>
        /// Gets IEnumerable of PropertyType representing the possible values for this instance.
        /// </summary>
        /// <returns>IEnumerable of PropertyType.</returns>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the three keys the properties use and does not add the base keys.
            return new PropertyType[] { PropertyType.SystemHyperReference, PropertyType.ActiveAlertCount, PropertyType.ConnectionStatus};
        }

        //---------------------------------------------------------------------------------------
        #region Status Properties Helpers

        /// <summary>
        /// Gets the names of all of the status properties defined on this object type.
        /// </summary>
        /// <returns>The names of all of the status properties.</returns>
        public new static ReadOnlyCollection<String> GetStatusPropertyNames()
        {
            // The new modifier hides a base static method of the same name. Passing
            // typeof(SystemStatus) makes the base search this type, and false asks for every
            // status property rather than only those usable for subscription.
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(SystemStatus), false);
        }

        /// <summary>
        /// Gets the names of all of the status properties defined on this object type that 
        /// can be used to subscribe to.
        /// </summary>
        /// <returns>The names of all of the status properties usable for subscription.</returns>
        public new static ReadOnlyCollection<String> GetStatusPropertyNamesForSubscription()
        {
            // Same lookup with true, which returns only the names usable for subscription.
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(SystemStatus), true);
        }

        #endregion
    }
}
