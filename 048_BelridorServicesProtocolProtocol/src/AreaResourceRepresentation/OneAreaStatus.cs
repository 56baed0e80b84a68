/*
 * Wraps one AreaStatus and implements ICommuniqueBody, reading and writing the value through
 * GetValue and UpdateValue under PropertyType.AreaStatus, the only type GetAllowablePropertyTypes
 * admits. XmlSerializer writes the AreaStatus element only when AreaStatusSpecified is true.
 * DataContractSerializer ignores that property and goes through AreaStatusForJsonSerializer
 * instead, which yields null for an empty status so that EmitDefaultValue=false drops it. Clone
 * deep-copies the inner status through the single-argument constructor.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Represents a single area status
/// </summary>
[XmlType]
[DataContract]
public class OneAreaStatus : PropertyValueObjectBase, ICommuniqueBody
{
	public OneAreaStatus() { }

    public OneAreaStatus(PropertyValueDictionary values) :
        base(values)
    { }

    public OneAreaStatus(AreaStatus areaStatus)
    {
        AreaStatus = areaStatus;
    }

    [XmlElement]
    public AreaStatus AreaStatus
    {
        get { return GetValue<AreaStatus>(PropertyType.AreaStatus); }
        set { UpdateValue(PropertyType.AreaStatus, value); }
    }

    [XmlIgnore]
    public bool AreaStatusSpecified
    {
        // XmlSerializer finds this through the XSpecified naming convention; an AreaStatus that is
        // present but reports no data counts as unspecified and is left out.
        get { return AreaStatus != null && AreaStatus.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "AreaStatus", EmitDefaultValue = false)]
    public AreaStatus AreaStatusForJsonSerializer
    {
        get { return AreaStatusSpecified ? AreaStatus : null; }
        set { AreaStatus = value; }
    }

    public override bool HasData
    {
        get
        {
            return base.HasData || this.AreaStatusSpecified;
        }
    }

    #region ICloneable

    public override object Clone()
    {
        return new OneAreaStatus(AreaStatus == null ? null : (AreaStatus)AreaStatus.Clone());
    }

    #endregion

    #region PropertyValueObjectBase

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.AreaStatus,
        };
    }
    #endregion

}
