/*
 * Describes the current colour-tuning state of a light as five optional parts: a Kelvin trim
 * range, a white level in Kelvin, an XY level, a hue/saturation level and an RGB level.
 * ColorTuningStatus keeps each part in the base property store and, like ColorTuningProperties,
 * exposes it through a Specified flag and a JSON view that returns null for parts without data.
 * Each leaf type holds nullable numbers. For every number it pairs a nullable property used for
 * JSON with a non-nullable XML property and a Specified flag driven by HasValue, so an unset
 * number is left out of both formats. Every type builds its HasData and Clone from these same
 * checks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;

/// <summary>
/// A part that is present but has no data is treated like an absent one by HasData, by Clone and by
/// both serializers.
/// </summary>
[XmlType]
[DataContract]
public class ColorTuningStatus:PropertyValueObjectBase
{
    #region Constructors

    public ColorTuningStatus()
    {
    }

    public ColorTuningStatus(PropertyValueDictionary values):base(values)
    {
    }

    /// <summary>
    /// Assigns each part through its property setter, so null arguments also go to UpdateValue; the
    /// parameter order is Kelvin range, white, XY, HSV, RGB.
    /// </summary>
    public ColorTuningStatus(
        KelvinRange? kelvinRange,WhiteTuningLevel? whiteTuningLevel,XYTuningLevel? xyTuningLvel,HSVTuningLevel? hsvTuningLevel,RGBTuningLevel? rgbTuningLevel)
    {
        KelvinRange=kelvinRange;
        WhiteTuningLevel=whiteTuningLevel;
        XYTuningLevel=xyTuningLvel;
        HSVTuningLevel=hsvTuningLevel;
        RGBTuningLevel=rgbTuningLevel;
    }

    #endregion

    #region Public Properties

    [StatusProperty(true)]
    [XmlElement]
    public KelvinRange? KelvinRange
    {
        get => GetValue<KelvinRange>(PropertyType.KelvinRange);
        set => UpdateValue(PropertyType.KelvinRange,value);
    }

    /// <summary>
    /// Requires both a part and data in it, so an empty KelvinRange is neither written to XML nor
    /// counted by HasData.
    /// </summary>
    [XmlIgnore]
    public bool KelvinRangeSpecified => KelvinRange!=null && KelvinRange.HasData;

    [XmlIgnore]
    [DataMember(Name="KelvinRange",EmitDefaultValue=false)]
    public KelvinRange? KelvinRangeForJsonSerialization
    {
        // Returning null here makes EmitDefaultValue=false leave the member out of JSON. The
        // setter assigns KelvinRange, so deserialized values go into the property store.
        get => KelvinRangeSpecified ? KelvinRange : null;
        set => KelvinRange=value;
    }

    [StatusProperty(true)]
    [XmlElement]
    public WhiteTuningLevel? WhiteTuningLevel
    {
        get => GetValue<WhiteTuningLevel>(PropertyType.WhiteTuningLevel);
        set => UpdateValue(PropertyType.WhiteTuningLevel,value);
    }

    [XmlIgnore]
    public bool WhiteTuningLevelSpecified => WhiteTuningLevel!=null && WhiteTuningLevel.HasData;

    [XmlIgnore]
    [DataMember(Name="WhiteTuningLevel",EmitDefaultValue=false)]
    public WhiteTuningLevel? WhiteTuningLevelForJsonSerialization
    {
        get => WhiteTuningLevelSpecified ? WhiteTuningLevel : null;
        set => WhiteTuningLevel=value;
    }

    [StatusProperty(true)]
    [XmlElement]
    public XYTuningLevel? XYTuningLevel
    {
        get => GetValue<XYTuningLevel>(PropertyType.XYTuningLevel);
        set => UpdateValue(PropertyType.XYTuningLevel,value);
    }

    /// <summary>
    /// The XY, HSV and RGB flags follow the same rule as KelvinRangeSpecified: a present part whose
    /// own HasData is false counts as absent.
    /// </summary>
    [XmlIgnore]
    public bool XYTuningLevelSpecified => XYTuningLevel!=null && XYTuningLevel.HasData;

    [XmlIgnore]
    [DataMember(Name="XYTuningLevel",EmitDefaultValue=false)]
    public XYTuningLevel? XYTuningLevelForJsonSerialization
    {
        get => XYTuningLevelSpecified ? XYTuningLevel : null;
        set => XYTuningLevel=value;
    }

    [StatusProperty(true)]
    [XmlElement]
    public HSVTuningLevel? HSVTuningLevel
    {
        get => GetValue<HSVTuningLevel>(PropertyType.HSVTuningLevel);
        set => UpdateValue(PropertyType.HSVTuningLevel,value);
    }

    [XmlIgnore]
    public bool HSVTuningLevelSpecified => HSVTuningLevel!=null && HSVTuningLevel.HasData;

    [XmlIgnore]
    [DataMember(Name="HSVTuningLevel",EmitDefaultValue=false)]
    public HSVTuningLevel? HSVTuningLevelForJsonSerialization
    {
        get => HSVTuningLevelSpecified ? HSVTuningLevel : null;
        set => HSVTuningLevel=value;
    }

    [StatusProperty(true)]
    [XmlElement]
    public RGBTuningLevel? RGBTuningLevel
    {
        get => GetValue<RGBTuningLevel>(PropertyType.RGBTuningLevel);
        set => UpdateValue(PropertyType.RGBTuningLevel,value);
    }

    [XmlIgnore]
    public bool RGBTuningLevelSpecified => RGBTuningLevel!=null && RGBTuningLevel.HasData;

    [XmlIgnore]
    [DataMember(Name="RGBTuningLevel",EmitDefaultValue=false)]
    public RGBTuningLevel? RGBTuningLevelForJsonSerialization
    {
        get => RGBTuningLevelSpecified ? RGBTuningLevel : null;
        set => RGBTuningLevel=value;
    }

    /// <summary>
    /// True when the base reports data or any one part has data. For example, a status holding only
    /// WhiteTuningLevel(2700) is true, while one holding only an empty XYTuningLevel depends on the
    /// base alone.
    /// </summary>
    public override bool HasData => base.HasData
        || KelvinRangeSpecified
        || WhiteTuningLevelSpecified
        || XYTuningLevelSpecified
        || RGBTuningLevelSpecified
        || HSVTuningLevelSpecified;

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Clones only the parts that have data and passes null for the rest, so copying a status that
    /// holds an empty XYTuningLevel gives a copy whose XYTuningLevel is null.
    /// </summary>
    public override object Clone()
    {
        return new ColorTuningStatus(KelvinRangeSpecified ? (KelvinRange)KelvinRange!.Clone() : null,WhiteTuningLevelSpecified ? (WhiteTuningLevel)WhiteTuningLevel!.Clone() : null,
            XYTuningLevelSpecified ? (XYTuningLevel)XYTuningLevel!.Clone() : null,HSVTuningLevelSpecified ? (HSVTuningLevel)HSVTuningLevel!.Clone() : null,
            RGBTuningLevelSpecified ? (RGBTuningLevel)RGBTuningLevel!.Clone() : null);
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
            PropertyType.KelvinRange,
            PropertyType.WhiteTuningLevel,
            PropertyType.XYTuningLevel,
            PropertyType.HSVTuningLevel,
            PropertyType.RGBTuningLevel
        ];
    #endregion
}

/// <summary>
/// Holds one white level in Kelvin, stored in the property store under the KelvinLevel key.
/// </summary>
[XmlType]
[DataContract]
public class WhiteTuningLevel:PropertyValueObjectBase
{
    #region Constructors

    public WhiteTuningLevel()
    {
    }

    public WhiteTuningLevel(PropertyValueDictionary values):base(values)
    {
    }

    public WhiteTuningLevel(double? kelvin)
    {
        Kelvin=kelvin;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// The nullable property carries the DataMember, so JSON leaves it out when it is unset; XML
    /// ignores it and uses KelvinForXmlSerializer instead.
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public double? Kelvin
    {
        get => GetValue<double?>(PropertyType.KelvinLevel);
        set => UpdateValue(PropertyType.KelvinLevel,value);
    }

    /// <summary>
    /// Reads Kelvin.Value, so it is meaningful only when Kelvin has a value; the XML serializer
    /// checks KelvinForXmlSerializerSpecified before reading it.
    /// </summary>
    [XmlElement(ElementName="Kelvin")]
    public double KelvinForXmlSerializer
    {
        get => Kelvin.Value;
        set => Kelvin=value;
    }

    [XmlIgnore]
    public bool KelvinForXmlSerializerSpecified => Kelvin.HasValue;

    /// <summary>
    /// Example: new WhiteTuningLevel(3000) has data and is written as Kelvin 3000, while new
    /// WhiteTuningLevel(null) adds nothing beyond base.HasData.
    /// </summary>
    public override bool HasData => base.HasData || Kelvin.HasValue;

    #endregion

    #region Overrides of PropertyValueObjectBase

    /// <summary>
    /// Gets the allowable property types.
    /// </summary>
    /// <returns>
    /// The allowable property types.
    /// </returns>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => [PropertyType.KelvinLevel];
    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        // Copies the nullable value, so an unset Kelvin stays unset in the clone.
        return new WhiteTuningLevel(Kelvin);
    }

    #endregion
}

/// <summary>
/// Holds the high and low trim ends of a Kelvin range, stored under the HighEndTrim and LowEndTrim
/// keys; either end may be set on its own.
/// </summary>
[XmlType]
[DataContract]
public class KelvinRange:PropertyValueObjectBase
{
    #region Constructors

    public KelvinRange()
    {
    }

    public KelvinRange(PropertyValueDictionary values):base(values)
    {
    }

    /// <summary>
    /// Example: new KelvinRange(6500, null) sets only the high end, so XML and JSON both carry
    /// HighEnd 6500 and no LowEnd.
    /// </summary>
    public KelvinRange(double? highEnd,double? lowEnd)
    {
        HighEnd=highEnd;
        LowEnd=lowEnd;
    }

    #endregion

    #region Public Properties

    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public double? HighEnd
    {
        get => GetValue<double?>(PropertyType.HighEndTrim);
        set => UpdateValue(PropertyType.HighEndTrim,value);
    }

    /// <summary>
    /// Follows the same XML pattern as Kelvin: HighEndForXmlSerializerSpecified gates the read of
    /// HighEnd.Value, and deserializing sets HighEnd through the nullable property.
    /// </summary>
    [XmlElement(ElementName="HighEnd")]
    public double HighEndForXmlSerializer
    {
        get => HighEnd.Value;
        set => HighEnd=value;
    }

    [XmlIgnore]
    public bool HighEndForXmlSerializerSpecified => HighEnd.HasValue;

    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public double? LowEnd
    {
        get => GetValue<double?>(PropertyType.LowEndTrim);
        set => UpdateValue(PropertyType.LowEndTrim,value);
    }

    [XmlElement(ElementName="LowEnd")]
    public double LowEndForXmlSerializer
    {
        get => LowEnd.Value;
        set => LowEnd=value;
    }

    [XmlIgnore]
    public bool LowEndForXmlSerializerSpecified => LowEnd.HasValue;

    /// <summary>
    /// True if either end is set, in addition to any base data.
    /// </summary>
    public override bool HasData => base.HasData || HighEnd.HasValue || LowEnd.HasValue;

    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        return new KelvinRange(HighEnd,LowEnd);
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
            PropertyType.HighEndTrim,
            PropertyType.LowEndTrim
        ];

    #endregion
}

/// <summary>
/// Holds an X and a Y level as doubles under the X and Y keys; each coordinate is optional and is
/// written only when set.
/// </summary>
[XmlType]
[DataContract]
public class XYTuningLevel:PropertyValueObjectBase
{
    #region Constructors

    public XYTuningLevel()
    {
    }

    public XYTuningLevel(PropertyValueDictionary values):base(values)
    {
    }

    public XYTuningLevel(double? x,double? y)
    {
        X=x;
        Y=y;
    }

    #endregion

    #region Public Properties

    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public double? X
    {
        get => GetValue<double?>(PropertyType.X);
        set => UpdateValue(PropertyType.X,value);
    }

    /// <summary>
    /// Written as XML element X, and read only when XForXmlSerializerSpecified is true, that is,
    /// when X has a value.
    /// </summary>
    [XmlElement(ElementName="X")]
    public double XForXmlSerializer
    {
        get => X.Value;
        set => X=value;
    }

    [XmlIgnore]
    public bool XForXmlSerializerSpecified => X.HasValue;


    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public double? Y
    {
        get => GetValue<double?>(PropertyType.Y);
        set => UpdateValue(PropertyType.Y,value);
    }

    [XmlElement(ElementName="Y")]
    public double YForXmlSerializer
    {
        // Setting this from XML stores the parsed double back through Y, so a round trip keeps Y
        // set.
        get => Y.Value;
        set => Y=value;
    }

    [XmlIgnore]
    public bool YForXmlSerializerSpecified => Y.HasValue;

    /// <summary>
    /// Example: new XYTuningLevel(0.31, null) has data, and its clone is new XYTuningLevel(0.31,
    /// null).
    /// </summary>
    public override bool HasData => base.HasData || X.HasValue || Y.HasValue;

    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        return new XYTuningLevel(X,Y);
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
            PropertyType.X,
            PropertyType.Y
        ];

    #endregion
}

/// <summary>
/// Holds hue and saturation as integers under the Hue and Saturation keys; values are passed to the
/// store as given.
/// </summary>
[XmlType]
[DataContract]
public class HSVTuningLevel:PropertyValueObjectBase
{
    #region Constructors

    public HSVTuningLevel()
    {
    }

    public HSVTuningLevel(PropertyValueDictionary values):base(values)
    {
    }

    public HSVTuningLevel(int? hue,int? saturation)
    {
        Hue=hue;
        Saturation=saturation;
    }

    #endregion

    #region Public Properties

    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Hue
    {
        // Stored under the Hue key; the paired HueForXmlSerializer reads and writes through this
        // property.
        get => GetValue<int?>(PropertyType.Hue);
        set => UpdateValue(PropertyType.Hue,value);
    }

    /// <summary>
    /// Written as XML element Hue, gated by HueForXmlSerializerSpecified so that an unset hue is
    /// not written.
    /// </summary>
    [XmlElement(ElementName="Hue")]
    public int HueForXmlSerializer
    {
        get => Hue.Value;
        set => Hue=value;
    }

    [XmlIgnore]
    public bool HueForXmlSerializerSpecified => Hue.HasValue;

    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Saturation
    {
        get => GetValue<int?>(PropertyType.Saturation);
        set => UpdateValue(PropertyType.Saturation,value);
    }

    [XmlElement(ElementName="Saturation")]
    public int SaturationForXmlSerializer
    {
        get => Saturation.Value;
        set => Saturation=value;
    }

    [XmlIgnore]
    public bool SaturationForXmlSerializerSpecified => Saturation.HasValue;

    /// <summary>
    /// True if either value is set; for example, HSVTuningLevel(null, 80) counts as data even
    /// without a hue.
    /// </summary>
    public override bool HasData => base.HasData || Hue.HasValue || Saturation.HasValue;

    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        // Copies both nullable values, so an unset hue or saturation stays unset.
        return new HSVTuningLevel(Hue,Saturation);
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
            PropertyType.Hue,
            PropertyType.Saturation
        ];

    #endregion
}

/// <summary>
/// Holds red, green and blue levels as integers under the Red, Green and Blue keys, each optional
/// and serialized only when set.
/// </summary>
[XmlType]
[DataContract]
public class RGBTuningLevel:PropertyValueObjectBase
{
    #region Constructors

    public RGBTuningLevel()
    {
    }

    public RGBTuningLevel(PropertyValueDictionary values):base(values)
    {
    }

    /// <summary>
    /// Example: new RGBTuningLevel(255, null, 0) writes Red 255 and Blue 0 but no Green. Zero is a
    /// value, so Blue is still written in both XML and JSON.
    /// </summary>
    public RGBTuningLevel(int? red,int? green,int? blue)
    {
        Red=red;
        Green=green;
        Blue=blue;
    }

    #endregion

    #region Public Properties

    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Red
    {
        get => GetValue<int?>(PropertyType.Red);
        set => UpdateValue(PropertyType.Red,value);
    }

    [XmlElement(ElementName="Red")]
    public int RedForXmlSerializer
    {
        // Written as XML element Red; the read of Red.Value happens only when
        // RedForXmlSerializerSpecified is true.
        get => Red.Value;
        set => Red=value;
    }

    [XmlIgnore]
    public bool RedForXmlSerializerSpecified => Red.HasValue;

    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Green
    {
        get => GetValue<int?>(PropertyType.Green);
        set => UpdateValue(PropertyType.Green,value);
    }

    [XmlElement(ElementName="Green")]
    public int GreenForXmlSerializer
    {
        get => Green.Value;
        set => Green=value;
    }

    [XmlIgnore]
    public bool GreenForXmlSerializerSpecified => Green.HasValue;

    [XmlIgnore]
    [DataMember(EmitDefaultValue=false)]
    public int? Blue
    {
        get => GetValue<int?>(PropertyType.Blue);
        set => UpdateValue(PropertyType.Blue,value);
    }

    [XmlElement(ElementName="Blue")]
    public int BlueForXmlSerializer
    {
        get => Blue.Value;
        set => Blue=value;
    }

    [XmlIgnore]
    public bool BlueForXmlSerializerSpecified => Blue.HasValue;

    public override bool HasData => base.HasData || Red.HasValue || Green.HasValue || Blue.HasValue;

    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        // Copies the three nullable values, so unset channels stay unset in the clone.
        return new RGBTuningLevel(Red,Green,Blue);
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
            PropertyType.Red,
            PropertyType.Green,
            PropertyType.Blue
        ];

    #endregion
}
