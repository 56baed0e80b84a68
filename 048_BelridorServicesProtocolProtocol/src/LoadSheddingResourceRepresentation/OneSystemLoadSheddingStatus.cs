/*
 * Wraps one SystemLoadSheddingStatus as a communique body, stored under a single property key in
 * the base property dictionary. The nested status is written to XML and JSON only when it exists
 * and reports data. HasData, Clone and the allowed-key list all work on that one slot.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation;

/// <summary>
/// A OneSystemLoadSheddingStatus is an internal, event-based representation of the one and only global system LoadSheddingStatus resource.
/// </summary>
[XmlType]
[DataContract]
public class OneSystemLoadSheddingStatus : PropertyValueObjectBase, ICommuniqueBody
{
    #region constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public OneSystemLoadSheddingStatus()
    {
    }

    /// <summary>
    /// Constructor - used by deserializer.
    /// </summary>
    /// <param name="values"></param>
    public OneSystemLoadSheddingStatus(PropertyValueDictionary values)
        : base(values)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="systemLoadSheddingStatus"></param>
    public OneSystemLoadSheddingStatus(SystemLoadSheddingStatus systemLoadSheddingStatus)
    {
        SystemLoadSheddingStatus = systemLoadSheddingStatus;
    }

    #endregion constructors

    #region public properties

    [XmlElement]
    public SystemLoadSheddingStatus SystemLoadSheddingStatus
    {
        get
        {
            return GetValue<SystemLoadSheddingStatus>(PropertyType.SystemLoadSheddingStatus);
        }
        set
        {
            UpdateValue(PropertyType.SystemLoadSheddingStatus, value);
        }
    }

    /// <summary>
    /// XmlSerializer reads this flag through its Specified naming pattern, so a null or empty
    /// nested status leaves the element out.
    /// </summary>
    [XmlIgnore]
    public bool SystemLoadSheddingStatusSpecified => SystemLoadSheddingStatus != null && SystemLoadSheddingStatus.HasData;

    [XmlIgnore]
    [DataMember(Name = "SystemLoadSheddingStatus", EmitDefaultValue = false)]
    public SystemLoadSheddingStatus SystemLoadSheddingStatusForJsonSerializer
    {
        // Returning null for an empty status lets EmitDefaultValue = false drop the member. The
        // setter writes straight to the stored property, so deserialized JSON lands in the same
        // slot as XML.
        get => SystemLoadSheddingStatusSpecified ? SystemLoadSheddingStatus : null;
        set => SystemLoadSheddingStatus = value;
    }

    public override bool HasData => base.HasData || SystemLoadSheddingStatusSpecified;

    #endregion public properties

    #region public methods

    public override object Clone()
    {
        // This is a deep copy: the nested status is copied through its own Clone, so changes to
        // the copy do not reach the original.
        return new OneSystemLoadSheddingStatus(
            SystemLoadSheddingStatus == null ? null : (SystemLoadSheddingStatus)SystemLoadSheddingStatus.Clone()
        );
    }

    #endregion public methods

    #region protected methods

    /// <summary>
    /// Only the one status key is listed, and no base keys are added here, unlike the types built
    /// on IdHyperReferenceBase.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return
        [
            PropertyType.SystemLoadSheddingStatus,
        ];
    }

    #endregion protected methods
}
