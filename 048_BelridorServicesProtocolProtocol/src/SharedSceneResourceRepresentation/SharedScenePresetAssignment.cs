/*
 * Holds one resource's settings inside a shared scene preset and lets them travel as XML or JSON.
 * Most values live in the base class's keyed store through GetValue and UpdateValue, while Fade
 * and Delay are plain properties that wrap TimeSpanForSerialization. A value can have up to three
 * faces: the typed property used by code, a Specified flag that XmlSerializer reads before writing
 * the element, and a wrapper for JSON or XML that returns null when the value is unset. The
 * data-contract serializer is told not to emit defaults, so it leaves those null wrappers out.
 * HasData and Clone are built from the same checks, so a value added here needs a matching entry
 * in each of them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation;


namespace Belridor.Services.Protocol.ProtocolDataContract.SharedSceneResourceRepresentation
{
    /// <summary>
    ///     Represents a shared scene preset assignment response, the preset and fade/delay times for a single resource in a shared scene 
    ///     including optional temperature and hvac values for OC zones
    /// </summary>
    [XmlType(TypeName = "SharedScenePresetAssignment")]
    [DataContract(Name = "SharedScenePresetAssignment")]
    public class SharedScenePresetAssignment : PropertyValueObjectBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SharedScenePresetAssignment" /> class.
        /// </summary>
        public SharedScenePresetAssignment()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SharedScenePresetAssignment" /> class.
        /// </summary>
        /// <param name="values">values for entity</param>
        public SharedScenePresetAssignment(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SharedScenePresetAssignment" /> class.
        /// </summary>
        /// <param name="assignableResourceHyperReference">The assignable resource hyper reference.</param>
        /// <param name="fade">The scene preset's fade time, null to use Assignable Resource's current value</param>
        /// <param name="delay">The scene preset's delay time, null to use Assignable Resource's current value</param>
        /// <param name="level">The level to move to (0-100), null to use Assignable Resource's current value</param>
        /// <param name="shadeGroupPreset">The Shade Group Preset to recall, null to use Assignable Resource's current value</param>
        /// <param name="positiveDrift">The positive drift value for the near occupied setting for the zone.  Only applicable when the preset is on an OccupancyGroup.AssignableResource</param>
        /// <param name="negativeDrift">The negative drift value for the unoccupied setting for the zone.  Only applicable when the preset is on an OccupancyGroup.AssignableResource</param>
        /// <param name="targetSetPoint">The target Temperature Set Point when AssignableResource refers to an OCCUPANCYGROUP or SHADEGROUP situated in a ROOM zone. Not used for AREA zones or non-OC groups.</param>
        /// <param name="hvacOperatingMode">The HvacOperatingMode enum value when AssignableResource refers to an OCCUPANCYGROUP or SHADEGROUP situated in a ROOM zone. Not used for AREA zones or non-OC groups.</param>
        /// <param name="hvacFanMode">The HvacFanMode enum value when AssignableResource refers to an OCCUPANCYGROUP or SHADEGROUP situated in a ROOM zone. Not used for AREA zones or non-OC groups.</param>
        /// <param name="isUnaffected">When AssignableResource refers to an OCCUPANCYGROUP or SHADEGROUP.  True if the setting of the preset is "unaffected".  The rest of the values of SharedScenePresetAssignment are ignored.  Some example situations where this might occur include building has multiple scene modes (e.g. presentation and regular mode), or multiple building zones share a preset.  Then, pressing a preset might have no effect for an OC zone in the shared preset due to the state in a different shared preset.</param>
        /// <param name="isTemperatureUnaffected">When AssignableResource refers to an OCCUPANCYGROUP, True to leave the current temperature settings in place. False to set all HVAC settings to the preset's values.  No change unless AssignableResource refers to an OCCUPANCYGROUP situated in a ROOM zone.</param>
        public SharedScenePresetAssignment(AssignableResourceHyperReference assignableResourceHyperReference, 
                                           TimeSpan? fade, 
                                           TimeSpan? delay,
                                           double? level,
                                           int? shadeGroupPreset,
                                           Temperature positiveDrift,
                                           Temperature negativeDrift,
                                           int? targetSetPoint,
                                           HvacOperatingMode? hvacOperatingMode,
                                           HvacFanMode? hvacFanMode,
                                           bool? isUnaffected,
                                           bool? isTemperatureUnaffected)
        {
            AssignableResource = assignableResourceHyperReference;
            // Fade and Delay are always wrapped, even when the TimeSpan is null, so after this
            // constructor they are never null. Whether they count as set then depends on the
            // wrapper's HasData, not on a null check.
            Fade = new TimeSpanForSerialization(fade);
            Delay = new TimeSpanForSerialization(delay);
            Level = level;
            ShadeGroupPreset = shadeGroupPreset;
            PositiveDrift = positiveDrift;
            NegativeDrift = negativeDrift;
            TargetSetPoint = targetSetPoint;
            HvacOperatingMode = hvacOperatingMode;
            HvacFanMode = hvacFanMode;
            IsUnaffected = isUnaffected;
            IsTemperatureUnaffected = isTemperatureUnaffected;
        }

        /// <summary>
        ///     Gets or sets the AssignableResource whose state will be changed
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public AssignableResourceHyperReference AssignableResource
        {
            get { return GetValue<AssignableResourceHyperReference>(PropertyType.AssignableResource); }
            set { UpdateValue(PropertyType.AssignableResource, value); }
        }

        /// <summary>
        ///     Returns true if the optional AssignableResource is set, otherwise returns false
        /// </summary>
        [XmlIgnore]
        public bool AssignableResourceSpecified
        {
            get
            {
                // A reference that exists but carries no data counts as unset, so XmlSerializer
                // skips the AssignableResource element and HasData ignores it. JSON writes the
                // reference whenever it is non-null, because its DataMember sits on this property
                // itself and EmitDefaultValue only drops nulls.
                return (AssignableResource != null) && (AssignableResource.HasData);
            }
        }

        /// <summary>
        ///     Gets or sets the Fade (defines how long it will take to fade into the scene preset)
        /// </summary>
        [XmlElement]
        public TimeSpanForSerialization Fade { get; set; }

        /// <summary>
        ///     Returns true if the optional Fade is specified, otherwise returns false.
        /// </summary>
        [XmlIgnore]
        public bool FadeSpecified
        {
            get
            {
                // XmlSerializer reads this before writing Fade. A wrapper with no data is left out
                // of XML and, through FadeForJsonSerialization, out of JSON as well.
                return (Fade != null) && (Fade.HasData);
            }
        }
        
        /// <summary>
        ///     Used for JSON serialization of the Fade.  Fade only serializes properly w/ JSON as a TimeSpan.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Fade", EmitDefaultValue = false)]
        public TimeSpanForSerialization FadeForJsonSerialization
        {
            get
            {
                // Returning null for an unset Fade is what lets EmitDefaultValue = false drop the
                // member from JSON. On reading, the setter writes straight through to Fade.
                return FadeSpecified ? Fade : null;
            }
            set
            {
                Fade = value;
            }
        }

        /// <summary>
        ///     Gets or sets the Delay (defines how long it will take to delay before changing state)
        /// </summary>
        [XmlElement]
        public TimeSpanForSerialization Delay { get; set; }

        /// <summary>
        ///     Returns true if the optional Delay is specified, otherwise returns false.
        /// </summary>
        [XmlIgnore]
        public bool DelaySpecified
        {
            get
            {
                // Same rule as FadeSpecified, applied to Delay: null and an empty wrapper are both
                // unset.
                return (Delay != null) && (Delay.HasData);
            }
        }

        /// <summary>
        ///     Used for JSON serialization of the Delay.  Delay only serializes properly w/ JSON as a TimeSpan.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Delay", EmitDefaultValue = false)]
        public TimeSpanForSerialization DelayForJsonSerialization
        {
            get
            {
                // Null for an unset Delay keeps it out of JSON; a set Delay is returned as the
                // same wrapper instance.
                return DelaySpecified ? Delay : null;
            }
            set
            {
                Delay = value;
            }
        }

        /// <summary>
        ///     Gets or sets the Level (0% - 100%) to fade to
        /// </summary>
        [XmlElement]
        public double? Level
        {
            get { return GetValue<double?>(PropertyType.Level); }
            set { UpdateValue(PropertyType.Level, value); }
        }

        /// <summary>
        ///     Returns true if the optional Level is being used, otherwise returns false.
        /// </summary>
        [XmlIgnore]
        public bool LevelSpecified
        {
            get
            {
                // Level has no wrapper object, so only null is tested. A level of 0 is still a
                // real value: it is written to XML and JSON and makes HasData true.
                return Level != null;
            }
        }

        /// <summary>
        ///     Used for JSON serialization of the Level.  This DataMember allows for null serialization when Level is not provided
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Level", EmitDefaultValue = false)]
        public double? LevelForJsonSerializer
        {
            get
            {
                // LevelSpecified is true exactly when Level is non-null, so this hands back Level
                // unchanged. A null is what makes the JSON serializer omit the member.
                return LevelSpecified ? Level : (double?)null;
            }
            set
            {
                Level = value;
            }
        }

        /// <summary>
        ///     Gets or sets the ShadeGroupPreset in the ShadeGroup resource.  Only valid if the Autuatable Resource is a ShadeGroup.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? ShadeGroupPreset
        {
            // JSON takes the preset number straight from this property, while XML reads it through
            // ShadeGroupPresetForXmlSerializer.
            get { return GetValue<int?>(PropertyType.ShadeGroupPreset); }
            set { UpdateValue(PropertyType.ShadeGroupPreset, value); }
        }

        /// <summary>
        ///     Returns true if the ShadeGroupPreset optional is specified, otherwise returns false.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupPresetSpecified
        {
            get
            {
                // Only null is tested, so preset number 0 counts as specified and makes HasData
                // true.
                return ShadeGroupPreset != null;
            }
        }

        /// <summary>
        /// XML face of ShadeGroupPreset, written under the element name ShadeGroupPreset. The
        /// getter reads .Value, so it gives a result only while ShadeGroupPreset is non-null; the
        /// setter stores the read number back as a nullable.
        /// </summary>
        [XmlElement(ElementName = "ShadeGroupPreset")]
        public int ShadeGroupPresetForXmlSerializer
        {
            get { return ShadeGroupPreset.Value; }
            set { ShadeGroupPreset = value; }
        }

        [XmlIgnore]
        public bool ShadeGroupPresetForXmlSerializerSpecified
        {
            get
            {
                return ShadeGroupPresetSpecified;
            }
        }

        /// <summary>
        ///     Gets or sets the up/open drift amount for occupancy groups: tells how much above the target temperature the zone will drift when on.
        ///     Not applicable for non-OC areas.
        /// </summary>
        [XmlElement]
        public Temperature PositiveDrift
        {
            get
            {
                return GetValue<Temperature>(PropertyType.PositiveDrift);
            }
            set
            {
                UpdateValue(PropertyType.PositiveDrift, value);
            }
        }

        /// <summary>
        ///     Returns true when PositiveDrift is available (has a value) for this instance.
        /// </summary>
        [XmlIgnore]
        public bool PositiveDriftSpecified
        {
            get
            {
                // An allocated Temperature with no data is treated as absent for XML, for JSON and
                // for HasData alike.
                return (PositiveDrift != null) && (PositiveDrift.HasData);
            }
        }

        /// <summary>
        ///     Used for JSON serialization of the PositiveDrift.  
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PositiveDrift", EmitDefaultValue = false)]
        public Temperature PositiveDriftForJsonSerializer
        {
            get
            {
                // Returning null is what keeps an empty or missing drift out of JSON; the setter
                // below writes the incoming value back to PositiveDrift, whatever it is.
                if (PositiveDriftSpecified)
                {
                    return PositiveDrift;
                }

                return null;
            }
            set
            {
                PositiveDrift = value;
            }
        }

        /// <summary>
        ///     Gets or sets the down/close drift amount for occupancy groups: tells how far below the target temperature the zone will drift when off.
        ///     Not applicable for non-OC areas.
        /// </summary>
        [XmlElement]
        public Temperature NegativeDrift
        {
            get
            {
                return GetValue<Temperature>(PropertyType.NegativeDrift);
            }
            set
            {
                UpdateValue(PropertyType.NegativeDrift, value);
            }
        }

        /// <summary>
        ///     Returns true if the optional NegativeDrift is available (has a value) for this instance
        /// </summary>
        [XmlIgnore]
        public bool NegativeDriftSpecified
        {
            get
            {
                // Same two-part test as PositiveDriftSpecified: null and an empty Temperature are
                // both unset.
                return (NegativeDrift != null) && (NegativeDrift.HasData);
            }
        }

        /// <summary>
        ///     Used for JSON serialization of the NegativeDrift.  
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "NegativeDrift", EmitDefaultValue = false)]
        public Temperature NegativeDriftForJsonSerializer
        {
            get
            {
                // An empty NegativeDrift yields null here and so is dropped from JSON rather than
                // written as an empty object.
                if (NegativeDriftSpecified)
                {
                    return NegativeDrift;
                }

                return null;
            }
            set
            {
                NegativeDrift = value;
            }
        }

        /// <summary>
        ///     Gets or sets the center setpoint for temperature control.
        ///     Not applicable for non-OC areas.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? TargetSetPoint
        {
            // JSON takes the set point straight from this property. XML uses
            // TargetSetPointTrimForXmlSerializer, which writes under the same element name.
            get { return GetValue<int?>(PropertyType.TargetSetPoint); }
            set { UpdateValue(PropertyType.TargetSetPoint, value); }
        }

        /// <summary>
        /// XML face of TargetSetPoint. Reading it requires TargetSetPoint to hold a value, since
        /// the getter takes .Value; writing it stores the number back as a nullable.
        /// </summary>
        [XmlElement(ElementName = "TargetSetPoint")]
        public int TargetSetPointTrimForXmlSerializer
        {
            get { return TargetSetPoint.Value; }
            set { TargetSetPoint = value; }
        }

        [XmlIgnore]
        public bool TargetSetPointTrimForXmlSerializerSpecified
        {
            get
            {
                return TargetSetPoint.HasValue;
            }
        }

        /// <summary>
        ///     Gets or sets the HVAC operating mode for this scene (AUTO, HEAT, COOL, OFF).
        ///     Not applicable for non-OC areas.
        /// </summary>
        [XmlIgnore]
        public HvacOperatingMode? HvacOperatingMode
        {
            // Excluded from both serializers: XmlIgnore covers XML, and it carries no DataMember
            // for the data contract. The string property below carries the mode on the wire
            // instead.
            get { return GetValue<HvacOperatingMode?>(PropertyType.HvacOperatingMode); }
            set { UpdateValue(PropertyType.HvacOperatingMode, value); }
        }

        /// <summary>
        /// One string property serves both XML and JSON, so the mode is exchanged in its
        /// integration-string form through the ToIntegrationString and ParseIntegrationString pair.
        /// </summary>
        [XmlElement(ElementName = "HvacOperatingMode")]
        [DataMember(Name = "HvacOperatingMode", EmitDefaultValue = false)]
        public string HvacOperatingModeForSerialization
        {
            get
            {
                // A missing mode becomes null, which both serializers leave out. XmlSerializer
                // writes no element for a null string, and EmitDefaultValue = false drops it from
                // JSON.
                if (!HvacOperatingMode.HasValue)
                {
                    return null;
                }
                
                return HvacOperatingMode.Value.ToIntegrationString();
            }
            set
            {
                // Null and empty input both clear the mode before the parser is called, so an
                // empty element on the wire reads back as no mode.
                if (string.IsNullOrEmpty(value))
                {
                    HvacOperatingMode = null;
                    return;
                }

                // Any other text is handed to ParseIntegrationString, and what happens with text
                // that names no mode is up to that helper.
                HvacOperatingMode = value.ParseIntegrationString<HvacOperatingMode>();
            }
        }

        /// <summary>
        ///     Gets or sets the HVAC fan mode for this scene.
        ///     Not applicable for non-OC areas.
        /// </summary>
        [XmlIgnore]
        public HvacFanMode? HvacFanMode
        {
            // Kept off the wire like HvacOperatingMode; HvacFanModeForSerialization is the member
            // that both serializers use.
            get { return GetValue<HvacFanMode?>(PropertyType.HvacFanMode); }
            set { UpdateValue(PropertyType.HvacFanMode, value); }
        }

        [XmlElement(ElementName = "HvacFanMode")]
        [DataMember(Name = "HvacFanMode", EmitDefaultValue = false)]
        public string HvacFanModeForSerialization
        {
            get
            {
                // Same null-in, null-out rule as the operating mode, so an unset fan mode is
                // omitted from XML and JSON.
                if (!HvacFanMode.HasValue)
                {
                    return null;
                }

                return HvacFanMode.Value.ToIntegrationString();
            }
            set
            {
                // An empty or null string clears the fan mode rather than being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    HvacFanMode = null;
                    return;
                }

                HvacFanMode = value.ParseIntegrationString<HvacFanMode>();
            }
        }

        /// <summary>
        ///     Gets or sets whether or the state of this preset means the OccupancyGroup/ShadeGroup is "unaffected"
        ///     
        ///     If true, the rest of the values of SharedScenePresetAssignment are ignored.
        ///     Some example situations where this might occur include building has multiple 
        ///     scene modes (e.g. presentation and regular mode), or multiple building zones share a preset.  
        ///     Then, pressing a preset might have no effect for an OC zone in the shared preset due to the state in a different shared preset.
        ///     
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsUnaffected
        {
            get { return GetValue<bool?>(PropertyType.IsUnaffected); }
            set { UpdateValue(PropertyType.IsUnaffected, value); }
        }

        /// <summary>
        /// XML face of IsUnaffected. XmlSerializer checks IsUnaffectedForXmlSerializerSpecified
        /// first, so .Value is read only when a value exists, and false is written as an element
        /// rather than dropped.
        /// </summary>
        [XmlElement(ElementName = "IsUnaffected")]
        public bool IsUnaffectedForXmlSerializer
        {
            get { return IsUnaffected.Value; }
            set { IsUnaffected = value; }
        }

        [XmlIgnore]
        public bool IsUnaffectedForXmlSerializerSpecified
        {
            get
            {
                // Tests HasValue, not the flag itself, so an explicit false is still specified and
                // still counts in HasData.
                return IsUnaffected.HasValue;
            }
        }

        /// <summary>
        ///     Gets or sets whether or not temperature is "unaffected" for the preset.
        ///     True means to leave the current temperature settings in place.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsTemperatureUnaffected
        {
            get { return GetValue<bool?>(PropertyType.IsTemperatureUnaffected); }
            set { UpdateValue(PropertyType.IsTemperatureUnaffected, value); }
        }

        /// <summary>
        /// XML face of IsTemperatureUnaffected, guarded in the same way by the matching Specified
        /// flag, so .Value is read only when a value exists.
        /// </summary>
        [XmlElement(ElementName = "IsTemperatureUnaffected")]
        public bool IsTemperatureUnaffectedForXmlSerializer
        {
            get { return IsTemperatureUnaffected.Value; }
            set { IsTemperatureUnaffected = value; }
        }

        [XmlIgnore]
        public bool IsTemperatureUnaffectedForXmlSerializerSpecified
        {
            get
            {
                // An explicit false counts as present here, so it is both written to XML and
                // counted by HasData.
                return IsTemperatureUnaffected.HasValue;
            }
        }


        /// <summary>
        ///     Determine if scene preset assignment has data in it.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Any one set value is enough. For example, an assignment holding only Level = 0
                // returns true through LevelSpecified, while one holding only an empty
                // PositiveDrift returns false unless base.HasData is true. The set point and both
                // modes are tested through HasValue directly.
                return base.HasData ||
                       AssignableResourceSpecified ||
                       FadeSpecified ||
                       DelaySpecified ||
                       LevelSpecified ||
                       ShadeGroupPresetSpecified ||
                       PositiveDriftSpecified ||
                       NegativeDriftSpecified ||
                       TargetSetPoint.HasValue ||
                       HvacFanMode.HasValue || 
                       HvacOperatingMode.HasValue ||
                       IsUnaffectedForXmlSerializerSpecified ||
                       IsTemperatureUnaffectedForXmlSerializerSpecified;
            }
        }

        /// <summary>
        ///     Clones the preset
        /// </summary>
        public override Object Clone()
        {
            // Reference-type members are cloned so the copy shares no mutable object with the
            // original; null members stay null.
            AssignableResourceHyperReference clonedAssignableResource = (AssignableResource == null) ? null : ((AssignableResourceHyperReference)AssignableResource.Clone());
            // Fade and Delay are taken apart into their TimeSpan and wrapped again by the
            // constructor, so the clone gets fresh wrappers. An unset one is passed as null and
            // wrapped from null.
            TimeSpan? clonedFade = (FadeSpecified) ? Fade.TimeSpan : (TimeSpan?)null;
            TimeSpan? clonedDelay = (DelaySpecified) ? Delay.TimeSpan : (TimeSpan?)null;
            Temperature clonedPositiveDrift = (PositiveDrift == null) ? null : ((Temperature)PositiveDrift.Clone());
            Temperature clonedNegativeDrift = (NegativeDrift == null) ? null : ((Temperature)NegativeDrift.Clone());

            // The nullable numbers, enums and flags are values and are passed as they are. The
            // argument order must match the twelve-parameter constructor, because several
            // parameters share a type and a swap would still compile.
            return new SharedScenePresetAssignment(clonedAssignableResource, clonedFade, clonedDelay, Level, ShadeGroupPreset, clonedPositiveDrift, clonedNegativeDrift, TargetSetPoint, HvacOperatingMode, HvacFanMode, IsUnaffected, IsTemperatureUnaffected);
        }

        
        /// <summary>
        /// Names the property keys that belong to this type. A new stored value needs its key added
        /// here, its check added to HasData, and its copy added to Clone.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] 
            {
                PropertyType.AssignableResource,
                PropertyType.Fade,
                PropertyType.Delay,
                PropertyType.Level,
                PropertyType.ShadeGroupPreset,
                PropertyType.PositiveDrift,
                PropertyType.NegativeDrift,
                PropertyType.TargetSetPoint,
                PropertyType.HvacFanMode,
                PropertyType.HvacOperatingMode,
                PropertyType.IsUnaffected,
                PropertyType.IsTemperatureUnaffected
            };
        }
    }
}
