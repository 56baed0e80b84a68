/*
 * Represents the global load-shedding status as a link to the system load-shedding resource plus
 * an optional State. State is kept as a nullable enum and travels in both XML and JSON as an
 * integration string. The link is written only when it holds data. The static helpers pass this
 * type to the inherited status-property lookup, and State carries the StatusProperty attribute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation;

/// <summary>
/// A SystemLoadSheddingStatus is an external, event-based representation of 
/// the one and only global system LoadSheddingStatus resource.
/// </summary>
[XmlType]
[DataContract]
public class SystemLoadSheddingStatus : PropertyValueObjectBase
{
    #region constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public SystemLoadSheddingStatus()
    {
    }

    /// <summary>
    /// Constructor - used by deserializer.
    /// </summary>
    /// <param name="values"></param>
    public SystemLoadSheddingStatus(PropertyValueDictionary values) 
        : base(values)
    {
    }

    public SystemLoadSheddingStatus(
        String href)
        : this(href, null)
    {
    }

    /// <summary>
    /// Always builds a new link, even for a null href, so SystemLoadShedding is non-null after this
    /// constructor. The link still counts as specified only if it reports data.
    /// </summary>
    public SystemLoadSheddingStatus(
        String href,
        LoadShedStatus? state)
    {
        SystemLoadShedding = new SystemLoadSheddingHyperReference(href);
        State = state;
    }

    #endregion constructors

    #region public properties

    [XmlElement]
    public SystemLoadSheddingHyperReference SystemLoadShedding
    {
        get { return GetValue<SystemLoadSheddingHyperReference>(PropertyType.SystemLoadSheddingHyperReference); }
        set { UpdateValue(PropertyType.SystemLoadSheddingHyperReference, value); }
    }

    [XmlIgnore]
    public bool SystemLoadSheddingSpecified
    {
        get { return SystemLoadShedding != null && SystemLoadShedding.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "SystemLoadShedding", EmitDefaultValue = false)]
    public SystemLoadSheddingHyperReference SystemLoadSheddingForJsonSerializer
    {
        get => SystemLoadSheddingSpecified ? SystemLoadShedding : null;
        set => SystemLoadShedding = value;
    }

    [XmlIgnore]
    [StatusProperty(true)]
    public LoadShedStatus? State
    {
        get { return GetValue<LoadShedStatus?>(PropertyType.State); }
        set { UpdateValue(PropertyType.State, value); }
    }

    /// <summary>
    /// A null State writes no element or member in either format. On read, null or empty text
    /// clears State, and any other text is parsed by ParseIntegrationString.
    /// </summary>
    [XmlElement(ElementName = "State")]
    [DataMember(Name = "State", EmitDefaultValue = false)]
    public string StateForSerialization
    {
        get => State.HasValue ? EnumExtensions.ToIntegrationString(State.Value) : null;
        set => State = string.IsNullOrEmpty(value) ? null : EnumExtensions.ParseIntegrationString<LoadShedStatus>(value);
    }

    public override bool HasData
    {
        get
        {
            // True when any one part is present. For example, a status built with a null href and
            // a State value has an empty link but still reports data through State.
            return base.HasData
                   || SystemLoadSheddingSpecified
                   || State != null;
        }
    }

    #endregion public properties

    #region public methods

    public override object Clone()
    {
        // The pattern turns both a null link and a link without Href into a null href, and the
        // constructor then makes a fresh link. So a clone always has a non-null
        // SystemLoadShedding, even when the original did not.
        return new SystemLoadSheddingStatus(
            SystemLoadShedding is { Href: not null } ? (string)SystemLoadShedding.Href.Clone() : null,
            State
        );
    }

    #endregion public methods

    #region protected methods

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.SystemLoadSheddingHyperReference,
            PropertyType.State,
        };
    }

    #endregion protected methods

    #region static methods

    /// <summary>
    /// Both helpers call the inherited lookup for this type; the false and true flags select the
    /// general list and the subscription list.
    /// </summary>
    public static ReadOnlyCollection<string> GetStatusPropertyNames()
    {
        return GetStatusPropertyNames(typeof(SystemLoadSheddingStatus), false);
    }

    public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
    {
        return GetStatusPropertyNames(typeof(SystemLoadSheddingStatus), true);
    }

    #endregion static methods
}
