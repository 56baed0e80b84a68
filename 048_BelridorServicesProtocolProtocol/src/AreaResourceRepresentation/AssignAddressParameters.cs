/*
 * Carries the device reference supplied to an area's address assignment, kept under
 * PropertyType.DeviceHyperReference. XmlSerializer emits NewDevice only when NewDeviceSpecified is
 * true. DataContractSerializer uses NewDeviceForJsonSerializer instead, which returns null for an
 * absent or empty device so the member is omitted. Clone deep-copies the device reference.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

using System.Xml.Serialization;
using System.Collections.Generic;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using System.Runtime.Serialization;

/// <summary>
/// Represents the parameters for the AssignAddress operation of an AreaService
/// </summary>
[XmlType]
[DataContract]
public class AssignAddressParameters : PropertyValueObjectBase
{
	public AssignAddressParameters() { }

    public AssignAddressParameters(PropertyValueDictionary values) : base(values) { }

    /// <summary>
    /// The cast selects the dictionary overload, because a bare null would match both
    /// single-argument constructors and fail to compile. The base constructor therefore runs with
    /// no values before NewDevice is assigned.
    /// </summary>
    public AssignAddressParameters(DeviceHyperReference newDevice) : this((PropertyValueDictionary)null)
    {
        NewDevice = newDevice;
    }

    [XmlElement]
    public DeviceHyperReference NewDevice
    {
        get { return GetValue<DeviceHyperReference>(PropertyType.DeviceHyperReference); }
        set { UpdateValue(PropertyType.DeviceHyperReference, value); }
    }

    [XmlIgnore]
    public bool NewDeviceSpecified
    {
        get { return NewDevice != null && NewDevice.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "NewDevice", EmitDefaultValue = false)]
    public DeviceHyperReference NewDeviceForJsonSerializer
    {
        // The setter writes straight into NewDevice, so deserialized JSON lands in the same stored
        // value as XML.
        get { return NewDeviceSpecified ? NewDevice : null; }
        set { NewDevice = value; }
    }

    public override bool HasData
    {
        get
        {
            return base.HasData || NewDeviceSpecified;
        }
    }

    #region ICloneable

    public override object Clone()
    {
        return new AssignAddressParameters(NewDevice == null ? null : (DeviceHyperReference)NewDevice.Clone());
    }

    #endregion

    #region PropertyValueObjectBase

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.DeviceHyperReference,
        };
    }
    #endregion

}
