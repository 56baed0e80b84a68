/*
 * Wraps one alert server status, implements ICommuniqueBody, and keeps the status under
 * PropertyType.AlertServerStatus. XmlSerializer writes the status only while
 * AlertServerStatusSpecified holds. DataContractSerializer goes through
 * AlertServerStatusForJsonSerializer, which returns null for an empty status so that
 * EmitDefaultValue=false drops it. HasData combines base.HasData with that test, and Clone
 * deep-copies the inner status.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AlertServerResourceRepresentation;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Represents a single alert server status
/// </summary>
[XmlType]
[DataContract]
public class OneAlertServerStatus : PropertyValueObjectBase, ICommuniqueBody
{
	public OneAlertServerStatus() { }

    public OneAlertServerStatus(PropertyValueDictionary values) :
        base(values)
    { }

    public OneAlertServerStatus(AlertServerStatus alertServerStatus)
    {
        AlertServerStatus = alertServerStatus;
    }

    [XmlElement]
    public AlertServerStatus AlertServerStatus
    {
        get { return GetValue<AlertServerStatus>(PropertyType.AlertServerStatus); }
        set { UpdateValue(PropertyType.AlertServerStatus, value); }
    }

    [XmlIgnore]
    public bool AlertServerStatusSpecified
    {
        // A status counts as specified when it has a server reference with data or a Connection
        // value, since those are the only things its HasData checks.
        get { return AlertServerStatus != null && AlertServerStatus.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "AlertServerStatus", EmitDefaultValue = false)]
    public AlertServerStatus AlertServerStatusForJsonSerializer
    {
        get { return AlertServerStatusSpecified ? AlertServerStatus : null; }
        set { AlertServerStatus = value; }
    }

    public override bool HasData
    {
        get
        {
            return base.HasData || AlertServerStatusSpecified;
        }
    }

    #region ICloneable

    public override object Clone()
    {
        // The inner Clone rebuilds the status from its href and Connection, so the copy holds a
        // new server reference.
        return new OneAlertServerStatus(AlertServerStatus == null ? null : (AlertServerStatus)AlertServerStatus.Clone());
    }

    #endregion

    #region PropertyValueObjectBase

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.AlertServerStatus,
        };
    }
    #endregion

}
