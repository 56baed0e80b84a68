/*
 * Holds a reference to the parent area in the hierarchy, read and written through GetValue and
 * UpdateValue under PropertyType.AreaHyperReference, the only type allowed. Area carries both
 * XmlElement and DataMember with no Specified gate, so both serializers emit it whenever it is
 * non-null; EmitDefaultValue=false drops only a null. HasData also counts the inner reference's
 * own HasData, and Clone deep-copies that reference.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Represents the parent area node reference in the area hierarchy used by the communique.
/// In addition to being used for data serialization, instances of this type are exposed 
/// directly by the public API.
/// </summary>
[XmlType(TypeName = "ParentArea")]
[DataContract(Name = "ParentArea")]
public class ParentAreaHyperReference : PropertyValueObjectBase
{
	public ParentAreaHyperReference() { }

    public ParentAreaHyperReference(PropertyValueDictionary values) : base(values) { }

    public ParentAreaHyperReference(AreaHyperReference areaHyperReference)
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
        get { return base.HasData || (Area != null && Area.HasData); }
    }

    #region ICloneable

    public override object Clone()
    {
		// A null Area stays null in the copy, and the constructor still assigns it through the
		// setter.
		AreaHyperReference? clonedArea = Area is null ? null : (AreaHyperReference)Area.Clone();
		return new ParentAreaHyperReference(clonedArea);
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
