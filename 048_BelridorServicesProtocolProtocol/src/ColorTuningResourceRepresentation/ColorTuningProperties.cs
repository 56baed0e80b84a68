/*
 * Holds colour-tuning settings for a light; so far the only part is a white-tuning section giving
 * the allowed high-end and low-end Kelvin ranges. Each value has three views: a typed property, a
 * Specified flag that the XML serializer checks, and a JSON property that returns null when the
 * value holds no data. That way an empty section is left out of both the XML and the JSON output.
 * Clone and HasData both go through the same Specified flags.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.RangeRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;

[XmlType]
[DataContract]
public class ColorTuningProperties:PropertyValueObjectBase
{
    #region Constructors

    public ColorTuningProperties()
    {
    }

    public ColorTuningProperties(PropertyValueDictionary values):base(values)
    {
    }

    /// <summary>
    /// Stores the section through the WhiteTuning setter, so it goes into the base property store
    /// under the WhiteTuning key.
    /// </summary>
    public ColorTuningProperties(WhiteTuning? whiteTuning)
    {
        WhiteTuning=whiteTuning;
    }

    #endregion

    #region Public Properties

    [XmlElement]
    public WhiteTuning? WhiteTuning
    {
        get => GetValue<WhiteTuning>(PropertyType.WhiteTuning);
        set => UpdateValue(PropertyType.WhiteTuning,value);
    }

    /// <summary>
    /// True only when a section is present and reports data; when this is false the XML serializer
    /// skips the WhiteTuning element.
    /// </summary>
    [XmlIgnore]
    public bool WhiteTuningSpecified => WhiteTuning!=null && WhiteTuning.HasData;

    [XmlIgnore]
    [DataMember(Name="WhiteTuning",EmitDefaultValue=false)]
    public WhiteTuning? WhiteTuningForJsonSerialization
    {
        // Returning null for an empty section lets EmitDefaultValue=false drop it from JSON, which
        // matches the XML output.
        get => WhiteTuningSpecified ? WhiteTuning : null;
        set => WhiteTuning=value;
    }

    public override bool HasData => base.HasData || WhiteTuningSpecified;

    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        // An empty section is dropped rather than cloned, so the copy's WhiteTuning is null.
        return new ColorTuningProperties(WhiteTuningSpecified ? (WhiteTuning)WhiteTuning!.Clone() : null);
    }

    #endregion

    #region Overrides of PropertyValueObjectBase

    /// <summary>
    /// Gets the allowable property types.
    /// </summary>
    /// <returns>
    /// The allowable property types.
    /// </returns>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() =>
        [
            PropertyType.WhiteTuning
        ];
    #endregion
}


[XmlType]
[DataContract]
public class WhiteTuning:PropertyValueObjectBase
{
    #region Constructors

    public WhiteTuning()
    {
    }

    public WhiteTuning(PropertyValueDictionary values):base(values)
    {
    }

    /// <summary>
    /// Each non-null Range is wrapped in a new RangeForSerialization; a null range stays null.
    /// </summary>
    public WhiteTuning(Range<double>? highEndAllowableKelvinRange,Range<double>? lowEndAllowableKelvinRange)
    {
        HighEndAllowableKelvinRange=highEndAllowableKelvinRange==null ? null : new RangeForSerialization<double>(highEndAllowableKelvinRange);

        LowEndAllowableKelvinRange=lowEndAllowableKelvinRange==null ? null : new RangeForSerialization<double>(lowEndAllowableKelvinRange);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// These two ranges are kept in the base property store through GetValue and UpdateValue,
    /// and HasData tests each one directly.
    /// </summary>
    [XmlElement]
    public RangeForSerialization<double>? HighEndAllowableKelvinRange
    {
        get => GetValue<RangeForSerialization<double>>(PropertyType.HighEndAllowableKelvinRange);
        set => UpdateValue(PropertyType.HighEndAllowableKelvinRange,value);
    }

    [XmlIgnore]
    public bool HighEndAllowableKelvinRangeSpecified => HighEndAllowableKelvinRange!=null && HighEndAllowableKelvinRange.HasData;

    [XmlIgnore]
    [DataMember(Name="HighEndAllowableKelvinRange",EmitDefaultValue=false)]
    public RangeForSerialization<double>? HighEndAllowableKelvinRangeForJsonSerialization
    {
        get => HighEndAllowableKelvinRangeSpecified ? HighEndAllowableKelvinRange : null;
        set => HighEndAllowableKelvinRange=value;
    }

    [XmlElement]
    public RangeForSerialization<double>? LowEndAllowableKelvinRange
    {
        get => GetValue<RangeForSerialization<double>>(PropertyType.LowEndAllowableKelvinRange);
        set => UpdateValue(PropertyType.LowEndAllowableKelvinRange,value);
    }

    [XmlIgnore]
    public bool LowEndAllowableKelvinRangeSpecified => LowEndAllowableKelvinRange!=null && LowEndAllowableKelvinRange.HasData;

    [XmlIgnore]
    [DataMember(Name="LowEndAllowableKelvinRange",EmitDefaultValue=false)]
    public RangeForSerialization<double>? LowEndAllowableKelvinRangeForJsonSerialization
    {
        get => LowEndAllowableKelvinRangeSpecified ? LowEndAllowableKelvinRange : null;
        set => LowEndAllowableKelvinRange=value;
    }

    /// <summary>
    /// Example: with only a high-end range that has data, HasData is true and only
    /// HighEndAllowableKelvinRange is written.
    /// </summary>
    public override bool HasData => base.HasData || HighEndAllowableKelvinRangeSpecified || LowEndAllowableKelvinRangeSpecified;

    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        // Passes the inner Range values back through the constructor, which gives the clone its
        // own RangeForSerialization wrappers. Unlike the other Clone methods here, a range is
        // carried over even when it reports no data.
        return new WhiteTuning(HighEndAllowableKelvinRange == null ? null : HighEndAllowableKelvinRange.Range,LowEndAllowableKelvinRange == null ? null : LowEndAllowableKelvinRange.Range);
    }

    #endregion

    #region Overrides of PropertyValueObjectBase

    /// <summary>
    /// Gets the allowable property types.
    /// </summary>
    /// <returns>
    /// The allowable property types.
    /// </returns>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() =>
        [
            PropertyType.HighEndAllowableKelvinRange,
            PropertyType.LowEndAllowableKelvinRange
        ];

    #endregion
}
