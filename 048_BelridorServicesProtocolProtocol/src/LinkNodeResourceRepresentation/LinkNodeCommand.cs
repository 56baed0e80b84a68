/*
 * Models a command sent to a link node: a command type enum and optional identify parameters, both
 * kept in the base property dictionary. CommandType is serialized as an integration string in both
 * formats. IdentifyParameters is written only when it holds data. Initialize places an empty
 * IdentifyParameters on the instance, so the parameters exist but stay unwritten until filled.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;

/// <summary>
/// A LinkNodeCommand is an internal, event-based representation of 
/// a request to perform an Command against a particular Linknode resource.
/// </summary>
[XmlType(TypeName = "LinkNodeCommand")]
[DataContract(Name = "Command")]
public class LinkNodeCommand : PropertyValueObjectBase
{
    #region constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public LinkNodeCommand()
    {
    }

    /// <summary>
    /// Constructor - used by deserializer.
    /// </summary>
    /// <param name="values"></param>
    public LinkNodeCommand(PropertyValueDictionary values)
        : base(values)
    {
    }

    public LinkNodeCommand(LinkNodeCommandType? commandType)
    {
        CommandType = commandType;
    }

    #endregion constructors

    #region public properties

    [XmlIgnore]
    public LinkNodeCommandType? CommandType
    {
        get { return GetValue<LinkNodeCommandType?>(PropertyType.CommandType); }
        set { UpdateValue(PropertyType.CommandType, value); }
    }

    /// <summary>
    /// A null CommandType writes no element or member. On read, null or empty text clears
    /// CommandType, and any other text is parsed with ParseIntegrationString.
    /// </summary>
    [XmlElement(ElementName = "CommandType")]
    [DataMember(Name = "CommandType", EmitDefaultValue = false)]
    public string CommandTypeForSerialization
    {
        get => CommandType.HasValue ? EnumExtensions.ToIntegrationString(CommandType.Value) : null;
        set => CommandType = string.IsNullOrEmpty(value) ? null : EnumExtensions.ParseIntegrationString<LinkNodeCommandType>(value);
    }

    [XmlElement]
    public IdentifyParameters IdentifyParameters
    {
        get { return GetValue<IdentifyParameters>(PropertyType.IdentifyParameters); }
        set { UpdateValue(PropertyType.IdentifyParameters, value); }
    }

    /// <summary>
    /// An IdentifyParameters without data, such as the empty one made by CreateCollections, leaves
    /// this false, so neither serializer writes it.
    /// </summary>
    [XmlIgnore]
    public bool IdentifyParametersSpecified
    {
        get { return IdentifyParameters != null && IdentifyParameters.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "IdentifyParameters", EmitDefaultValue = false)]
    public IdentifyParameters IdentifyParametersForJsonSerializer
    {
        get => IdentifyParametersSpecified ? IdentifyParameters : null;
        set => IdentifyParameters = value;
    }

    #endregion public properties

    #region public methods

    public override object Clone()
    {
        // CommandType is copied by value and the parameters through their own Clone. Assigning in
        // the initializer replaces whatever IdentifyParameters the instance held right after
        // construction.
        return new LinkNodeCommand(CommandType) {
            IdentifyParameters = IdentifyParameters != null ? (IdentifyParameters)IdentifyParameters.Clone() : null
        };
    }

    #endregion public methods

    #region protected methods

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return [
            PropertyType.CommandType,
            PropertyType.IdentifyParameters
        ];
    }

    #endregion protected methods

    #region private methods

    protected override void Initialize()
    {
        base.Initialize();
        CreateCollections();
    }

    private void CreateCollections()
    {
        IdentifyParameters = new IdentifyParameters();
    }

    #endregion private methods
}
