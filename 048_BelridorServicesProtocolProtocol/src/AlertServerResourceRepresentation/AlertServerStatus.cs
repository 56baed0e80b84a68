/*
 * Pairs a reference to an alert server with its connection state, kept under
 * PropertyType.AlertServerHyperReference and PropertyType.Connection. The server reference follows
 * the Specified pattern: XmlSerializer emits it only when AlertServerSpecified is true, and
 * DataContractSerializer sees it only through AlertServerForJsonSerializer. Connection is hidden
 * from both serializers and travels as the string ConnectionForSerialization. The two static
 * helpers pass this type to the two-argument GetStatusPropertyNames, and Connection is the only
 * member marked with StatusProperty.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AlertServerResourceRepresentation;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation;
using System.Runtime.Serialization;

/// <summary>
/// Represents status information related to an alert server's connection.  In addition to being used for
/// data serialization, instances of this type are exposed directly by the public API.
/// </summary>
[XmlType]
[DataContract]
public class AlertServerStatus : PropertyValueObjectBase
{
    #region Constructors

    // DO NOT REMOVE: Empty Construction is required by Xml Deserialization.
    public AlertServerStatus() { }

    public AlertServerStatus(PropertyValueDictionary values) : base(values) { }

    /// <summary>
    /// This constructor always creates a new AlertServerHyperReference, even when href is null, so
    /// AlertServer is never null after it runs.
    /// </summary>
    public AlertServerStatus(string href, Connection? connection)
    {
        AlertServer = new AlertServerHyperReference(href);
        Connection = connection;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the HyperReference to the AlertServer.
    /// </summary>
    [XmlElement]
    public AlertServerHyperReference AlertServer
    {
        get { return GetValue<AlertServerHyperReference>(PropertyType.AlertServerHyperReference); }
        set { UpdateValue(PropertyType.AlertServerHyperReference, value); }
    }

    [XmlIgnore]
    public bool AlertServerSpecified
    {
        // An AlertServer whose HasData is false is treated as absent by both serializers.
        get { return AlertServer != null && AlertServer.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "AlertServer", EmitDefaultValue = false)]
    public AlertServerHyperReference AlertServerForJsonSerializer
    {
        get { return AlertServerSpecified ? AlertServer : null; }
        set { AlertServer = value; }
    }
    /// <summary>
    /// Gets or sets the connection status of the AlertServer.
    /// </summary>
    [XmlIgnore]
    [StatusProperty]
    public Connection? Connection
    {
        // The StatusProperty attribute here uses its default argument, so CanBeSubscribedTo is
        // true for Connection.
        get { return GetValue<Connection?>(PropertyType.Connection); }
        set { UpdateValue(PropertyType.Connection, value); }
    }

    [XmlElement(ElementName = "Connection")]
    [DataMember(Name = "Connection", EmitDefaultValue = false)]
    public string? ConnectionForSerialization
    {
        get
        {
            return Connection.HasValue ? Connection.Value.ToIntegrationString() : null;
        }
        set
        {
            // Null or empty input clears Connection instead of being parsed.
            if(string.IsNullOrEmpty(value))
            {
                Connection = null;
            }
            else
            {
                Connection = value.ParseIntegrationString<Connection>();
            }
        }
    }

    public override bool HasData
    {
        get
        {
            // Unlike the wrapper types, this does not consult base.HasData; only the server
            // reference and the connection value count. A status whose server reference holds no
            // data and whose Connection is null reports false.
            return AlertServerSpecified || Connection.HasValue;
        }
    }

    #endregion

    #region Clone

    public override object Clone()
    {
        // The copy is rebuilt through the href constructor. A source with a null AlertServer
        // therefore yields a copy whose AlertServer is a new reference with a null Href.
        // Connection is a nullable value and is copied directly.
        return new AlertServerStatus(
            AlertServer == null ? null : (AlertServer.Href == null ? null : (string)AlertServer.Href.Clone()),
            Connection);
    }
    #endregion

    #region Protected Methods

    #region PropertyValueObject

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new [] 
        {
            PropertyType.Connection,
            PropertyType.AlertServerHyperReference,
        };
    }

    #endregion

    #endregion

    #region Static Methods

    /// <summary>
    /// Gets all property names that are part of the Status data type.
    /// </summary>
    /// <returns>A collection of all the Status property names.</returns>
    public static ReadOnlyCollection<string> GetStatusPropertyNames()
    {
        return GetStatusPropertyNames(typeof(AlertServerStatus), false);
    }

    /// <summary>
    /// Returns property names that are subscribable.
    /// </summary>
    /// <returns>A collection of all the subscribable Status property names.</returns>
    public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
    {
        return GetStatusPropertyNames(typeof(AlertServerStatus), true);
    }

    #endregion
}
