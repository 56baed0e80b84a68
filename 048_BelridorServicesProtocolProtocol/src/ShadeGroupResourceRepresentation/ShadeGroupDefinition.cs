/*
 * Holds the full description of one shade group as a property bag keyed by PropertyType, read and
 * written through the base class's GetValue and UpdateValue. Each stored value is exposed in two
 * or three forms so that XmlSerializer and the DataContract JSON serializer can each leave out
 * whatever is unset. Nullable numbers and flags pair a typed property with a plain-typed XML twin
 * and a bool Specified guard. Enum values travel as strings through ToIntegrationString and
 * ParseIntegrationString, and the three lists are emitted only when they are non-empty.
 * Initialize, which every constructor runs, and the full constructor end in CreateCollections,
 * and the values constructor fills in only a list the values left null, so the preset, sensor and
 * associated-shade lists exist before HasData, the Specified checks or Clone count or walk them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
	/// <summary>
	/// Contains a hyper reference to a shade group.
	/// </summary>
	[XmlType("ShadeGroup")]
	[System.Runtime.Serialization.DataContract(Name = "ShadeGroup")]
	public class ShadeGroupDefinition : ShadeGroupHyperReference
	{
		/// <summary>
		/// Builds an empty definition without calling CreateCollections itself. The Count reads in
		/// the Specified properties and the ForEach walks in Clone need the three lists, and the
		/// Initialize override below is what supplies them on this path.
		/// </summary>
		public ShadeGroupDefinition()
		{
		}

		/// <summary>
		/// Fills the bag from a prepared PropertyValueDictionary by handing it to the base
		/// constructor.
		/// </summary>
		public ShadeGroupDefinition(PropertyValueDictionary values)
			: base(values)
		{
			// Runs after the base has taken the values and installs an empty preset list, sensor
			// list or associated-shade list only where the values supplied none. This means the
			// Specified properties, HasData and Clone find lists to count and walk.
			this.ShadeGroupPreset = this.ShadeGroupPreset ?? new List<ShadeGroupPresetHyperReference>();
			this.Sensor = this.Sensor ?? new List<SensorHyperReference>();
			this.AssociatedShades = this.AssociatedShades ?? new List<ZoneHyperReference>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ShadeGroupDefinition"/> class.
		/// </summary>
		/// <param name="id">the id of the shade group</param>
		/// <param name="name">the name of the shade group</param>
		/// <param name="href">the href to the shade group</param>
		/// <param name="sortOrder">the sort order of the shade group</param>
		/// <param name="parentArea">the parent area of the shade group.</param>
		/// <param name="shadeType">the shade type.</param>
		/// <param name="fabricType">the fabric type.</param>
		/// <param name="isAffectedByHyperion">is the shade group affected by Hyperion.</param>
		/// <param name="isHyperionShadowOverrideEnabled">is the hyperion light level enabled for this shade group?</param>
		/// <param name="hyperionShadowLightLevelThresholdValue">the hyperion shadow light level threshold value.</param>
		/// <param name="hyperionShadowVisorPosition">the hyperion shadow visor position.</param>
		/// <param name="hyperionShadowHysteresis">the hyperion shadow hysteresis.</param>
		/// <param name="isHyperionBrightnessOverrideEnabled">is the hyperion brightness override enabled for this shade group?</param>
		/// <param name="hyperionBrightLightLevelThresholdValue">the hyperion bright light level threshold value.</param>
		/// <param name="hyperionBrightVisorPosition">the hyperion bright visor position.</param>
		/// <param name="hyperionBrightHysteresis">the hyperion bright hysteresis.</param>
		/// <param name="hasSensorAssigned">Is a sensor assigned to the shade group's area?</param>
		/// <param name="hyperionNormalVisorPosition">The visor position when Hyperion is in the Normal mode.</param>
		/// <param name="hyperionShadowTimeUntilOverride">the amount of time, in seconds, that the Hyperion sensor must still detect Shadow for when auto mode is overridden.</param>
		/// <param name="hyperionBrightTimeUntilOverride">the amount of time, in seconds, that the Hyperion sensor must still detect Bright for when auto mode is overridden.</param>
		/// <param name="hyperionIndirectBrightHysteresis">the Indirect Bright hysteresis.</param>
		/// <param name="hyperionIndirectBrightLightLevelThresholdValue">the Indirect Bright light level threshold value.</param>
		/// <param name="isHyperionHoldVisorOverrideEnabled">is the hyperion hold visor override enabled for this shade group?</param>
		/// <param name="hyperionHoldVisorOverrideTimeUntilOverride">the amount of time, in seconds, that the Hyperion sensor must still detect Hold Visor for when auto mode is overridden.</param>
		/// <param name="hyperionHoldVisorOverrideHysteresis">the hyperion hold visor override hysteresis.</param>
		/// <param name="hyperionHoldVisorLightLevelThresholdValue">the hyperion hold visor override light level threshold value.</param>
		/// <param name="hasWindowType">does the shade have the window type?</param>
		/// <param name="facingDirection">the compass direction the shade group faces.</param>
		/// <param name="hyperionShadowRampSlope">the hyperion shadow ramp slope.</param>
		/// <param name="hyperionHoldVisorRampSlope">the hyperion hold visor ramp slope.</param>
		public ShadeGroupDefinition(
			int? id,
			string name,
			string href,
			int? sortOrder,
			AreaHyperReference parentArea,
			ShadeType? shadeType,
			FabricType? fabricType,
			bool? hasWindowType,
			HyperionSensorOverrideStatus? isHyperionShadowOverrideEnabled,
			int? hyperionShadowLightLevelThresholdValue,
			int? hyperionShadowVisorPosition,
			int? hyperionShadowHysteresis,
			HyperionSensorOverrideStatus? isHyperionBrightnessOverrideEnabled,
			int? hyperionBrightLightLevelThresholdValue,
			int? hyperionBrightVisorPosition,
			int? hyperionBrightHysteresis,
			bool? hasSensorAssigned,
			int? hyperionNormalVisorPosition,
			int? hyperionShadowTimeUntilOverride,
			int? hyperionBrightTimeUntilOverride,
			int? hyperionIndirectBrightHysteresis,
			int? hyperionIndirectBrightLightLevelThresholdValue,
			HyperionSensorOverrideStatus? isHyperionHoldVisorOverrideEnabled,
			int? hyperionHoldVisorOverrideTimeUntilOverride,
			int? hyperionHoldVisorOverrideHysteresis,
			int? hyperionHoldVisorLightLevelThresholdValue,
			bool? isAffectedByHyperion,
			FacingDirection facingDirection,
			RampSlopeType? hyperionShadowRampSlope,
			RampSlopeType? hyperionHoldVisorRampSlope)
			: base(id, name, href, sortOrder, isAffectedByHyperion)
		{
			// Always stores a new wrapper, even when parentArea is null. For that reason
			// ParentAreaSpecified checks the wrapper's HasData and not just null. Clone unwraps
			// Area, clones it and passes it back in here to be wrapped again.
			this.ParentArea = new ParentAreaHyperReference(parentArea);
			// Each remaining argument is stored as given, null included. A null nullable argument
			// leaves that value unset, which the Specified guards, the string twins and HasData
			// all treat as absent.
			this.ShadeType = shadeType;
			this.FabricType = fabricType;
			this.IsHyperionShadowOverrideEnabled = isHyperionShadowOverrideEnabled;
			this.HyperionShadowLightLevelThresholdValue = hyperionShadowLightLevelThresholdValue;
			this.HyperionShadowVisorPosition = hyperionShadowVisorPosition;
			this.HyperionShadowHysteresis = hyperionShadowHysteresis;
			this.IsHyperionBrightnessOverrideEnabled = isHyperionBrightnessOverrideEnabled;
			this.HyperionBrightLightLevelThresholdValue = hyperionBrightLightLevelThresholdValue;
			this.HyperionBrightVisorPosition = hyperionBrightVisorPosition;
			this.HyperionBrightHysteresis = hyperionBrightHysteresis;
			this.HasSensorAssigned = hasSensorAssigned;
			this.HyperionNormalVisorPosition = hyperionNormalVisorPosition;
			this.HyperionShadowTimeUntilOverride = hyperionShadowTimeUntilOverride;
			this.HyperionBrightTimeUntilOverride = hyperionBrightTimeUntilOverride;
			this.HyperionIndirectBrightHysteresis = hyperionIndirectBrightHysteresis;
			this.HyperionIndirectBrightLightLevelThresholdValue = hyperionIndirectBrightLightLevelThresholdValue;
			// The hold-visor arguments arrive in the order time-until-override, then hysteresis,
			// then light level, then enabled status, but they are stored in a different order
			// here. The three numbers are all int?, so passing them in the wrong position would
			// compile and silently exchange the values.
			this.HyperionHoldVisorHysteresis = hyperionHoldVisorOverrideHysteresis;
			this.HyperionHoldVisorTimeUntilOverride = hyperionHoldVisorOverrideTimeUntilOverride;
			this.HyperionHoldVisorLightLevelThresholdValue = hyperionHoldVisorLightLevelThresholdValue;
			this.IsHyperionHoldVisorOverrideEnabled = isHyperionHoldVisorOverrideEnabled;
			// hasWindowType is the eighth parameter, right after fabricType, although its param
			// tag is listed near the end. Positional callers such as Clone must follow the
			// signature, not the tag order.
			this.HasWindowType = hasWindowType;
			// Stored without a null check. FacingDirectionSpecified later treats a null direction
			// and a direction without data the same way.
			this.FacingDirection = facingDirection;
			this.HyperionShadowRampSlope = hyperionShadowRampSlope;
			this.HyperionHoldVisorRampSlope = hyperionHoldVisorRampSlope;
			// Called last, so a new instance always owns three fresh empty lists. Clone relies on
			// this and only adds the copied elements after this constructor returns.
			this.CreateCollections();
		}

		/// <summary>
		/// Gets or sets a list of AssociatedShades for this shade group.
		/// </summary>
		[XmlArray(ElementName = "AssociatedShades")]
		[XmlArrayItem(ElementName = "Zone")]
		public List<ZoneHyperReference> AssociatedShades
		{
			get
			{
				// Reads the list stored under the AssociatedShades key. Every constructor path
				// fills that key with an empty list through CreateCollections.
				return this.GetValue<List<ZoneHyperReference>>(PropertyType.AssociatedShades);
			}

			set
			{
				this.UpdateValue(PropertyType.AssociatedShades, value);
			}
		}

		/// <summary>
		/// Is associated shades set?
		/// </summary>
		[XmlIgnore]
		public bool AssociatedShadesSpecified
		{
			get
			{
				// Reads Count directly, so the list must not be null. An empty list counts as
				// unset, and XmlSerializer, which consults this guard, then writes no
				// AssociatedShades element at all.
				return 0 != this.AssociatedShades.Count;
			}
		}

		/// <summary>
		/// Used by json serializer to serialize the associated shades.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(Name = "AssociatedShades", EmitDefaultValue = false)]
		public List<ZoneHyperReference> AssociatedShadesForJsonSerialization
		{
			get
			{
				// Returning null for an empty list lets EmitDefaultValue = false drop the member
				// from JSON, just as the Specified guard drops it from XML. For example, a group
				// with zero shades produces no AssociatedShades member instead of an empty array.
				return this.AssociatedShadesSpecified ? this.AssociatedShades : null;
			}

			set
			{
				// JSON input replaces the stored list outright, discarding the empty one
				// CreateCollections installed.
				this.AssociatedShades = value;
			}
		}

		/// <summary>
		/// Gets or sets the parent area for this shade group.
		/// </summary>
		[XmlElement]
		public ParentAreaHyperReference ParentArea
		{
			get
			{
				// Holds the wrapper built by the main constructor or assigned by a caller or a
				// serializer.
				return this.GetValue<ParentAreaHyperReference>(PropertyType.ParentArea);
			}

			set
			{
				this.UpdateValue(PropertyType.ParentArea, value);
			}
		}

		/// <summary>
		/// Is parent area set?
		/// </summary>
		[XmlIgnore]
		public bool ParentAreaSpecified
		{
			get
			{
				// A null value and a wrapper whose HasData is false both count as unset. Because
				// the main constructor always builds a wrapper, a null check alone could not tell
				// an absent parent area from a present one.
				return this.ParentArea != null && this.ParentArea.HasData;
			}
		}

		/// <summary>
		/// Used by the json serializer to serialize the parent area.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(Name = "ParentArea", EmitDefaultValue = false)]
		public ParentAreaHyperReference ParentAreaForJsonSerializer
		{
			get
			{
				// Gives the JSON serializer null instead of an empty wrapper, so EmitDefaultValue
				// = false leaves ParentArea out.
				return this.ParentAreaSpecified ? this.ParentArea : null;
			}

			set
			{
				this.ParentArea = value;
			}
		}

		/// <summary>
		/// Gets or sets the shade type.
		/// </summary>
		[XmlIgnore]
		public ShadeType? ShadeType
		{
			get
			{
				// This typed property is hidden from XML and carries no DataMember, so neither
				// serializer sees it directly. ShadeTypeForSerialization below carries it to both
				// formats.
				return this.GetValue<ShadeType?>(PropertyType.ShadeType);
			}

			set
			{
				this.UpdateValue(PropertyType.ShadeType, value);
			}
		}

		/// <summary>
		/// Gets or sets the shade type (custom serialization).
		/// </summary>
		[XmlElement(ElementName = "ShadeType")]
		[System.Runtime.Serialization.DataMember(Name = "ShadeType", EmitDefaultValue = false)]
		public string ShadeTypeForSerialization
		{
			get
			{
				// An unset value maps to null, which both serializers omit. A set value goes out
				// in its ToIntegrationString form.
				return !this.ShadeType.HasValue ? null : this.ShadeType.Value.ToIntegrationString();
			}

			set
			{
				// Null and empty strings both clear the value, so an empty ShadeType element or
				// JSON string reads back as unset rather than reaching the parser. Any other text
				// is passed to ParseIntegrationString.
				if (string.IsNullOrEmpty(value))
				{
					this.ShadeType = null;
				}
				else
				{
					this.ShadeType = value.ParseIntegrationString<ShadeType>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the fabric type.
		/// </summary>
		[XmlIgnore]
		public FabricType? FabricType
		{
			get
			{
				// Same arrangement as ShadeType: hidden from both serializers and carried by the
				// string twin below.
				return this.GetValue<FabricType?>(PropertyType.FabricType);
			}

			set
			{
				this.UpdateValue(PropertyType.FabricType, value);
			}
		}

		/// <summary>
		/// Gets or sets the fabric type (custom serialization).
		/// </summary>
		[XmlElement(ElementName = "FabricType")]
		[System.Runtime.Serialization.DataMember(Name = "FabricType", EmitDefaultValue = false)]
		public string FabricTypeForSerialization
		{
			get
			{
				// Null for an unset fabric type, so neither format writes the member.
				return !this.FabricType.HasValue ? null : this.FabricType.Value.ToIntegrationString();
			}

			set
			{
				// Null or empty input clears the fabric type. Anything else must parse as a
				// FabricType.
				if (string.IsNullOrEmpty(value))
				{
					this.FabricType = null;
				}
				else
				{
					this.FabricType = value.ParseIntegrationString<FabricType>();
				}
			}
		}

		/// <summary>
		/// Gets or Sets the compass direction the shade group faces.
		/// </summary>
		[XmlElement]
		public FacingDirection FacingDirection
		{
			get
			{
				// Unlike the enum-valued properties, FacingDirection is an object with its own
				// HasData, and XML writes it as an element directly instead of through a string
				// twin.
				return this.GetValue<FacingDirection>(PropertyType.FacingDirection);
			}

			set
			{
				this.UpdateValue(PropertyType.FacingDirection, value);
			}
		}

		/// <summary>
		/// Is FacingDirection specified?
		/// </summary>
		[XmlIgnore]
		public bool FacingDirectionSpecified
		{
			get
			{
				// XmlSerializer pairs this guard with FacingDirection by name. A null direction,
				// or one whose HasData is false, therefore produces no element.
				return this.FacingDirection != null && this.FacingDirection.HasData;
			}
		}

		/// <summary>
		/// Used by the json serializer to serialize the facing direction.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(Name = "FacingDirection", EmitDefaultValue = false)]
		public FacingDirection FacingDirectionForJsonSerializer
		{
			get
			{
				// Gives JSON null for a direction without data, so EmitDefaultValue = false omits
				// it.
				return this.FacingDirectionSpecified ? this.FacingDirection : null;
			}

			set
			{
				this.FacingDirection = value;
			}
		}

		/// <summary>
		/// Gets or sets a list of shade group presets for this shade group.
		/// </summary>
		[XmlArray(ElementName = "Presets")]
		public List<ShadeGroupPresetHyperReference> ShadeGroupPreset
		{
			get
			{
				// Has XmlArray but no XmlArrayItem, so XmlSerializer derives the item element name
				// from the element type. AssociatedShades, by contrast, names its items Zone and
				// Sensor names its items Sensor.
				return this.GetValue<List<ShadeGroupPresetHyperReference>>(PropertyType.ShadeGroupPreset);
			}

			set
			{
				this.UpdateValue(PropertyType.ShadeGroupPreset, value);
			}
		}

		/// <summary>
		/// Is shade group preset set?
		/// </summary>
		[XmlIgnore]
		public bool ShadeGroupPresetSpecified
		{
			get
			{
				// Acts as the XML guard for ShadeGroupPreset, so an empty list writes no Presets
				// element. Like the other list checks, it needs a non-null list.
				return 0 != this.ShadeGroupPreset.Count;
			}
		}

		/// <summary>
		/// Used by json serializer to serialize shade group preset.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(Name = "Preset", EmitDefaultValue = false)]
		public List<ShadeGroupPresetHyperReference> ShadeGroupPresetForJsonSerialization
		{
			get
			{
				// The JSON member is named Preset while the XML array is named Presets, so the two
				// formats use different names for this same list.
				return this.ShadeGroupPresetSpecified ? this.ShadeGroupPreset : null;
			}

			set
			{
				// JSON input under Preset replaces the stored list.
				this.ShadeGroupPreset = value;
			}
		}

		/// <summary>
		/// Gets or sets a list of sensors for this shade group.
		/// </summary>
		[XmlArray]
		[XmlArrayItem(ElementName = "Sensor")]
		public List<SensorHyperReference> Sensor
		{
			get
			{
				// XmlArray without a name takes the property name, so in XML both the array and
				// each item are called Sensor.
				return this.GetValue<List<SensorHyperReference>>(PropertyType.Sensor);
			}

			set
			{
				this.UpdateValue(PropertyType.Sensor, value);
			}
		}

		/// <summary>
		/// Is Sensor set?
		/// </summary>
		[XmlIgnore]
		public bool SensorSpecified
		{
			get
			{
				// An empty sensor list counts as unset and writes no Sensor array to XML.
				return 0 != this.Sensor.Count;
			}
		}

		/// <summary>
		/// Used by json serializer to serialize sensor.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(Name = "Sensor", EmitDefaultValue = false)]
		public List<SensorHyperReference> SensorForJsonSerialization
		{
			get
			{
				// Null for an empty list keeps Sensor out of JSON.
				return this.SensorSpecified ? this.Sensor : null;
			}

			set
			{
				this.Sensor = value;
			}
		}
		/// <summary>
		/// Gets or sets is hyperion light level enabled for this area?
		/// </summary>
		[XmlIgnore]
		public HyperionSensorOverrideStatus? IsHyperionShadowOverrideEnabled
		{
			get
			{
				// Like the other HyperionSensorOverrideStatus values, this typed property is
				// hidden from both serializers. It travels only as the string property below.
				return this.GetValue<HyperionSensorOverrideStatus?>(PropertyType.IsHyperionShadowOverrideEnabled);
			}

			set
			{
				this.UpdateValue(PropertyType.IsHyperionShadowOverrideEnabled, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion mode for this area.
		/// </summary>
		[XmlElement(ElementName = "IsHyperionShadowOverrideEnabled")]
		[System.Runtime.Serialization.DataMember(Name = "IsHyperionShadowOverrideEnabled", EmitDefaultValue = false)]
		public string IsHyperionShadowOverrideEnabledForSerialization
		{
			get
			{
				// Null when unset, so neither format writes IsHyperionShadowOverrideEnabled.
				return !this.IsHyperionShadowOverrideEnabled.HasValue ? null : this.IsHyperionShadowOverrideEnabled.Value.ToIntegrationString();
			}

			set
			{
				// Null or empty input clears the status. Any other text must parse as a
				// HyperionSensorOverrideStatus.
				if (string.IsNullOrEmpty(value))
				{
					this.IsHyperionShadowOverrideEnabled = null;
				}
				else
				{
					this.IsHyperionShadowOverrideEnabled = value.ParseIntegrationString<HyperionSensorOverrideStatus>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the hyperion shadow light level threshold value.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionShadowLightLevelThresholdValue
		{
			get
			{
				// Nullable numbers carry DataMember themselves, so JSON writes them straight from
				// int?. EmitDefaultValue = false compares against the default of int?, which is
				// null, so a stored 0 is still written while an unset value is skipped.
				return this.GetValue<int?>(PropertyType.HyperionShadowLightLevelThresholdValue);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionShadowLightLevelThresholdValue, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion shadow light level threshold value custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionShadowLightLevelThresholdValue")]
		public int HyperionShadowLightLevelThresholdValueForXmlSerializer
		{
			get
			{
				// Reading Value throws InvalidOperationException when the value is unset.
				// XmlSerializer checks the matching Specified property first and reads this getter
				// only when that property is true, so an unset threshold is omitted rather than
				// thrown on.
				return this.HyperionShadowLightLevelThresholdValue.Value;
			}

			set
			{
				// XML input arrives as a plain int and is stored as a set int?. An element holding
				// 0 therefore stores 0, which counts as set and differs from an absent element.
				this.HyperionShadowLightLevelThresholdValue = value;
			}
		}

		/// <summary>
		/// Is hyperion shadow light level threshold value set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionShadowLightLevelThresholdValueForXmlSerializerSpecified
		{
			get
			{
				// The name must stay the twin's name plus Specified for XmlSerializer to pair the
				// two. Renaming either side would stop unset values from being omitted.
				return this.HyperionShadowLightLevelThresholdValue.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the hyperion shadow visor position.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionShadowVisorPosition
		{
			get
			{
				// Nullable like the threshold. JSON reads it directly, while XML uses the twin
				// below.
				return this.GetValue<int?>(PropertyType.HyperionShadowVisorPosition);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionShadowVisorPosition, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion shadow visor position custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionShadowVisorPosition")]
		public int HyperionShadowVisorPositionForXmlSerializer
		{
			get
			{
				// Reached by XmlSerializer only when
				// HyperionShadowVisorPositionForXmlSerializerSpecified is true, so Value is never
				// read on an unset position during XML writing.
				return this.HyperionShadowVisorPosition.Value;
			}

			set
			{
				this.HyperionShadowVisorPosition = value;
			}
		}

		/// <summary>
		/// Is hyperion shadow visor position set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionShadowVisorPositionForXmlSerializerSpecified
		{
			get
			{
				// Pairs by name with HyperionShadowVisorPositionForXmlSerializer.
				return this.HyperionShadowVisorPosition.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the hyperion shadow hysteresis.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionShadowHysteresis
		{
			get
			{
				// Stored under its own key and written to JSON directly whenever it is non-null.
				return this.GetValue<int?>(PropertyType.HyperionShadowHysteresis);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionShadowHysteresis, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion shadow hysteresis custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionShadowHysteresis")]
		public int HyperionShadowHysteresisForXmlSerializer
		{
			get
			{
				// Guarded by HyperionShadowHysteresisForXmlSerializerSpecified, so this is read
				// only when a hysteresis is stored.
				return this.HyperionShadowHysteresis.Value;
			}

			set
			{
				this.HyperionShadowHysteresis = value;
			}
		}

		/// <summary>
		/// Is hyperion shadow hysteresis set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionShadowHysteresisForXmlSerializerSpecified
		{
			get
			{
				// False leaves the shadow hysteresis element out of the XML.
				return this.HyperionShadowHysteresis.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets is hyperion brightness override enabled for this area?
		/// </summary>
		[XmlIgnore]
		public HyperionSensorOverrideStatus? IsHyperionBrightnessOverrideEnabled
		{
			get
			{
				// Hidden from both serializers and carried by the string property below.
				return this.GetValue<HyperionSensorOverrideStatus?>(PropertyType.IsHyperionBrightnessOverrideEnabled);
			}

			set
			{
				this.UpdateValue(PropertyType.IsHyperionBrightnessOverrideEnabled, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion mode for this area.
		/// </summary>
		[XmlElement(ElementName = "IsHyperionBrightnessOverrideEnabled")]
		[System.Runtime.Serialization.DataMember(Name = "IsHyperionBrightnessOverrideEnabled", EmitDefaultValue = false)]
		public string IsHyperionBrightnessOverrideEnabledForSerialization
		{
			get
			{
				// Null for an unset status, which both formats omit.
				return !this.IsHyperionBrightnessOverrideEnabled.HasValue ? null : this.IsHyperionBrightnessOverrideEnabled.Value.ToIntegrationString();
			}

			set
			{
				// Null or empty clears the status. Other text must parse as a
				// HyperionSensorOverrideStatus.
				if (string.IsNullOrEmpty(value))
				{
					this.IsHyperionBrightnessOverrideEnabled = null;
				}
				else
				{
					this.IsHyperionBrightnessOverrideEnabled = value.ParseIntegrationString<HyperionSensorOverrideStatus>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the hyperion bright light level threshold value.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionBrightLightLevelThresholdValue
		{
			get
			{
				// A set value, 0 included, goes to JSON. Null is skipped.
				return this.GetValue<int?>(PropertyType.HyperionBrightLightLevelThresholdValue);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionBrightLightLevelThresholdValue, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion bright light level threshold value custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionBrightLightLevelThresholdValue")]
		public int HyperionBrightLightLevelThresholdValueForXmlSerializer
		{
			get
			{
				// Read only when its Specified guard reports a stored threshold.
				return this.HyperionBrightLightLevelThresholdValue.Value;
			}

			set
			{
				this.HyperionBrightLightLevelThresholdValue = value;
			}
		}

		/// <summary>
		/// Is hyperion bright light level threshold value set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionBrightLightLevelThresholdValueForXmlSerializerSpecified
		{
			get
			{
				// Controls whether XML gets a HyperionBrightLightLevelThresholdValue element.
				return this.HyperionBrightLightLevelThresholdValue.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the hyperion bright visor position.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionBrightVisorPosition
		{
			get
			{
				// Written to JSON when non-null and to XML through the twin below.
				return this.GetValue<int?>(PropertyType.HyperionBrightVisorPosition);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionBrightVisorPosition, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion bright visor position custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionBrightVisorPosition")]
		public int HyperionBrightVisorPositionForXmlSerializer
		{
			get
			{
				// Reached only behind HyperionBrightVisorPositionForXmlSerializerSpecified.
				return this.HyperionBrightVisorPosition.Value;
			}

			set
			{
				this.HyperionBrightVisorPosition = value;
			}
		}

		/// <summary>
		/// Is hyperion bright visor position set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionBrightVisorPositionForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionBrightVisorPosition.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the hyperion bright hysteresis.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionBrightHysteresis
		{
			get
			{
				// Stored like the other hysteresis values and written to JSON whenever it is
				// non-null.
				return this.GetValue<int?>(PropertyType.HyperionBrightHysteresis);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionBrightHysteresis, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion bright hysteresis custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionBrightHysteresis")]
		public int HyperionBrightHysteresisForXmlSerializer
		{
			get
			{
				// Read only when HyperionBrightHysteresisForXmlSerializerSpecified is true.
				return this.HyperionBrightHysteresis.Value;
			}

			set
			{
				this.HyperionBrightHysteresis = value;
			}
		}

		/// <summary>
		/// Is hyperion bright hysteresis set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionBrightHysteresisForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionBrightHysteresis.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets whether the parent area has a sensor assigned to it.
		/// This property is set by the server with no regard to whether
		/// the shade is Hyperion enabled.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public bool? HasSensorAssigned
		{
			get
			{
				// The default of bool? is null, so EmitDefaultValue = false omits only an unset
				// flag. A stored false is still written to JSON.
				return this.GetValue<bool?>(PropertyType.HasSensorAssigned);
			}

			set
			{
				this.UpdateValue(PropertyType.HasSensorAssigned, value);
			}
		}

		/// <summary>
		/// Gets or sets whether the parent area has a sensor assigned to it.
		/// This property is set by the server with no regard to whether
		/// the shade is Hyperion enabled.  Used for Xml Custom Serializer
		/// </summary>
		[XmlElement(ElementName = "HasSensorAssigned")]
		public bool HasSensorAssignedForXmlSerializer
		{
			get
			{
				// When HasSensorAssigned is unset, the Specified guard keeps XmlSerializer away
				// from Value. A stored false counts as set and is written as false.
				return this.HasSensorAssigned.Value;
			}

			set
			{
				// Any XML element present, true or false, makes the flag set.
				this.HasSensorAssigned = value;
			}
		}

		/// <summary>
		/// Is HasSensorAssigned set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HasSensorAssignedForXmlSerializerSpecified
		{
			get
			{
				// Distinguishes a stored false from no value at all.
				return this.HasSensorAssigned.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the visor position when Hyperion is Normal mode.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionNormalVisorPosition
		{
			get
			{
				// Written to JSON directly when non-null. XML goes through the twin below.
				return this.GetValue<int?>(PropertyType.HyperionNormalVisorPosition);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionNormalVisorPosition, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion normal visor position.
		/// </summary>
		[XmlElement(ElementName = "HyperionNormalVisorPosition")]
		public int HyperionNormalVisorPositionForXmlSerializer
		{
			get
			{
				// Guarded by HyperionNormalVisorPositionForXmlSerializerSpecified, as the other
				// numeric twins are.
				return this.HyperionNormalVisorPosition.Value;
			}

			set
			{
				this.HyperionNormalVisorPosition = value;
			}
		}

		/// <summary>
		/// Is the hyperion normal visor position set?  Used for XmlSerializer Custom Serialization
		/// </summary>
		[XmlIgnore]
		public bool HyperionNormalVisorPositionForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionNormalVisorPosition.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the amount of time, in seconds, that the Hyperion sensor
		/// must still detect Shadow for when auto mode is overridden.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionShadowTimeUntilOverride
		{
			get
			{
				// Stored as given. JSON writes it when non-null, and XML uses the guarded twin
				// below.
				return this.GetValue<int?>(PropertyType.HyperionShadowTimeUntilOverride);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionShadowTimeUntilOverride, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion Shadow Time Until Override.
		/// </summary>
		[XmlElement(ElementName = "HyperionShadowTimeUntilOverride")]
		public int HyperionShadowTimeUntilOverrideForXmlSerializer
		{
			get
			{
				// Read only when HyperionShadowTimeUntilOverrideForXmlSerializerSpecified is true.
				return this.HyperionShadowTimeUntilOverride.Value;
			}

			set
			{
				this.HyperionShadowTimeUntilOverride = value;
			}
		}

		/// <summary>
		/// Is the hyperion Shadow Time Until Override set?  Used for XmlSerializer Custom Serialization
		/// </summary>
		[XmlIgnore]
		public bool HyperionShadowTimeUntilOverrideForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionShadowTimeUntilOverride.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the amount of time, in seconds, that the Hyperion sensor
		/// must still detect Bright for when auto mode is overridden.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionBrightTimeUntilOverride
		{
			get
			{
				// Same storage and JSON handling as the shadow time-until-override value.
				return this.GetValue<int?>(PropertyType.HyperionBrightTimeUntilOverride);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionBrightTimeUntilOverride, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion Bright Time Until Override.
		/// </summary>
		[XmlElement(ElementName = "HyperionBrightTimeUntilOverride")]
		public int HyperionBrightTimeUntilOverrideForXmlSerializer
		{
			get
			{
				// Read only behind its Specified guard, so an unset time is left out of XML.
				return this.HyperionBrightTimeUntilOverride.Value;
			}

			set
			{
				this.HyperionBrightTimeUntilOverride = value;
			}
		}

		/// <summary>
		/// Is the hyperion Bright Time Until Override set?  Used for XmlSerializer Custom Serialization
		/// </summary>
		[XmlIgnore]
		public bool HyperionBrightTimeUntilOverrideForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionBrightTimeUntilOverride.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the Indirect Bright hysteresis.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionIndirectBrightHysteresis
		{
			get
			{
				// Written to JSON when non-null and to XML through the guarded twin.
				return this.GetValue<int?>(PropertyType.HyperionIndirectBrightHysteresis);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionIndirectBrightHysteresis, value);
			}
		}

		/// <summary>
		/// Gets or sets the Indirect Bright hysteresis custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionIndirectBrightHysteresis")]
		public int HyperionIndirectBrightHysteresisForXmlSerializer
		{
			get
			{
				// Reached only when HyperionIndirectBrightHysteresisForXmlSerializerSpecified is
				// true.
				return this.HyperionIndirectBrightHysteresis.Value;
			}

			set
			{
				this.HyperionIndirectBrightHysteresis = value;
			}
		}

		/// <summary>
		/// Is Indirect Bright hysteresis set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionIndirectBrightHysteresisForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionIndirectBrightHysteresis.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the Indirect Bright light level threshold value.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionIndirectBrightLightLevelThresholdValue
		{
			get
			{
				// A stored 0 counts as set for JSON, HasData and the XML guard alike.
				return this.GetValue<int?>(PropertyType.HyperionIndirectBrightLightLevelThresholdValue);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionIndirectBrightLightLevelThresholdValue, value);
			}
		}

		/// <summary>
		/// Gets or sets the Indirect Bright light level threshold value custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionIndirectBrightLightLevelThresholdValue")]
		public int HyperionIndirectBrightLightLevelThresholdValueForXmlSerializer
		{
			get
			{
				// Read only behind its Specified guard.
				return this.HyperionIndirectBrightLightLevelThresholdValue.Value;
			}

			set
			{
				this.HyperionIndirectBrightLightLevelThresholdValue = value;
			}
		}

		/// <summary>
		/// Is Indirect Bright light level threshold value set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionIndirectBrightLightLevelThresholdValueForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionIndirectBrightLightLevelThresholdValue.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets is hyperion Hold Visor override enabled for this area?
		/// </summary>
		[XmlIgnore]
		public HyperionSensorOverrideStatus? IsHyperionHoldVisorOverrideEnabled
		{
			get
			{
				// Hidden from both serializers and carried as a string by the property below.
				return this.GetValue<HyperionSensorOverrideStatus?>(PropertyType.IsHyperionHoldVisorOverrideEnabled);
			}

			set
			{
				this.UpdateValue(PropertyType.IsHyperionHoldVisorOverrideEnabled, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion Hold Visor override mode for this area.
		/// </summary>
		[XmlElement(ElementName = "IsHyperionHoldVisorOverrideEnabled")]
		[System.Runtime.Serialization.DataMember(Name = "IsHyperionHoldVisorOverrideEnabled", EmitDefaultValue = false)]
		public string IsHyperionHoldVisorOverrideEnabledForSerialization
		{
			get
			{
				// Null when unset, which omits IsHyperionHoldVisorOverrideEnabled from both
				// formats.
				return !this.IsHyperionHoldVisorOverrideEnabled.HasValue ? null : this.IsHyperionHoldVisorOverrideEnabled.Value.ToIntegrationString();
			}

			set
			{
				// Null or empty clears the status. Other text must parse as a
				// HyperionSensorOverrideStatus.
				if (string.IsNullOrEmpty(value))
				{
					this.IsHyperionHoldVisorOverrideEnabled = null;
				}
				else
				{
					this.IsHyperionHoldVisorOverrideEnabled = value.ParseIntegrationString<HyperionSensorOverrideStatus>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the amount of time, in seconds, that the Hyperion sensor
		/// must still detect Hold Visor for when auto mode is overridden.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionHoldVisorTimeUntilOverride
		{
			get
			{
				// The constructor receives this through
				// hyperionHoldVisorOverrideTimeUntilOverride, and the XML element name drops the
				// word Override.
				return this.GetValue<int?>(PropertyType.HyperionHoldVisorTimeUntilOverride);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionHoldVisorTimeUntilOverride, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion Hold Visor override Time Until Override.
		/// </summary>
		[XmlElement(ElementName = "HyperionHoldVisorTimeUntilOverride")]
		public int HyperionHoldVisorTimeUntilOverrideForXmlSerializer
		{
			get
			{
				// Read only when HyperionHoldVisorTimeUntilOverrideForXmlSerializerSpecified is
				// true.
				return this.HyperionHoldVisorTimeUntilOverride.Value;
			}

			set
			{
				this.HyperionHoldVisorTimeUntilOverride = value;
			}
		}

		/// <summary>
		/// Is the hyperion Hold Visor override Time Until Override set?  Used for XmlSerializer Custom Serialization
		/// </summary>
		[XmlIgnore]
		public bool HyperionHoldVisorTimeUntilOverrideForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionHoldVisorTimeUntilOverride.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the hyperion Hold Visor hyperion Hold Visor override hysteresis.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionHoldVisorHysteresis
		{
			get
			{
				// The constructor receives this through hyperionHoldVisorOverrideHysteresis, while
				// the property and XML element are named HyperionHoldVisorHysteresis.
				return this.GetValue<int?>(PropertyType.HyperionHoldVisorHysteresis);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionHoldVisorHysteresis, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion Hold Visor hyperion Hold Visor override hysteresis custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionHoldVisorHysteresis")]
		public int HyperionHoldVisorHysteresisForXmlSerializer
		{
			get
			{
				// Guarded by HyperionHoldVisorHysteresisForXmlSerializerSpecified.
				return this.HyperionHoldVisorHysteresis.Value;
			}

			set
			{
				this.HyperionHoldVisorHysteresis = value;
			}
		}

		/// <summary>
		/// Is hyperion Hold Visor hyperion Hold Visor override hysteresis set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionHoldVisorHysteresisForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionHoldVisorHysteresis.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the hyperion Hold Visor hyperion Hold Visor override light level threshold value.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public int? HyperionHoldVisorLightLevelThresholdValue
		{
			get
			{
				// Written to JSON when non-null, and to XML through the twin below.
				return this.GetValue<int?>(PropertyType.HyperionHoldVisorLightLevelThresholdValue);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionHoldVisorLightLevelThresholdValue, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion Hold Visor override light level threshold value custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HyperionHoldVisorLightLevelThresholdValue")]
		public int HyperionHoldVisorLightLevelThresholdValueForXmlSerializer
		{
			get
			{
				// Read only when its Specified guard reports a stored threshold.
				return this.HyperionHoldVisorLightLevelThresholdValue.Value;
			}

			set
			{
				this.HyperionHoldVisorLightLevelThresholdValue = value;
			}
		}

		/// <summary>
		/// Is hyperion Hold Visor override light level threshold value set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HyperionHoldVisorLightLevelThresholdValueForXmlSerializerSpecified
		{
			get
			{
				return this.HyperionHoldVisorLightLevelThresholdValue.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the hyperion has window type.
		/// </summary>
		[XmlIgnore]
		[System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
		public bool? HasWindowType
		{
			get
			{
				// As with HasSensorAssigned, a stored false is written to JSON because only null
				// is the default of bool?.
				return this.GetValue<bool?>(PropertyType.HasWindowType);
			}

			set
			{
				this.UpdateValue(PropertyType.HasWindowType, value);
			}
		}

		/// <summary>
		/// Gets or sets the hyperion has window type custom serialization.
		/// </summary>
		[XmlElement(ElementName = "HasWindowType")]
		public bool HasWindowTypeForXmlSerializer
		{
			get
			{
				// Guarded by HasWindowTypeForXmlSerializerSpecified, so Value is never read on an
				// unset flag.
				return this.HasWindowType.Value;
			}

			set
			{
				this.HasWindowType = value;
			}
		}

		/// <summary>
		/// Is hyperion has window type set, used by xml serializer.
		/// </summary>
		[XmlIgnore]
		public bool HasWindowTypeForXmlSerializerSpecified
		{
			get
			{
				return this.HasWindowType.HasValue;
			}
		}

		/// <summary>
		/// Gets or sets the hyperion shadow ramp slope.
		/// </summary>
		[XmlIgnore]
		public RampSlopeType? HyperionShadowRampSlope
		{
			get
			{
				// Hidden from both serializers. The string property below carries it to XML and
				// JSON.
				return this.GetValue<RampSlopeType?>(PropertyType.HyperionShadowRampSlope);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionShadowRampSlope, value);
			}
		}

		/// <summary>
		/// Gets or sets the HyperionShadowRampSlope (serialization).
		/// </summary>
		[XmlElement("HyperionShadowRampSlope")]
		[System.Runtime.Serialization.DataMember(Name = "HyperionShadowRampSlope", EmitDefaultValue = false)]
		public string HyperionShadowRampSlopeForSerialization
		{
			get
			{
				// Null when unset, so neither format writes HyperionShadowRampSlope.
				return !this.HyperionShadowRampSlope.HasValue ? null : this.HyperionShadowRampSlope.Value.ToIntegrationString();
			}

			set
			{
				// Null or empty clears the slope. Other text must parse as a RampSlopeType.
				if (string.IsNullOrEmpty(value))
				{
					this.HyperionShadowRampSlope = null;
				}
				else
				{
					this.HyperionShadowRampSlope = value.ParseIntegrationString<RampSlopeType>();
				}
			}
		}

		/// <summary>
		/// Gets or sets the hyperion hold visor ramp slope.
		/// </summary>
		[XmlIgnore]
		public RampSlopeType? HyperionHoldVisorRampSlope
		{
			get
			{
				// Same arrangement as the shadow ramp slope, under its own key.
				return this.GetValue<RampSlopeType?>(PropertyType.HyperionHoldVisorRampSlope);
			}

			set
			{
				this.UpdateValue(PropertyType.HyperionHoldVisorRampSlope, value);
			}
		}

		/// <summary>
		/// Gets or sets the HyperionHoldVisorRampSlope (serialization).
		/// </summary>
		[XmlElement("HyperionHoldVisorRampSlope")]
		[System.Runtime.Serialization.DataMember(Name = "HyperionHoldVisorRampSlope", EmitDefaultValue = false)]
		public string HyperionHoldVisorRampSlopeForSerialization
		{
			get
			{
				// Null when unset, which both formats omit.
				return !this.HyperionHoldVisorRampSlope.HasValue ? null : this.HyperionHoldVisorRampSlope.Value.ToIntegrationString();
			}

			set
			{
				// Null or empty clears the slope. Other text must parse as a RampSlopeType.
				if (string.IsNullOrEmpty(value))
				{
					this.HyperionHoldVisorRampSlope = null;
				}
				else
				{
					this.HyperionHoldVisorRampSlope = value.ParseIntegrationString<RampSlopeType>();
				}
			}
		}

		/// <summary>
		/// Returns whether the shade group definition has any data in it.
		/// </summary>
		public override bool HasData
		{
			get
			{
				// True as soon as any one check holds: the base reports data, a list is non-empty,
				// the parent area or facing direction has data of its own, or a typed value is
				// non-null. For example, a definition whose only stored value is
				// HyperionNormalVisorPosition = 0 reports true, because 0 is non-null. The list
				// checks read Count, so the lists must exist.
				if (base.HasData ||
					this.AssociatedShadesSpecified ||
					this.ParentAreaSpecified ||
					this.ShadeType != null ||
					this.FabricType != null ||
					this.ShadeGroupPresetSpecified ||
					this.IsHyperionShadowOverrideEnabled != null ||
					this.HyperionShadowLightLevelThresholdValue != null ||
					this.HyperionShadowVisorPosition != null ||
					this.HyperionShadowHysteresis != null ||
					this.HyperionShadowTimeUntilOverride != null ||
					this.HyperionBrightTimeUntilOverride != null ||
					this.IsHyperionBrightnessOverrideEnabled != null ||
					this.HyperionBrightLightLevelThresholdValue != null ||
					this.HyperionBrightVisorPosition != null ||
					this.HyperionBrightHysteresis != null ||
					this.HasSensorAssigned != null ||
					this.HasWindowType != null ||
					this.HyperionNormalVisorPosition != null ||
					this.SensorSpecified ||
					this.HyperionIndirectBrightHysteresis != null ||
					this.HyperionIndirectBrightLightLevelThresholdValue != null ||
					this.IsHyperionHoldVisorOverrideEnabled != null ||
					this.HyperionHoldVisorHysteresis != null ||
					this.HyperionHoldVisorTimeUntilOverride != null ||
					this.HyperionHoldVisorLightLevelThresholdValue != null ||
					this.IsAffectedByHyperion != null ||
					this.FacingDirectionSpecified ||
					this.HyperionShadowRampSlope != null ||
					this.HyperionHoldVisorRampSlope != null)
				{
					return true;
				}

				// Reached only when the base reports no data and every check above fails.
				return false;
			}
		}

		/// <summary>
		/// Produces a new definition with the same stored values and with element-by-element copies
		/// of the three lists.
		/// </summary>
		public override object Clone()
		{
			// Positional arguments mirror the constructor signature, and the many int? values
			// share one type, so only their position keeps each in its own slot. The parent area
			// is unwrapped to its Area and cloned. A missing wrapper or Area passes null, and the
			// constructor still creates a wrapper.
			ShadeGroupDefinition clone = new ShadeGroupDefinition(
				this.Id,
				(string)this.Name?.Clone(),
				(string)this.Href?.Clone(),
				this.SortOrder,
				(AreaHyperReference)this.ParentArea?.Area?.Clone(),
				this.ShadeType,
				this.FabricType,
				this.HasWindowType,
				this.IsHyperionShadowOverrideEnabled,
				this.HyperionShadowLightLevelThresholdValue,
				this.HyperionShadowVisorPosition,
				this.HyperionShadowHysteresis,
				this.IsHyperionBrightnessOverrideEnabled,
				this.HyperionBrightLightLevelThresholdValue,
				this.HyperionBrightVisorPosition,
				this.HyperionBrightHysteresis,
				this.HasSensorAssigned,
				this.HyperionNormalVisorPosition,
				this.HyperionShadowTimeUntilOverride,
				this.HyperionBrightTimeUntilOverride,
				this.HyperionIndirectBrightHysteresis,
				this.HyperionIndirectBrightLightLevelThresholdValue,
				this.IsHyperionHoldVisorOverrideEnabled,
				this.HyperionHoldVisorTimeUntilOverride,
				this.HyperionHoldVisorHysteresis,
				this.HyperionHoldVisorLightLevelThresholdValue,
				this.IsAffectedByHyperion,
				this.FacingDirection,
				this.HyperionShadowRampSlope,
				this.HyperionHoldVisorRampSlope);

			// Runs after construction because the constructor's CreateCollections leaves the
			// clone's lists empty. Each preset's own Clone result is added, not the original
			// reference, and the source list must be non-null for ForEach.
			this.ShadeGroupPreset.ForEach(
				delegate(ShadeGroupPresetHyperReference presetHyperReference)
				{
					clone.ShadeGroupPreset.Add((ShadeGroupPresetHyperReference)presetHyperReference.Clone());
				});

			// Copies sensors the same way, in source order, into the clone's fresh list.
			this.Sensor.ForEach(
				delegate(SensorHyperReference sensorHyperReference)
				{
					clone.Sensor.Add((SensorHyperReference)sensorHyperReference.Clone());
				});

			// Copies associated shades last, each through its own Clone, in source order.
			this.AssociatedShades.ForEach(
				delegate(ZoneHyperReference zoneHyperReference)
				{
					clone.AssociatedShades.Add((ZoneHyperReference)zoneHyperReference.Clone());
				});

			// The result holds as many presets, sensors and associated shades as the source, in
			// the same order.
			return clone;
		}

		/// <summary>
		/// Appends this class's keys to the base set. Every PropertyType that a property above
		/// reads or writes appears here once, and a new property needs its key added to keep the
		/// two in step.
		/// </summary>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// Concat is deferred, so the base sequence is enumerated only when the caller
			// enumerates the result.
			return base.GetAllowablePropertyTypes().Concat(
				new PropertyType[]
				{
					PropertyType.AssociatedShades,
					PropertyType.ParentArea,
					PropertyType.ShadeType,
					PropertyType.FabricType,
					PropertyType.ShadeGroupPreset,
					PropertyType.IsHyperionShadowOverrideEnabled,
					PropertyType.HyperionShadowLightLevelThresholdValue,
					PropertyType.HyperionShadowVisorPosition,
					PropertyType.HyperionShadowHysteresis,
					PropertyType.HyperionShadowTimeUntilOverride,
					PropertyType.HyperionBrightTimeUntilOverride,
					PropertyType.IsHyperionBrightnessOverrideEnabled,
					PropertyType.HyperionBrightLightLevelThresholdValue,
					PropertyType.HyperionBrightVisorPosition,
					PropertyType.HyperionBrightHysteresis,
					PropertyType.HasSensorAssigned,
					PropertyType.HyperionNormalVisorPosition,
					PropertyType.Sensor,
					PropertyType.HyperionIndirectBrightHysteresis,
					PropertyType.HyperionIndirectBrightLightLevelThresholdValue,
					PropertyType.IsHyperionHoldVisorOverrideEnabled,
					PropertyType.HyperionHoldVisorHysteresis,
					PropertyType.HyperionHoldVisorTimeUntilOverride,
					PropertyType.HyperionHoldVisorLightLevelThresholdValue,
					PropertyType.HasWindowType,
					PropertyType.FacingDirection,
					PropertyType.HyperionShadowRampSlope,
					PropertyType.HyperionHoldVisorRampSlope,
				});
		}

		protected override void Initialize()
		{
			// Calls base.Initialize before CreateCollections, giving this path the same three
			// empty lists that the two other constructors give.
			base.Initialize();

			this.CreateCollections();
		}

		/// <summary>
		/// Replaces all three lists with new empty ones, discarding any earlier contents. It is
		/// shared by the full constructor and Initialize.
		/// </summary>
		private void CreateCollections()
		{
			this.ShadeGroupPreset = new List<ShadeGroupPresetHyperReference>();
			this.Sensor = new List<SensorHyperReference>();
			// AssociatedShades is created last, but none of the three assignments depends on
			// another, so their order does not matter.
			this.AssociatedShades = new List<ZoneHyperReference>();
		}
	}
}
