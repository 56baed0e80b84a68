/*
 * Reports whether a reporting server is reachable by pairing a ReportingServerHyperReference with
 * a nullable Connection value, both kept in the base property dictionary. The Connection enum is
 * hidden from XML and travels as text through ConnectionForSerialization. The reference is written
 * only when it has data. Connection is marked with StatusProperty(true), and the two static
 * helpers return status property names for this type through the two-argument
 * GetStatusPropertyNames. MultipleReportingServerStatuses and OneReportingServerStatus carry
 * instances of this type and copy them with Clone.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportingServerResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ReportingServerStatus : PropertyValueObjectBase
    {
        public ReportingServerStatus()
        {
        }

        public ReportingServerStatus(PropertyValueDictionary values) : base(values)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportingServerStatus"/> class.
        /// </summary>
        /// <param name="href">The Href for this reporting server instance.</param>
        /// <param name="connection">The indication to whether the reporting server is currently available to the application server.</param>
        public ReportingServerStatus(string href, Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation.Connection? connection)
        {
            // Always creates a reference object, even for a null href, so the status holds a
            // reference that may carry no data.
            ReportingServer = new ReportingServerHyperReference(href);
            this.Connection = connection;
        }


        /// <summary>
        /// Gets or sets the reporting server.
        /// </summary>
        [XmlElement]
        public ReportingServerHyperReference ReportingServer
        {
            get { return GetValue<ReportingServerHyperReference>(PropertyType.ReportingServerHyperReference); }
            set { UpdateValue(PropertyType.ReportingServerHyperReference, value); }
        }

        /// <summary>
        /// Gates the ReportingServer XML element; a reference without data is treated like a
        /// missing one.
        /// </summary>
        [XmlIgnore] public bool ReportingServerSpecified => ReportingServer != null && ReportingServer.HasData;

        /// <summary>
        /// Gets or sets the ReportingServer as a JSON serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ReportingServer", EmitDefaultValue = false)]
        public ReportingServerHyperReference ReportingServerForJsonSerializer
        {
            get { return ReportingServerSpecified ? ReportingServer : null; }
            set { ReportingServer = value; }
        }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation.Connection? Connection
        {
            get { return GetValue<Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation.Connection?>(PropertyType.Connection); }
            set { UpdateValue(PropertyType.Connection, value); }
        }

        [XmlElement(ElementName = "Connection")]
        [DataMember(Name = "Connection", EmitDefaultValue = false)]
        public string ConnectionForSerialization
        {
            // Writes the enum as text through ToIntegrationString, or null when unset so JSON
            // leaves it out.
            get { return Connection.HasValue ? Connection.Value.ToIntegrationString() : null; }
            set {
                // Null or empty text clears Connection and is not parsed.
                if (string.IsNullOrEmpty(value))
                {
                    Connection = null;
                }
                else
                {
                    Connection = value.ParseIntegrationString<Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation.Connection>();
                }
            }
        }

        /// <summary>
        /// This override does not consult base.HasData; only a reference with data or a Connection
        /// value counts.
        /// </summary>
        public override bool HasData => ReportingServerSpecified || Connection.HasValue;

        /// <summary>
        /// Rebuilds through the href constructor. A missing reference and a null Href both pass
        /// null, which still yields a new, empty reference. The nullable enum is copied by value.
        /// </summary>
        public override object Clone()
        {
            return new ReportingServerStatus(ReportingServer == null ? null : ReportingServer.Href == null ? null : (string)ReportingServer.Href.Clone(),
                Connection);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.Connection,
                PropertyType.ReportingServerHyperReference,
            };
        }

        /// <summary>
        /// Passes this type and false to the two-argument lookup; the subscription variant below
        /// passes true.
        /// </summary>
        public static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            return GetStatusPropertyNames(typeof(ReportingServerStatus), false);
        }

        public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            return GetStatusPropertyNames(typeof(ReportingServerStatus), true);
        }
    }
}
