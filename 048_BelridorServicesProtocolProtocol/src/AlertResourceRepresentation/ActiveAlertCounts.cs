/*
 * Reports a total number of active alerts and a list of per-type counts, kept under
 * PropertyType.TotalAlertCount and PropertyType.AlertCountPairs. JSON uses the nullable
 * TotalAlertCount directly, while XML uses the non-nullable projection
 * TotalAlertCountForXmlSerializer. In XML the pair list is written as AlertCountPairs items; in
 * JSON it goes through AlertCountPairsForJsonSerialization and is null when empty. The dictionary
 * constructor and Initialize create an empty pair list, while the list constructor stores whatever
 * list it is given.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Represents the counted alert types
/// </summary>
[XmlType(TypeName = "ActiveAlertCounts")]
[DataContract(Name = "ActiveAlertCounts")]
public class ActiveAlertCounts : PropertyValueObjectBase
{
	public ActiveAlertCounts() { }

    public ActiveAlertCounts(PropertyValueDictionary values) : base(values)
    {
        this.CreateCollections();
    }

    public ActiveAlertCounts(List<AlertCountPair> alertCountPairs, int? totalAlertCount)
    {
        AlertCountPairs = alertCountPairs;
        TotalAlertCount = totalAlertCount;
    }

    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? TotalAlertCount
    {
        get { return GetValue<int?>(PropertyType.TotalAlertCount); }
        set { UpdateValue(PropertyType.TotalAlertCount, value); }
    }

    [XmlElement(ElementName = "TotalAlertCount")]
    public int TotalAlertCountForXmlSerializer
    {
        // This reads TotalAlertCount.Value, so TotalAlertCount must hold a value whenever the
        // getter runs; otherwise an InvalidOperationException is thrown.
        get { return TotalAlertCount.Value; }
        set { TotalAlertCount = value; }
    }

    [XmlIgnore]
    public bool TotalAlertCountXmlSerializerSpecified
    {
        get { return TotalAlertCount.HasValue; }
    }

    [XmlIgnore]
    public bool TotalAlertCountForXmlSerializerSpecified
    {
        get { return TotalAlertCount.HasValue; }
    }

    [XmlArray]
    [XmlArrayItem("AlertCountPairs")]
    public List<AlertCountPair> AlertCountPairs
    {
        get { return GetValue<List<AlertCountPair>>(PropertyType.AlertCountPairs); }
        set { UpdateValue(PropertyType.AlertCountPairs, value); }
    }

    [XmlIgnore]
    public bool AlertCountPairsSpecified
    {
        // Null and empty lists both count as unspecified, so neither one is emitted.
        get { return AlertCountPairs != null && AlertCountPairs.Count != 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "AlertCountPairs", EmitDefaultValue = false)]
    public List<AlertCountPair> AlertCountPairsForJsonSerialization
    {
        get { return AlertCountPairsSpecified ? AlertCountPairs : null; }
        set { AlertCountPairs = value; }
    }
    public override bool HasData
    {
        get
        {
            // A zero total still counts as data: TotalAlertCount = 0 with no pairs gives HasValue
            // true, so HasData is true.
            return base.HasData || AlertCountPairsSpecified || TotalAlertCountXmlSerializerSpecified;
        }
    }


    #region Clone

    public override object Clone()
    {
        // Each pair is deep-copied into a new list, and the total is a nullable value copied as
        // is.
        var alertCountPairs = new List<AlertCountPair>();
        foreach (var alert in AlertCountPairs)
        {
            alertCountPairs.Add((AlertCountPair)alert.Clone());
        }

        return new ActiveAlertCounts(alertCountPairs, TotalAlertCount);
    }
    #endregion

    #region PropertyValueObjectBase

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.AlertCountPairs,
            PropertyType.TotalAlertCount,
        };
    }
    // the PropertyValueObjectBase() constructor is called before this code, so the static dictionaries will be initialized
    protected override void Initialize()
    {
        base.Initialize();
        CreateCollections();
    }

    #endregion

    #region Private Methods

    private void CreateCollections()
    {
        this.AlertCountPairs = new List<AlertCountPair>();
    }

    #endregion
}
