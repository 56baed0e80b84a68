/*
 * Holds a space type's status: a space type link, high and low end trims, occupied and unoccupied
 * levels, three timeouts in seconds and an optional occupancy active state. Each value is kept in
 * the base property store under its own PropertyType key. Every value has a Specified check and a
 * serializer-facing twin, so XmlSerializer and the DataMember-based JSON serializer both drop
 * values that are null, empty or carry no data. Nullable timeouts reach XML as plain ints, written
 * only when HasValue, and the active state travels as an integration string. HasData, Clone and
 * the allowable key list all cover the same nine properties.
 */
using System.Collections.Generic;using System.Xml.Serialization;using Belridor.Core.Utils;using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;using Belridor.Services.Protocol.ProtocolDataContract.Annotation;using System.Runtime.Serialization;using System.Collections.ObjectModel;
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{[XmlType]
/// <summary>   The space status can provide the trim values, occupied and unoccupied levels and space type.</summary>
/// <seealso cref="T:Belridor.Services.Protocol.ProtocolDataContract.PropertyValueObjectBase"/>
[DataContract]public class SpaceTypeStatus : PropertyValueObjectBase{/// <summary>   Initializes a new instance of the Space Status object.</summary>
/// <summary>
/// Leaves every property unset, so all Specified checks are false and HasData rests on base.HasData
/// alone; XmlSerializer needs this public parameterless form. The name and href constructor below
/// always creates a SpaceType link and passes null for everything else. Example: new
/// SpaceTypeStatus { AfterHoursTimeout = 300 } makes HasData true through the AfterHoursTimeout !=
/// null test. Among this class's elements, only AfterHoursTimeout, with 300, is then written to
/// XML, because the other Specified flags stay false and the active state string is null. An empty
/// HighEndTrim counts as unspecified, just like null.
/// </summary>
public SpaceTypeStatus() { }/// <summary>   Initializes a new instance of the Space Status object from its <see cref="T:Belridor.Services.Protocol.ProtocolDataContract.PropertyValueDictionary"/>.</summary>
/// <param name="values"> Property value object.</param>
public SpaceTypeStatus(PropertyValueDictionary values) : base(values){}/// <summary> Initializes a new instance of the Space Status class.</summary>
/// <param name="name">                     The name.</param>
/// <param name="href">                     The hyperlink reference.</param>
public SpaceTypeStatus(string name, string href):this(name, href, highEndTrim:null, lowEndTrim:null, occupiedLevel:null, unoccupiedLevel:null, additionalOccupancyTimeout:null, afterHoursTimeout:null, blinkWarnTimeout:null, occupancyActiveState:null){}/// <summary>   Initializes a new instance of the Space Status class.</summary>
/// <param name="name">                         The name.</param>
/// <param name="href">                         The hyperlink reference.</param>
/// <param name="highEndTrim">                  The high end trim.</param>
/// <param name="lowEndTrim">                   The low end trim.</param>
/// <param name="occupiedLevel">                The occupied level.</param>
/// <param name="unoccupiedLevel">              The unoccupied level.</param>
/// <param name="additionalOccupancyTimeout">   The additional occupancy timeout.</param>
/// <param name="afterHoursTimeout">            The after hours timeout.</param>
/// <param name="blinkWarnTimeout">             The blink warn timeout.</param>
/// <param name="occupancyActiveState">         State of the occupancy active.</param>
public SpaceTypeStatus(string name,string href, string highEndTrim, string lowEndTrim, OccupancyLevel occupiedLevel, OccupancyLevel unoccupiedLevel, int? additionalOccupancyTimeout, int? afterHoursTimeout, int? blinkWarnTimeout, OccupancyActiveState? occupancyActiveState){SpaceType = new SpaceTypeHyperReference(name,href);HighEndTrim = highEndTrim;LowEndTrim = lowEndTrim;OccupiedLevel = occupiedLevel;UnoccupiedLevel = unoccupiedLevel;AdditionalOccupancyTimeout = additionalOccupancyTimeout;AfterHoursTimeout = afterHoursTimeout;BlinkWarnTimeout = blinkWarnTimeout;OccupancyActiveState = occupancyActiveState;}/// <summary>   Gets or sets the space type link object.</summary>
/// <value> The space type link associated with the space</value>
[XmlElement]public SpaceTypeHyperReference SpaceType { get => GetValue<SpaceTypeHyperReference>(properties: PropertyType.SpaceTypeHyperReference); set => UpdateValue(properties: PropertyType.SpaceTypeHyperReference, value: value); }/// <summary>   Gets a value indicating whether the SpaceType property is specified.</summary>
/// <value> True if the SpaceType is specified.</value>
[XmlIgnore]public bool SpaceTypeSpecified => SpaceType?.HasData == true;/// <summary>   Gets a SpaceType property for  serializers.</summary>
/// <value> The SpaceType property for serializers.</value>
[XmlIgnore][DataMember(Name = nameof( SpaceType ), EmitDefaultValue = false)]public SpaceTypeHyperReference SpaceTypeForJsonSerializer { get => SpaceTypeSpecified ? SpaceType : null; set => SpaceType = value; }
/// <summary>   Gets or sets the high end trim value.</summary>
/// <value> The high end trim value.</value>
[XmlElement][StatusProperty(true)]public string HighEndTrim { get => GetValue<string>(properties: PropertyType.HighEndTrim); set => UpdateValue(properties: PropertyType.HighEndTrim, value: value); }
/// <summary>   Gets a value indicating whether this instance high end trim specified.</summary>
/// <value> True if this instance high end trim specified, false if not.</value>
[XmlIgnore]public bool HighEndTrimSpecified => !string.IsNullOrEmpty(value: HighEndTrim);
/// <summary>   Gets a HighEndTrim value for serialization.</summary>
/// <value> The HighEndTrim value for serialization.</value>
[XmlIgnore][DataMember(Name = nameof( HighEndTrim ), EmitDefaultValue = false)]public string HighEndTrimForJsonSerializer { get => HighEndTrimSpecified ? HighEndTrim : null; set => HighEndTrim = value; }
/// <summary>   Gets or sets the low end trim value.</summary>
/// <value> The low end trim value.</value>
[XmlElement][StatusProperty(true)]public string LowEndTrim { get => GetValue<string>(properties: PropertyType.LowEndTrim); set => UpdateValue(properties: PropertyType.LowEndTrim, value: value); }
/// <summary>   Gets a value indicating whether this instance low end trim specified.</summary>
/// <value> True if this instance low end trim specified, false if not.</value>
[XmlIgnore]public bool LowEndTrimSpecified => !string.IsNullOrEmpty(value: LowEndTrim);
/// <summary>   Gets a LowEndTrim value for serialization.</summary>
/// <value> The LowEndTrim value for serialization.</value>
[XmlIgnore][DataMember(Name = nameof( LowEndTrim ), EmitDefaultValue = false)]public string LowEndTrimForJsonSerializer { get => LowEndTrimSpecified ? LowEndTrim : null; set => LowEndTrim = value; }
/// <summary>   Gets or sets the  occupied level.</summary>
/// <value> The occupied level value</value>
[XmlElement][StatusProperty(true)]public OccupancyLevel OccupiedLevel { get => GetValue<OccupancyLevel>(properties: PropertyType.OccupiedLevel); set => UpdateValue(properties: PropertyType.OccupiedLevel, value: value); }/// <summary>   Gets a value indicating whether the OccupiedLevel property is specified.</summary>
/// <value> True if the OccupiedLevel is specified.</value>
[XmlIgnore]public bool OccupiedLevelSpecified => OccupiedLevel?.HasData == true;/// <summary>   Gets a OccupiedLevel property for  serializers.</summary>
/// <value> The OccupiedLevel property for serializers.</value>
[XmlIgnore][DataMember(Name = nameof( OccupiedLevel ), EmitDefaultValue = false)]public OccupancyLevel OccupiedLevelForJsonSerializer { get => OccupiedLevelSpecified ? OccupiedLevel : null; set => OccupiedLevel = value; }
/// <summary>   Gets or sets the occupancy active state.</summary>
/// <value> The occupancy active state value</value>
[XmlIgnore][StatusProperty(true)]public OccupancyActiveState? OccupancyActiveState { get => GetValue<OccupancyActiveState?>(properties: PropertyType.OccupancyActiveState); set => UpdateValue(properties: PropertyType.OccupancyActiveState, value: value); }/// <summary>   Gets a OccupancyActiveState property for  serializers.</summary>
/// <value> The OccupancyActiveState property for serializers.</value>
[XmlElement(ElementName = nameof( OccupancyActiveState ))][DataMember(Name = nameof( OccupancyActiveState ), EmitDefaultValue = false)]public string OccupancyActiveStateForSerialization { get => OccupancyActiveState?.ToIntegrationString(); set => OccupancyActiveState = string.IsNullOrEmpty(value) ? (OccupancyActiveState?)null : value.ParseIntegrationString<OccupancyActiveState>(); }
/// <summary>   Gets or sets the  unoccupied level.</summary>
/// <value> The unoccupied level value</value>
[XmlElement][StatusProperty(true)]public OccupancyLevel UnoccupiedLevel { get => GetValue<OccupancyLevel>(properties: PropertyType.UnoccupiedLevel); set => UpdateValue(properties: PropertyType.UnoccupiedLevel, value: value); }/// <summary>   Gets a value indicating whether the UnoccupiedLevel property is specified.</summary>
/// <value> True if the UnoccupiedLevel is specified.</value>
[XmlIgnore]public bool UnoccupiedLevelSpecified => UnoccupiedLevel?.HasData == true;/// <summary>   Gets a UnoccupiedLevel property for  serializers.</summary>
/// <value> The UnoccupiedLevel property for serializers.</value>
[XmlIgnore][DataMember(Name = nameof( UnoccupiedLevel ), EmitDefaultValue = false)]public OccupancyLevel UnoccupiedLevelForJsonSerializer { get => UnoccupiedLevelSpecified ? UnoccupiedLevel : null; set => UnoccupiedLevel = value; }
/// <summary>   Gets or sets the  space additional occupancy timeout value. </summary>
/// <remarks>Param value units: seconds</remarks>
/// <value> The  space additional occupancy timeout value</value>
[XmlIgnore][DataMember(EmitDefaultValue = false)][StatusProperty(true)]public int? AdditionalOccupancyTimeout { get => GetValue<int?>(properties: PropertyType.AdditionalOccupancyTimeout); set => UpdateValue(properties: PropertyType.AdditionalOccupancyTimeout, value: value); }/// <summary>   Gets the additional occupancy timeout for XML serializer.</summary>
/// <value> The additional occupancy timeout for XML serializer.</value>
[XmlElement(ElementName = nameof( AdditionalOccupancyTimeout ))]public int AdditionalOccupancyTimeoutForXmlSerializer { get => AdditionalOccupancyTimeout.Value; set => AdditionalOccupancyTimeout = value; }/// <summary>   Gets a value indicating whether this instance additional occupancy timeout XML serializer specified.</summary>
/// <value> True if this instance additional occupancy timeout XML serializer specified, false if not.</value>
[XmlIgnore]public bool AdditionalOccupancyTimeoutForXmlSerializerSpecified => AdditionalOccupancyTimeout.HasValue;
/// <summary>   Gets or sets the  space after-hours occupancy timeout value. </summary>
/// <remarks>Param value units: seconds</remarks>
/// <value> The  space after-hours occupancy timeout value</value>
[XmlIgnore][DataMember(EmitDefaultValue = false)][StatusProperty(true)]public int? AfterHoursTimeout { get => GetValue<int?>(properties: PropertyType.AfterHoursTimeout); set => UpdateValue(properties: PropertyType.AfterHoursTimeout, value: value); }/// <summary>   Gets the after-hours occupancy timeout for XML serializer.</summary>
/// <value> The after-hours occupancy timeout for XML serializer.</value>
[XmlElement(ElementName = nameof( AfterHoursTimeout ))]public int AfterHoursTimeoutForXmlSerializer { get => AfterHoursTimeout.Value; set => AfterHoursTimeout = value; }/// <summary>   Gets a value indicating whether this instance after-hours occupancy timeout XML serializer specified.</summary>
/// <value> True if this instance after-hours occupancy timeout XML serializer specified, false if not.</value>
[XmlIgnore]public bool AfterHoursTimeoutForXmlSerializerSpecified => AfterHoursTimeout.HasValue;
/// <summary>   Gets or sets the  space blink warning timeout value. </summary>
/// <remarks>Param value units: seconds</remarks>
/// <value> The  blink warning timeout</value>
[XmlIgnore][DataMember(EmitDefaultValue = false)][StatusProperty(true)]public int? BlinkWarnTimeout { get => GetValue<int?>(properties: PropertyType.BlinkWarnTimeout); set => UpdateValue(properties: PropertyType.BlinkWarnTimeout, value: value); }/// <summary>   Gets the blink warning timeout for XML serializer.</summary>
/// <value> The blink warning timeout for XML serializer.</value>
[XmlElement(ElementName = nameof( BlinkWarnTimeout ))]public int BlinkWarnTimeoutForXmlSerializer { get => BlinkWarnTimeout.Value; set => BlinkWarnTimeout = value; }/// <summary>   Gets a value indicating whether this instance blink warning timeout XML serializer specified.</summary>
/// <value> True if this instance blink warning timeout XML serializer specified, false if not.</value>
[XmlIgnore]public bool BlinkWarnTimeoutForXmlSerializerSpecified => BlinkWarnTimeout.HasValue;
/// <summary>   Query if this object has data.</summary>
/// <returns>   True if data, false if not.</returns>
public override bool HasData => base.HasData || SpaceTypeSpecified || HighEndTrimSpecified || LowEndTrimSpecified || OccupiedLevelSpecified || UnoccupiedLevelSpecified || AdditionalOccupancyTimeout != null || AfterHoursTimeout != null || BlinkWarnTimeout != null || OccupancyActiveState != null;
/// <summary> Make the current instance have exactly the same object properties and sub-objects.</summary>
/// <returns> Copy of current instance.</returns>
public override object Clone(){return new SpaceTypeStatus( name: SpaceType?.Name == null ? null : (string)SpaceType.Name.Clone(), href:SpaceType?.Href == null ? null : (string)SpaceType.Href.Clone(), highEndTrim: HighEndTrim == null ? null : (string)HighEndTrim.Clone(), lowEndTrim: LowEndTrim == null ? null : (string)LowEndTrim.Clone(), occupiedLevel: OccupiedLevel == null ? null : (OccupancyLevel)OccupiedLevel.Clone(), unoccupiedLevel: UnoccupiedLevel == null ? null : (OccupancyLevel)UnoccupiedLevel.Clone(), additionalOccupancyTimeout: AdditionalOccupancyTimeout, afterHoursTimeout: AfterHoursTimeout, blinkWarnTimeout: BlinkWarnTimeout, occupancyActiveState:OccupancyActiveState);}/// <summary> Compile a list of allowable <see cref="T:Belridor.Services.Protocol.ProtocolDataContract.PropertyType" /> for Status.</summary>
/// <returns> List of allowable Status <see cref="T:Belridor.Services.Protocol.ProtocolDataContract.PropertyType" /> values.</returns>
protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() { return new[] { PropertyType.SpaceTypeHyperReference, PropertyType.HighEndTrim, PropertyType.LowEndTrim, PropertyType.OccupiedLevel, PropertyType.UnoccupiedLevel, PropertyType.AdditionalOccupancyTimeout, PropertyType.AfterHoursTimeout, PropertyType.BlinkWarnTimeout, PropertyType.OccupancyActiveState}; }/// <summary>   Gets the status property names.</summary>
/// <returns>   The status property names.</returns>
public static ReadOnlyCollection<string> GetStatusPropertyNames(){return PropertyValueObjectBase.GetStatusPropertyNames( type: typeof( SpaceTypeStatus ), subscriptionPropertiesOnly: false );}/// <summary>   Gets the status property names for subscription.</summary>
/// <returns>   The status property names for subscription.</returns>
public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription(){return PropertyValueObjectBase.GetStatusPropertyNames( type: typeof( SpaceTypeStatus ), subscriptionPropertiesOnly: true );}}}
