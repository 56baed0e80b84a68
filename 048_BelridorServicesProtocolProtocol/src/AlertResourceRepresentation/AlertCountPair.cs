/*
 * Pairs an alert type with its count of active alerts, kept under PropertyType.AlertType and
 * PropertyType.AlertCount, the two types that GetAllowablePropertyTypes yields. AlertType travels
 * in both XML and JSON as the string AlertTypeForSerialization. AlertCount is written directly to
 * JSON and to XML through the int projection AlertCountForXmlSerializer. Equals compares only
 * these two values.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;

using System.Collections.Generic;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using System.Runtime.Serialization;

/// <summary>
/// Represents an AlertType and its count of active alerts
/// </summary>
[XmlType]
[DataContract]
public class AlertCountPair : PropertyValueObjectBase
{
	public AlertCountPair() { }

    public AlertCountPair(PropertyValueDictionary values) : base(values) { }

	public AlertCountPair(AlertTypes? alertType, int? alertCount)
    {
        AlertType = alertType;
        AlertCount = alertCount;
    }

    /// <summary>
    /// Gets or sets the alert type.
    /// </summary>
    [XmlIgnore]
    public AlertTypes? AlertType
    {
        get { return GetValue<AlertTypes?>(PropertyType.AlertType); }
        set { UpdateValue(PropertyType.AlertType, value); }
    }

    [DataMember(Name = "AlertType", EmitDefaultValue = false)]
    [XmlElement(ElementName = "AlertType")]
	public string? AlertTypeForSerialization
    {
        get { return AlertType.HasValue ? AlertType.Value.ToIntegrationString() : null; }
        set
        {
            // Null or empty input clears AlertType instead of being parsed.
            if (string.IsNullOrEmpty(value))
            {
                AlertType = null;
            }
            else
            {
                AlertType = value.ParseIntegrationString<AlertTypes>();
            }
        }
    }

    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? AlertCount
    {
        get { return GetValue<int?>(PropertyType.AlertCount); }
        set { UpdateValue(PropertyType.AlertCount, value); }
    }

    [XmlElement(ElementName = "AlertCount")]
    public int AlertCountForXmlSerializer
    {
        // Reading AlertCount.Value throws when AlertCount is null; XmlSerializer consults
        // AlertCountForXmlSerializerSpecified and leaves the element out in that case.
        get { return AlertCount.Value; }
        set { AlertCount = value; }
    }

    [XmlIgnore]
    public bool AlertCountForXmlSerializerSpecified
    {
        get { return AlertCount.HasValue; }
    }

    public override bool HasData
    {
        // Either value alone is enough to count as data, including a count of zero.
        get { return base.HasData || AlertType.HasValue || AlertCount.HasValue; }
    }

    #region Clone

    public override object Clone()
    {
        return new AlertCountPair(AlertType, AlertCount);
    }
    #endregion

    #region PropertyValueObjectBase

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        yield return PropertyType.AlertType;
        yield return PropertyType.AlertCount;
    }

    #endregion

    #region Overrides

    public override bool Equals(object obj)
    {
        var other = obj as AlertCountPair;

        if (other == null)
        {
            return false;
        }

        // Lifted nullable equality applies here: counts of 3 and 3 match, 3 against null does not,
        // and null against null does. A null argument, or one that is not an AlertCountPair,
        // returns false before any comparison.
        return this.AlertType == other.AlertType && this.AlertCount == other.AlertCount;
    }

    #endregion
}
