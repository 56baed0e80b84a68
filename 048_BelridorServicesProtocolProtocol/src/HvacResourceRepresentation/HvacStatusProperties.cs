/*
 * Carries the live state of a heating and cooling unit: temperatures, operating status and mode,
 * fan mode and status, humidity, drift and dehumidification values, each under its own key in the
 * base property dictionary. Temperatures reach XML from the plain property, gated by a Specified
 * flag, and reach JSON through a ForJsonSerializer twin that returns null when empty. Enum values
 * are hidden from both serializers and exposed instead as integration strings through one
 * ForSerialization member that XML and JSON share. HasData and Clone read back through these same
 * properties.
 */
using System;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

using System.Xml.Serialization;

using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation
{
     [XmlType]
[DataContract]
      public class HvacStatusProperties : PropertyValueObjectBase
    {
        public HvacStatusProperties()
        {
        }
        
        public HvacStatusProperties(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Parameter order differs from property order (operating status comes before operating
        /// mode) and four parameters are Temperature, so callers and Clone must match positions
        /// exactly; a swap compiles silently.
        /// </summary>
        public HvacStatusProperties(Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature currentTemperature, Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature setToTemperature, HvacOperatingStatus? operatingStatus, HvacOperatingMode? operatingMode, HvacFanMode? fanMode, double? relativeHumidity, HvacFanStatus? fanStatus, Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature positiveDrift, Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature negativeDrift, DehumidificationStatus? dehumidificationStatus, DehumidificationMode? dehumidificationMode)
        {
            this.CurrentTemperature = currentTemperature;
            this.SetToTemperature = setToTemperature;
            this.OperatingStatus = operatingStatus;
            this.OperatingMode = operatingMode;
            this.FanMode = fanMode;
            this.RelativeHumidity = relativeHumidity;
            this.FanStatus = fanStatus;
            this.PositiveDrift = positiveDrift;
            this.NegativeDrift = negativeDrift;
            this.DehumidificationStatus = dehumidificationStatus;
            this.DehumidificationMode = dehumidificationMode;
        }

        /// <summary>
        /// Written to XML straight from this property, gated by CurrentTemperatureSpecified; JSON
        /// uses CurrentTemperatureForJsonSerializer instead.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature CurrentTemperature
        {
            get
            {
                return GetValue<Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature>(PropertyType.CurrentTemperature);
            }
            set
            {
                UpdateValue(PropertyType.CurrentTemperature, value);
            }
        }

        /// <summary>
        /// XmlSerializer finds this flag by naming convention and omits the CurrentTemperature
        /// element when the value is null or has no data.
        /// </summary>
        [XmlIgnore]
        public bool CurrentTemperatureSpecified
        {
            get
            {
                return this.CurrentTemperature != null && this.CurrentTemperature.HasData;
            }
        }

        /// <summary>
        /// Returns null for an empty temperature so EmitDefaultValue = false drops the JSON member;
        /// the setter stores whatever arrives, including null.
        /// </summary>
        [XmlIgnore]
         [DataMember(Name = "CurrentTemperature", EmitDefaultValue = false)]
         public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature CurrentTemperatureForJsonSerializer 
        { 
            get
            {
                if (this.CurrentTemperatureSpecified)
                    return this.CurrentTemperature;
                else
                    return null;
            }
            set
            {
                this.CurrentTemperature = value;
            }
        }
    
        /// <summary>
        /// The target temperature is serialized the same two ways as CurrentTemperature.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature SetToTemperature
        {
            get
            {
                return GetValue<Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature>(PropertyType.SetToTemperature);
            }
            set
            {
                UpdateValue(PropertyType.SetToTemperature, value);
            }
        }

        /// <summary>
        /// Same rule as CurrentTemperatureSpecified: a set-to temperature counts only when it holds
        /// data.
        /// </summary>
        [XmlIgnore]
        public bool SetToTemperatureSpecified
        {
            get
            {
                return this.SetToTemperature != null && this.SetToTemperature.HasData;
            }
        }

        /// <summary>
        /// Returns null for an empty set-to temperature so EmitDefaultValue = false omits the JSON
        /// member.
        /// </summary>
        [XmlIgnore]
         [DataMember(Name = "SetToTemperature", EmitDefaultValue = false)]
         public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature SetToTemperatureForJsonSerializer 
        { 
            get
            {
                if (this.SetToTemperatureSpecified)
                    return this.SetToTemperature;
                else
                    return null;
            }
            set
            {
                this.SetToTemperature = value;
            }
        }
    
        /// <summary>
        /// Not serialized directly; both formats go through OperatingModeForSerialization.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public HvacOperatingMode? OperatingMode
        {
            get
            {
                return GetValue<HvacOperatingMode?>(PropertyType.HvacOperatingMode);
            }
            set
            {
                UpdateValue(PropertyType.HvacOperatingMode, value);
            }
        }
    
        /// <summary>
        /// One member serves XML and JSON: a missing mode gives null, which both serializers omit,
        /// and a present mode gives its integration string.
        /// </summary>
        [XmlElement(ElementName = "OperatingMode")]
         [DataMember(Name = "OperatingMode", EmitDefaultValue = false)]
         public string OperatingModeForSerialization 
        { 
            get
            {
                if (!this.OperatingMode.HasValue)
                    return null;
                return this.OperatingMode.Value.ToIntegrationString();
            }
            set
            {
                // Null and empty strings both clear the mode, so an empty element read from XML
                // leaves OperatingMode without a value instead of being parsed.
                if (string.IsNullOrEmpty(value))
                    this.OperatingMode = null;
                else
                    this.OperatingMode = value.ParseIntegrationString<HvacOperatingMode>();
            }
        }
    
        /// <summary>
        /// Read and written under the HvacFanMode key; serializers see it only through
        /// FanModeForSerialization.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public HvacFanMode? FanMode
        {
            get
            {
                return GetValue<HvacFanMode?>(PropertyType.HvacFanMode);
            }
            set
            {
                UpdateValue(PropertyType.HvacFanMode, value);
            }
        }
    
        /// <summary>
        /// Uses the same string mapping as OperatingModeForSerialization, here for the fan mode.
        /// </summary>
        [XmlElement(ElementName = "FanMode")]
         [DataMember(Name = "FanMode", EmitDefaultValue = false)]
         public string FanModeForSerialization 
        { 
            get
            {
                if (!this.FanMode.HasValue)
                    return null;
                return this.FanMode.Value.ToIntegrationString();
            }
            set
            {
                // Null or empty input clears the fan mode; any other string goes to
                // ParseIntegrationString.
                if (string.IsNullOrEmpty(value))
                    this.FanMode = null;
                else
                    this.FanMode = value.ParseIntegrationString<HvacFanMode>();
            }
        }
    
        /// <summary>
        /// Stored under HvacOperatingStatus, a different key from OperatingMode, and serialized
        /// only through OperatingStatusForSerialization.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public HvacOperatingStatus? OperatingStatus
        {
            get
            {
                return GetValue<HvacOperatingStatus?>(PropertyType.HvacOperatingStatus);
            }
            set
            {
                UpdateValue(PropertyType.HvacOperatingStatus, value);
            }
        }
    
        /// <summary>
        /// Operating status follows the same pattern: null when unset, integration string
        /// otherwise.
        /// </summary>
        [XmlElement(ElementName = "OperatingStatus")]
         [DataMember(Name = "OperatingStatus", EmitDefaultValue = false)]
         public string OperatingStatusForSerialization 
        { 
            get
            {
                if (!this.OperatingStatus.HasValue)
                    return null;
                return this.OperatingStatus.Value.ToIntegrationString();
            }
            set
            {
                // Empty input clears the status, as with the other enum strings.
                if (string.IsNullOrEmpty(value))
                    this.OperatingStatus = null;
                else
                    this.OperatingStatus = value.ParseIntegrationString<HvacOperatingStatus>();
            }
        }
    
        /// <summary>
        /// This nullable double is written to XML directly; the Specified flag below suppresses the
        /// element when there is no reading.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public Nullable<double> RelativeHumidity
        {
            get
            {
                return GetValue<Nullable<double>>(PropertyType.RelativeHumidity);
            }
            set
            {
                UpdateValue(PropertyType.RelativeHumidity, value);
            }
        }

        /// <summary>
        /// Unlike the temperature flags, this only checks for null, so a reading of 0.0 is still
        /// specified and is written out.
        /// </summary>
        [XmlIgnore]
        public bool RelativeHumiditySpecified
        {
            get
            {
                return this.RelativeHumidity != null;
            }
        }

        /// <summary>
        /// For a reading of 45.5 the getter returns 45.5; with no reading it returns null and
        /// EmitDefaultValue = false leaves the member out.
        /// </summary>
        [XmlIgnore]
         [DataMember(Name = "RelativeHumidity", EmitDefaultValue = false)]
         public Nullable<double> RelativeHumidityForJsonSerializer 
        { 
            get
            {
                if (this.RelativeHumiditySpecified)
                    return this.RelativeHumidity.Value;
                else
                    return null;
            }
            set
            {
                this.RelativeHumidity = value;
            }
        }
    
        /// <summary>
        /// Stored under HvacFanStatus, a separate key from FanMode.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public HvacFanStatus? FanStatus
        {
            get
            {
                return GetValue<HvacFanStatus?>(PropertyType.HvacFanStatus);
            }
            set
            {
                UpdateValue(PropertyType.HvacFanStatus, value);
            }
        }
    
        /// <summary>
        /// Fan status uses the same null-or-integration-string mapping as the other enum values.
        /// </summary>
        [XmlElement(ElementName = "FanStatus")]
         [DataMember(Name = "FanStatus", EmitDefaultValue = false)]
         public string FanStatusForSerialization 
        { 
            get
            {
                if (!this.FanStatus.HasValue)
                    return null;
                return this.FanStatus.Value.ToIntegrationString();
            }
            set
            {
                // Null or empty input clears FanStatus; any other string is parsed.
                if (string.IsNullOrEmpty(value))
                    this.FanStatus = null;
                else
                    this.FanStatus = value.ParseIntegrationString<HvacFanStatus>();
            }
        }
    
        /// <summary>
        /// Written to XML from this property when PositiveDriftSpecified holds, and to JSON through
        /// PositiveDriftForJsonSerializer.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature PositiveDrift
        {
            get
            {
                return GetValue<Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature>(PropertyType.PositiveDrift);
            }
            set
            {
                UpdateValue(PropertyType.PositiveDrift, value);
            }
        }

        /// <summary>
        /// A drift temperature counts only when it is non-null and holds data, like the other
        /// temperatures.
        /// </summary>
        [XmlIgnore]
        public bool PositiveDriftSpecified
        {
            get
            {
                return this.PositiveDrift != null && this.PositiveDrift.HasData;
            }
        }

        /// <summary>
        /// Returns null for an empty positive drift so the JSON output omits it.
        /// </summary>
        [XmlIgnore]
         [DataMember(Name = "PositiveDrift", EmitDefaultValue = false)]
         public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature PositiveDriftForJsonSerializer 
        { 
            get
            {
                if (this.PositiveDriftSpecified)
                    return this.PositiveDrift;
                else
                    return null;
            }
            set
            {
                this.PositiveDrift = value;
            }
        }
    
        /// <summary>
        /// Serialized the same way as PositiveDrift, under its own NegativeDrift key.
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature NegativeDrift
        {
            get
            {
                return GetValue<Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature>(PropertyType.NegativeDrift);
            }
            set
            {
                UpdateValue(PropertyType.NegativeDrift, value);
            }
        }

        /// <summary>
        /// Applies the same data check as PositiveDriftSpecified.
        /// </summary>
        [XmlIgnore]
        public bool NegativeDriftSpecified
        {
            get
            {
                return this.NegativeDrift != null && this.NegativeDrift.HasData;
            }
        }

        /// <summary>
        /// Mirror of PositiveDriftForJsonSerializer for the negative drift.
        /// </summary>
        [XmlIgnore]
         [DataMember(Name = "NegativeDrift", EmitDefaultValue = false)]
         public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature NegativeDriftForJsonSerializer 
        { 
            get
            {
                if (this.NegativeDriftSpecified)
                    return this.NegativeDrift;
                else
                    return null;
            }
            set
            {
                this.NegativeDrift = value;
            }
        }
    
        /// <summary>
        /// Follows the enum-through-string pattern; DehumidificationStatusForSerialization is the
        /// serialized form.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public DehumidificationStatus? DehumidificationStatus
        {
            get
            {
                return GetValue<DehumidificationStatus?>(PropertyType.DehumidificationStatus);
            }
            set
            {
                UpdateValue(PropertyType.DehumidificationStatus, value);
            }
        }
    
        /// <summary>
        /// Null when unset and an integration string otherwise, for both XML and JSON.
        /// </summary>
        [XmlElement(ElementName = "DehumidificationStatus")]
         [DataMember(Name = "DehumidificationStatus", EmitDefaultValue = false)]
         public string DehumidificationStatusForSerialization 
        { 
            get
            {
                if (!this.DehumidificationStatus.HasValue)
                    return null;
                return this.DehumidificationStatus.Value.ToIntegrationString();
            }
            set
            {
                // Null or empty input clears the status.
                if (string.IsNullOrEmpty(value))
                    this.DehumidificationStatus = null;
                else
                    this.DehumidificationStatus = value.ParseIntegrationString<DehumidificationStatus>();
            }
        }
    
        /// <summary>
        /// Uses the DehumidificationMode key, the same key name HvacProperties uses for its list of
        /// supported modes, but here it holds one nullable value.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public DehumidificationMode? DehumidificationMode
        {
            get
            {
                return GetValue<DehumidificationMode?>(PropertyType.DehumidificationMode);
            }
            set
            {
                UpdateValue(PropertyType.DehumidificationMode, value);
            }
        }
    
        /// <summary>
        /// Same mapping as the other enum strings, here for the current dehumidification mode.
        /// </summary>
        [XmlElement(ElementName = "DehumidificationMode")]
         [DataMember(Name = "DehumidificationMode", EmitDefaultValue = false)]
         public string DehumidificationModeForSerialization 
        { 
            get
            {
                if (!this.DehumidificationMode.HasValue)
                    return null;
                return this.DehumidificationMode.Value.ToIntegrationString();
            }
            set
            {
                // Empty or null input clears the mode; other strings are parsed as
                // DehumidificationMode integration strings.
                if (string.IsNullOrEmpty(value))
                    this.DehumidificationMode = null;
                else
                    this.DehumidificationMode = value.ParseIntegrationString<DehumidificationMode>();
            }
        }
    
        /// <summary>
        /// Checks each value in turn and returns true at the first one present; temperatures need
        /// data while enums and humidity only need a value, so an object holding only FanStatus
        /// still has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                if (base.HasData || this.CurrentTemperatureSpecified || this.SetToTemperatureSpecified)
                    return true;
                // Enum values count as present whenever they hold any value, including the enum's
                // default value.
                if (this.OperatingStatus.HasValue)
                    return true;
                if (this.OperatingMode.HasValue)
                    return true;
                if (this.FanMode.HasValue)
                    return true;
                if (this.RelativeHumiditySpecified)
                    return true;
                if (this.FanStatus.HasValue)
                    return true;
                if (this.PositiveDriftSpecified || this.NegativeDriftSpecified)
                    return true;
                if (this.DehumidificationStatus.HasValue)
                    return true;
                if (this.DehumidificationMode.HasValue)
                    return true;
                // Reached only when the base and all eleven values are absent or empty.
                return false;
            }
        }

        /// <summary>
        /// Current and set-to temperatures are cloned when non-null; the nullable enums and
        /// humidity are value types and are copied as they are. Arguments follow the constructor's
        /// order, with operating status before operating mode.
        /// </summary>
        public override object Clone()
        {
            return new HvacStatusProperties(this.CurrentTemperature == null ? null : (Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature)this.CurrentTemperature.Clone(), this.SetToTemperature == null ? null : (Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature)this.SetToTemperature.Clone(), this.OperatingStatus, this.OperatingMode, this.FanMode, this.RelativeHumidity, this.FanStatus, this.PositiveDrift == null ? null : (Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature)this.PositiveDrift.Clone(), this.NegativeDrift == null ? null : (Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature)this.NegativeDrift.Clone(), this.DehumidificationStatus, this.DehumidificationMode);
        }

        /// <summary>
        /// Names the eleven keys used by the properties above, in constructor order.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {
                PropertyType.CurrentTemperature,
                PropertyType.SetToTemperature,
                PropertyType.HvacOperatingStatus,
                PropertyType.HvacOperatingMode,
                PropertyType.HvacFanMode,
                PropertyType.RelativeHumidity,
                PropertyType.HvacFanStatus,
                PropertyType.PositiveDrift,
                PropertyType.NegativeDrift,
                PropertyType.DehumidificationStatus,
                PropertyType.DehumidificationMode};
        }
    }
}
