/*
 * Carries a list of alert server statuses, implements ICommuniqueBody, and keeps the list under
 * PropertyType.AlertServerStatuses. Both constructors end by assigning a fresh empty list when none is present, and the
 * Initialize override does the same after base.Initialize, so Count and ForEach can rely on a list
 * being present. XmlSerializer writes each entry as an AlertServerStatus item.
 * DataContractSerializer sees the list through AlertServerStatusesForJsonSerialization, which
 * yields null for an empty list so that EmitDefaultValue=false omits it.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AlertServerResourceRepresentation;

using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Represents status of multiple alert server instances.
/// </summary>
[XmlType(TypeName = "MultipleAlertServerStatuses")]
[DataContract(Name = "MultipleAlertServerStatuses")]
public class MultipleAlertServerStatuses : PropertyValueObjectBase, ICommuniqueBody
{
    #region Constructors
    /// <summary>
    /// This chains to the dictionary constructor with null, so the empty list is also created on
    /// the parameterless path that XmlSerializer uses.
    /// </summary>
    public MultipleAlertServerStatuses() : this(null)
    {
    }

    public MultipleAlertServerStatuses(PropertyValueDictionary values) :
        base(values)
    {
        // don't inline the call to CreateCollections() into the constructor; to support cloning, don't use the constructor to initialize
        // any data; instead, use the initialization code path exposed via the Initialize() method
        if (this.AlertServerStatuses == null)
        {
            this.CreateCollections();
        }
    }

    #endregion

    #region Properties
    [XmlArray]
    [XmlArrayItem("AlertServerStatus")]
    public List<AlertServerStatus> AlertServerStatuses
    {
        get { return GetValue<List<AlertServerStatus>>(PropertyType.AlertServerStatuses); }
        set { UpdateValue(PropertyType.AlertServerStatuses, value); }
    }

    [XmlIgnore]
    public bool AlertServerStatusesSpecified
    {
        // This reads Count directly and so relies on the list having been created; an empty list
        // counts as unspecified.
        get { return AlertServerStatuses.Count != 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "AlertServerStatuses", EmitDefaultValue = false)]
    public List<AlertServerStatus> AlertServerStatusesForJsonSerialization
    {
        get { return AlertServerStatusesSpecified ? AlertServerStatuses : null; }
        set { AlertServerStatuses = value; }
    }

    public override bool HasData
    {
        get { return base.HasData || AlertServerStatusesSpecified; }
    }

    #endregion

    #region ICloneable

    public override object Clone()
    {
        // The new instance starts with its own empty list, and each status is deep-copied into it
        // in the original order.
        MultipleAlertServerStatuses clone = new MultipleAlertServerStatuses();
        this.AlertServerStatuses.ForEach(alertServerStatus => clone.AlertServerStatuses.Add((AlertServerStatus)alertServerStatus.Clone()));
        return clone;
    }

    #endregion

    #region PropertyValueObjectBase

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.AlertServerStatuses,
        };
    }

    // the PropertyValueObjectBase() constructor is called before this code, so the static dictionaries will be initialized
    protected override void Initialize()
    {
        base.Initialize();

        this.CreateCollections();
    }

    #endregion

    #region Private Methods

    private void CreateCollections()
    {
        AlertServerStatuses = new List<AlertServerStatus>();
    }


    #endregion
}
