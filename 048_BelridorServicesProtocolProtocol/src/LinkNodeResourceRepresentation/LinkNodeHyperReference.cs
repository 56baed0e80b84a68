/*
 * Adds an optional display name to the id-based hyper-reference for a link node, stored as an XML
 * attribute and a JSON member. An empty or null display name is treated as absent in both formats
 * and in HasData. The allowed keys extend the base list with DisplayName.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;

/// <summary>
/// LinkNodeHyperReference: provides Hyperlink references and summary Linknode information
/// </summary>
[XmlType]
[DataContract(Name = "LinkNode")]
public class LinkNodeHyperReference : IdHyperReferenceBase
{
    public LinkNodeHyperReference()
    {
    }

    public LinkNodeHyperReference(PropertyValueDictionary values)
        : base(values)
    {
    }

    public LinkNodeHyperReference(
        int? id,
        string name,
        string href,
        int? sortOrder,
        string displayName)
    {
        Id = id;
        Name = name;
        Href = href;
        SortOrder = sortOrder;
        DisplayName = displayName;
    }

    #region public properties

    [XmlAttribute(AttributeName = "DisplayName")]
    public string DisplayName
    {
        get
        {
            return GetValue<string>(PropertyType.DisplayName);
        }
        set
        {
            UpdateValue(PropertyType.DisplayName, value);
        }
    }

    /// <summary>
    /// Because of IsNullOrEmpty, a DisplayName of "" is left out of the XML attribute and returned
    /// as null to the JSON serializer, where EmitDefaultValue = false drops it.
    /// </summary>
    [XmlIgnore]
    public bool DisplayNameSpecified { get { return !string.IsNullOrEmpty(DisplayName); } }

    [XmlIgnore]
    [DataMember(Name = "DisplayName", EmitDefaultValue = false)]
    public string DisplayNameForJsonSerializer
    {
        get => DisplayNameSpecified ? DisplayName : null;
        set => DisplayName = value;
    }

    public override bool HasData
    {
        get
        {
            return base.HasData
                   || DisplayNameSpecified;
        }
    }

    public override object Clone()
    {
        // Id and SortOrder are nullable values copied by assignment. The string arguments are
        // immutable, so the clone refers to the same text.
        return new LinkNodeHyperReference(Id, Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone(), SortOrder, DisplayName);
    }
    #endregion public properties

    #region protected methods

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat(
            [
                PropertyType.DisplayName,
            ]);
    }
    #endregion protected methods
}
