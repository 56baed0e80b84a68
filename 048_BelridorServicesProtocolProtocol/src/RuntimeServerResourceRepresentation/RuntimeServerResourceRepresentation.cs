/*
 * Defines the runtime server message bodies: a list of server statuses, a wrapper for one status,
 * the status itself, and a hyper-reference that identifies a server only by its href.
 * RuntimeServerStatus pairs that reference with a nullable Connection enum. The enum is held as a
 * value and exchanged as an integration string in both XML and JSON. Values are stored through
 * GetValue and UpdateValue under PropertyType keys. Empty members are hidden by Specified flags
 * for XmlSerializer and by null returns for the data contract, and Clone rebuilds objects through
 * their constructors.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.RuntimeServerResourceRepresentation
{
    /// <summary>
    /// Represents a list of statuses for all runtime server.
    /// </summary>
    [XmlType(TypeName = "MultipleRuntimeServerStatuses"), DataContract(Name = "MultipleRuntimeServerStatuses")]
    public class MultipleRuntimeServerStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleRuntimeServerStatuses() : this(null) { }

        /// <summary>
        /// Calls CreateCollections after the base constructor, so the list exists before
        /// RuntimeServerStatusesSpecified can read its Count.
        /// </summary>
        public MultipleRuntimeServerStatuses(PropertyValueDictionary values) : base(values)
        {
            this.CreateCollections();
        }

        /// <summary>
        /// Represents a list of statuses for all runtime servers.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "RuntimeServerStatus")]
        public List<RuntimeServerStatus> RuntimeServerStatuses
        {
            get { return GetValue<List<RuntimeServerStatus>>(PropertyType.RuntimeServerStatuses); }
            set { UpdateValue(PropertyType.RuntimeServerStatuses, value); }
        }

        /// <summary>
        /// Reads Count directly, so the list must be non-null. An empty list leaves the
        /// RuntimeServerStatus array out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool RuntimeServerStatusesSpecified
        {
            get
            {
                return this.RuntimeServerStatuses.Count > 0;
            }
        }

        /// <summary>
        /// Returns null for an empty list, so the data contract omits RuntimeServerStatuses. The
        /// setter writes through, so a deserialized list becomes the stored one.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "RuntimeServerStatuses", EmitDefaultValue = false)]
        public List<RuntimeServerStatus> RuntimeServerStatusesForJsonSerialization
        {
            get
            {
                if (!RuntimeServerStatusesSpecified)
                {
                    return null;
                }

                return RuntimeServerStatuses;
            }

            set
            {
                RuntimeServerStatuses = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.RuntimeServerStatusesSpecified;
            }
        }

        /// <summary>
        /// The new instance starts with an empty list from its constructor, and each status is
        /// cloned into it. The copy's statuses can be changed without touching this object's
        /// statuses.
        /// </summary>
        public override object Clone()
        {
            MultipleRuntimeServerStatuses clone = new ();

            this.RuntimeServerStatuses.ForEach(runtimeServerStatus => clone.RuntimeServerStatuses.Add((RuntimeServerStatus)runtimeServerStatus.Clone()));
            return clone;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.RuntimeServerStatuses,
            };
        }

        /// <summary>
        /// Runs the base initialization first and then puts a fresh empty list in place. After
        /// Initialize, the Count checks read zero rather than a missing list.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.RuntimeServerStatuses = new List<RuntimeServerStatus>();

        }
    }

    /// <summary>
    /// Represents a status for a single runtime server.
    /// </summary>
    [XmlType, DataContract]
    public class OneRuntimeServerStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneRuntimeServerStatus() { }

        public OneRuntimeServerStatus(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the given status under the RuntimeServerStatus key through its property.
        /// </summary>
        public OneRuntimeServerStatus(RuntimeServerStatus runtimeServerStatus)
        {
            this.RuntimeServerStatus = runtimeServerStatus;
        }

        /// <summary>
        /// Represents a single status for a given runtime server.
        /// </summary>
        [XmlElement]
        public RuntimeServerStatus RuntimeServerStatus
        {
            get { return GetValue<RuntimeServerStatus>(PropertyType.RuntimeServerStatus); }
            set { UpdateValue(PropertyType.RuntimeServerStatus, value); }
        }

        /// <summary>
        /// Writes the RuntimeServerStatus element only for a non-null status whose HasData is true.
        /// </summary>
        [XmlIgnore]
        public bool RuntimeServerStatusSpecified
        {
            get
            {
                return this.RuntimeServerStatus != null && this.RuntimeServerStatus.HasData;
            }
        }

        /// <summary>
        /// Returns null in the same cases that SensorSpecified-style checks reject, so JSON omits
        /// the member exactly when XML omits the element.
        /// </summary>
        [XmlIgnore, DataMember(Name = "RuntimeServerStatus", EmitDefaultValue = false)]
        public RuntimeServerStatus RuntimeServerStatusForJsonSerializer
        {
            get
            {
                if (RuntimeServerStatusSpecified)
                {
                    return this.RuntimeServerStatus;
                }

                return null;
            }

            set
            {
                this.RuntimeServerStatus = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.RuntimeServerStatusSpecified;
            }
        }

        /// <summary>
        /// A null status stays null; otherwise RuntimeServerStatus.Clone supplies a new status to
        /// wrap.
        /// </summary>
        public override object Clone()
        {
            return new OneRuntimeServerStatus(this.RuntimeServerStatus == null ? null : (RuntimeServerStatus)this.RuntimeServerStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.RuntimeServerStatus,
            };
        }
    }

    /// <summary>
    /// Defines a hyper-reference to a runtime server. Note that we model this differently from other ID hyper-references because we don't provide an IntegrationID attribute.
    /// </summary>
    [XmlType, DataContract(Name = "RuntimeServer")]
    public class RuntimeServerHyperReference : IdHyperReferenceBase
    {
        public RuntimeServerHyperReference()
        {
        }

        public RuntimeServerHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Sets only Href; the other identifying fields of IdHyperReferenceBase stay unset.
        /// </summary>
        public RuntimeServerHyperReference(string href)
        {
            this.Href = href;
        }

        /// <summary>
        /// Copies only Href, the single value this type's constructor takes.
        /// </summary>
        public override object Clone()
        {
            return new RuntimeServerHyperReference(this.Href == null ? null : (string)this.Href.Clone());
        }

        /// <summary>
        /// Adds no keys of its own; the allowed set is exactly that of IdHyperReferenceBase.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes();
        }
    }

    /// <summary>
    /// Represents a runtime server status.
    /// </summary>
    [XmlType, DataContract]
    public class RuntimeServerStatus : PropertyValueObjectBase
    {
        public RuntimeServerStatus() { }

        public RuntimeServerStatus(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Always creates a new reference, even for a null href, so a status built here never has a
        /// null RuntimeServer.
        /// </summary>
        public RuntimeServerStatus(string href, Connection? connection)
        {
            RuntimeServer = new RuntimeServerHyperReference(href);
            this.Connection = connection;
        }

        /// <summary>
        /// Hyper-reference to Runtime server object.
        /// </summary>
        [XmlElement]
        public RuntimeServerHyperReference RuntimeServer
        {
            get { return GetValue<RuntimeServerHyperReference>(PropertyType.RuntimeServerHyperReference); }
            set { UpdateValue(PropertyType.RuntimeServerHyperReference, value); }
        }

        /// <summary>
        /// A reference without data counts as absent, so the RuntimeServer element and member are
        /// written only when it has data.
        /// </summary>
        [XmlIgnore]
        public bool RuntimeServerSpecified
        {
            get
            {
                return this.RuntimeServer != null && this.RuntimeServer.HasData;
            }
        }

        [XmlIgnore, DataMember(Name = "RuntimeServer", EmitDefaultValue = false)]
        public RuntimeServerHyperReference RuntimeServerForJsonSerializer
        {
            get
            {
                if (RuntimeServerSpecified)
                {
                    return this.RuntimeServer;
                }

                return null;
            }

            set
            {
                this.RuntimeServer = value;
            }
        }

        /// <summary>
        /// Gets or sets the connection status of this runtime server.
        /// Valid values are available at Connection.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public Connection? Connection
        {
            // Kept out of XML and JSON directly; ConnectionForSerialization is the face both
            // serializers see.
            get { return GetValue<Connection?>(PropertyType.Connection); }
            set { UpdateValue(PropertyType.Connection, value); }
        }

        /// <summary>
        /// Serves both formats, as an element and as a data member. A null Connection returns null,
        /// which XmlSerializer omits as a null reference and the data contract omits through
        /// EmitDefaultValue. When reading, null or empty text clears Connection, and any other text
        /// is parsed by ParseIntegrationString.
        /// </summary>
        [XmlElement(ElementName = "Connection"), DataMember(Name = "Connection", EmitDefaultValue = false)]
        public string? ConnectionForSerialization
        {
            get
            {
                if (Connection == null)
                {
                    return null;
                }
                return Connection.Value.ToIntegrationString<Connection>();
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Connection = null;
                    return;
                }
                Connection = value.ParseIntegrationString<Connection>();
            }
        }

        /// <summary>
        /// Does not consult base.HasData: only a reference with data or a set Connection makes the
        /// status non-empty.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return this.RuntimeServerSpecified || Connection != null;
            }
        }

        /// <summary>
        /// Passes only the href and the connection to the two-value constructor. If RuntimeServer
        /// is null, the clone still gets a new reference with a null href.
        /// </summary>
        public override object Clone()
        {
            return new RuntimeServerStatus(this.RuntimeServer == null ? null : this.RuntimeServer.Href == null ? null : (string)this.RuntimeServer.Href.Clone(), this.Connection);
        }

        /// <summary>
        /// Two keys: the connection and the server reference.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {   PropertyType.Connection,
                PropertyType.RuntimeServerHyperReference,
            };
        }

        /// <summary>
        /// The two lookups differ only in the flag passed to the base helper. Connection is the
        /// member marked StatusProperty(true).
        /// </summary>
        public static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(RuntimeServerStatus), false);
        }

        public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(RuntimeServerStatus), true);
        }
    }
}
