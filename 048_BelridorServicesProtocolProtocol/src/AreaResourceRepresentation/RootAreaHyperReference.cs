/*
 * Holds a reference to the root area of the hierarchy and mirrors the parent-area type. The
 * reference is kept under PropertyType.AreaHyperReference, written by XmlSerializer and
 * DataContractSerializer whenever it is non-null, and deep-copied by Clone. Only the XML type and
 * contract name, RootArea, tell the two types apart on the wire.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Represents the root area node reference in the area hierarchy used by the communique.
/// In addition to being used for data serialization, instances of this type are exposed
/// directly by the public API.
/// </summary>
[XmlType(TypeName = "RootArea")]
[DataContract(Name = "RootArea")]
public class RootAreaHyperReference : PropertyValueObjectBase
{
    public RootAreaHyperReference() { }

    public RootAreaHyperReference(PropertyValueDictionary values) : base(values) { }

    public RootAreaHyperReference(AreaHyperReference areaHyperReference)
    {
        Area = areaHyperReference;
    }

    [XmlElement]
    [DataMember(EmitDefaultValue = false)]
    public AreaHyperReference Area
    {
        get { return GetValue<AreaHyperReference>(PropertyType.AreaHyperReference); }
        set { UpdateValue(PropertyType.AreaHyperReference, value); }
    }

    public override bool HasData
    {
        // An Area that is present but reports no data does not make this object count as holding
        // data.
        get { return base.HasData || (Area != null && Area.HasData); }
    }

    #region ICloneable

    public override object Clone()
    {
		AreaHyperReference? clonedArea = Area is null ? null : (AreaHyperReference)Area.Clone();
		return new RootAreaHyperReference(clonedArea);
    }

    #endregion

    #region PropertyValueObjectBase

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.AreaHyperReference,
        };
    }

    #endregion
}
