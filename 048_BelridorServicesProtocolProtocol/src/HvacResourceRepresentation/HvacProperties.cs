/*
 * Describes what a heating and cooling unit supports: maximum and minimum set points, plus the
 * fan, operating and dehumidification modes it offers, each kept in the base property dictionary
 * under its own key. Set points reach XML through the ForXmlSerializer wrappers and reach JSON
 * directly. Mode lists reach XML as enum arrays and JSON as lists of integration strings. Each
 * Specified flag counts a value only when it holds data or, for lists, at least one item. HasData
 * and Clone both build on those flags.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation
{
     [XmlType]
[DataContract]
      public class HvacProperties : PropertyValueObjectBase
    {
        public HvacProperties()
        {
        }
        
        public HvacProperties(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Maximum comes before minimum and both are Temperature, so swapped arguments compile
        /// without error; Clone passes them in this same order.
        /// </summary>
        public HvacProperties(Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature maximumSetPoint, Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature minimumSetPoint, System.Collections.Generic.List<HvacFanMode> fanModes, System.Collections.Generic.List<HvacOperatingMode> operatingModes, System.Collections.Generic.List<DehumidificationMode> dehumidificationModes)
        {
            this.MaximumSetPoint = maximumSetPoint;
            this.MinimumSetPoint = minimumSetPoint;
            this.FanModes = fanModes;
            this.OperatingModes = operatingModes;
            this.DehumidificationModes = dehumidificationModes;
        }

        /// <summary>
        /// JSON writes this member whenever it is non-null, while the XML path also requires the
        /// temperature to hold data.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature MaximumSetPoint
        {
            get
            {
                return GetValue<Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature>(PropertyType.MaximumSetPoint);
            }
            set
            {
                UpdateValue(PropertyType.MaximumSetPoint, value);
            }
        }

        /// <summary>
        /// A separate XML wrapper lets the element be named MaximumSetPoint while the real property
        /// stays hidden from XmlSerializer; it returns null when the temperature is empty.
        /// </summary>
        [XmlElement(ElementName = "MaximumSetPoint")]
         public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature MaximumSetPointForXmlSerializer 
        { 
            get
            {
                if (this.MaximumSetPointForXmlSerializerSpecified)
                    return this.MaximumSetPoint;
                else
                    return null;
            }
            set
            {
                this.MaximumSetPoint = value;
            }
        }

        /// <summary>
        /// This flag is named after the wrapper, so XmlSerializer applies its Specified convention
        /// to MaximumSetPointForXmlSerializer and omits the element when the set point is null or
        /// has no data.
        /// </summary>
        [XmlIgnore]
        public bool MaximumSetPointForXmlSerializerSpecified
        {
            get
            {
                return this.MaximumSetPoint != null && this.MaximumSetPoint.HasData;
            }
        }
    
        /// <summary>
        /// Like MaximumSetPoint, this member is written to JSON whenever it is non-null and is read
        /// back into the same dictionary key.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature MinimumSetPoint
        {
            get
            {
                return GetValue<Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature>(PropertyType.MinimumSetPoint);
            }
            set
            {
                UpdateValue(PropertyType.MinimumSetPoint, value);
            }
        }

        /// <summary>
        /// Mirrors the maximum set point wrapper: the null getter result and the Specified flag
        /// together keep an empty minimum out of the XML.
        /// </summary>
        [XmlElement(ElementName = "MinimumSetPoint")]
         public Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation.Temperature MinimumSetPointForXmlSerializer 
        { 
            get
            {
                if (this.MinimumSetPointForXmlSerializerSpecified)
                    return this.MinimumSetPoint;
                else
                    return null;
            }
            set
            {
                this.MinimumSetPoint = value;
            }
        }

        [XmlIgnore]
        public bool MinimumSetPointForXmlSerializerSpecified
        {
            get
            {
                return this.MinimumSetPoint != null && this.MinimumSetPoint.HasData;
            }
        }
    
        /// <summary>
        /// Each fan mode is written to XML as a FanMode item using XmlSerializer's own enum
        /// rendering, not the integration strings the JSON member produces.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "FanMode")]
        public System.Collections.Generic.List<HvacFanMode> FanModes
        {
            get
            {
                return GetValue<System.Collections.Generic.List<HvacFanMode>>(PropertyType.HvacFanModes);
            }
            set
            {
                UpdateValue(PropertyType.HvacFanModes, value);
            }
        }

        /// <summary>
        /// XmlSerializer skips the FanModes array when this is false, so a null list and an empty
        /// list both produce no element.
        /// </summary>
        [XmlIgnore]
        public bool FanModesSpecified
        {
            get
            {
                return this.FanModes != null && this.FanModes.Count > 0;
            }
        }
    
        /// <summary>
        /// JSON form of FanModes: each enum becomes its integration string and list order is kept,
        /// so two modes yield a two-string list.
        /// </summary>
        [XmlIgnore]
         [DataMember(Name = "FanModes", EmitDefaultValue = false)]
         public List<string> FanModesForJsonSerialization 
        { 
            get
            {
                if (this.FanModesSpecified)
                {
                    var retVal = new List<string>();
                    foreach (var modeEnum in this.FanModes)
                    {
                        retVal.Add(modeEnum.ToIntegrationString());
                    }
                    return retVal;
                }
                else
                    return null;
            }
            set
            {
                // Null and empty input both store null, so reading back an empty JSON array leaves
                // FanModesSpecified false and the getter returns null rather than an empty list.
                if (value == null || (value != null && value.Count == 0))
                    this.FanModes = null;
                else
                {
                    // Items are added through the FanModes getter, so they land in whichever list
                    // GetValue returns for the key just set, in the order of the input strings.
                    this.FanModes = new List<HvacFanMode>();
                    foreach (var s in value)
                    {
                        this.FanModes.Add(s.ParseIntegrationString<HvacFanMode>());
                    }
                }
            }
        }
    
        /// <summary>
        /// Operating modes go to XML as OperatingMode items with XmlSerializer's enum rendering;
        /// JSON uses OperatingModesForJsonSerialization instead.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "OperatingMode")]
        public System.Collections.Generic.List<HvacOperatingMode> OperatingModes
        {
            get
            {
                return GetValue<System.Collections.Generic.List<HvacOperatingMode>>(PropertyType.HvacOperatingModes);
            }
            set
            {
                UpdateValue(PropertyType.HvacOperatingModes, value);
            }
        }

        [XmlIgnore]
        public bool OperatingModesSpecified
        {
            get
            {
                return this.OperatingModes != null && this.OperatingModes.Count > 0;
            }
        }
    
        /// <summary>
        /// Applies the same string conversion as FanModesForJsonSerialization, here to the
        /// operating modes.
        /// </summary>
        [XmlIgnore]
         [DataMember(Name = "OperatingModes", EmitDefaultValue = false)]
         public List<string> OperatingModesForJsonSerialization 
        { 
            get
            {
                if (this.OperatingModesSpecified)
                {
                    var retVal = new List<string>();
                    foreach (var modeEnum in this.OperatingModes)
                    {
                        retVal.Add(modeEnum.ToIntegrationString());
                    }
                    return retVal;
                }
                else
                    return null;
            }
            set
            {
                // An empty or missing array sets OperatingModes to null rather than storing an
                // empty list.
                if (value == null || (value != null && value.Count == 0))
                    this.OperatingModes = null;
                else
                {
                    this.OperatingModes = new List<HvacOperatingMode>();
                    foreach (var s in value)
                    {
                        this.OperatingModes.Add(s.ParseIntegrationString<HvacOperatingMode>());
                    }
                }
            }
        }
    
        /// <summary>
        /// Stored under the DehumidificationMode key, the same key name HvacStatusProperties uses
        /// for its single current mode.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "DehumidificationMode")]
        public List<DehumidificationMode> DehumidificationModes
        {
            get
            {
                return GetValue<List<DehumidificationMode>>(PropertyType.DehumidificationMode);
            }
            set
            {
                UpdateValue(PropertyType.DehumidificationMode, value);
            }
        }

        [XmlIgnore]
        public bool DehumidificationModesSpecified
        {
            get
            {
                return this.DehumidificationModes != null && this.DehumidificationModes.Count > 0;
            }
        }
    
        [XmlIgnore]
         [DataMember(Name = "DehumidificationModes", EmitDefaultValue = false)]
         public List<string> DehumidificationModesForJsonSerialization 
        { 
            get
            {
                if (this.DehumidificationModesSpecified)
                {
                    var retVal = new List<string>();
                    foreach (var modeEnum in this.DehumidificationModes)
                    {
                        retVal.Add(modeEnum.ToIntegrationString());
                    }
                    return retVal;
                }
                else
                    return null;
            }
            set
            {
                // As with the other mode lists, null and empty input leave DehumidificationModes
                // null.
                if (value == null || (value != null && value.Count == 0))
                    this.DehumidificationModes = null;
                else
                {
                    this.DehumidificationModes = new List<DehumidificationMode>();
                    foreach (var s in value)
                    {
                        this.DehumidificationModes.Add(s.ParseIntegrationString<DehumidificationMode>());
                    }
                }
            }
        }
    
        /// <summary>
        /// True if the base reports data or any one of the five values counts as specified; an
        /// empty mode list or a temperature without data adds nothing.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || this.MinimumSetPointForXmlSerializerSpecified || this.MaximumSetPointForXmlSerializerSpecified || this.FanModesSpecified || this.OperatingModesSpecified || this.DehumidificationModesSpecified;
            }
        }

        /// <summary>
        /// Each mode list is copied item by item into a new list, but only when its Specified flag
        /// holds, so an empty list in the original becomes null in the clone.
        /// </summary>
        public override object Clone()
        {
            System.Collections.Generic.List<HvacFanMode> cloneOfFanModes = null;
            if (this.FanModesSpecified)
            {
                cloneOfFanModes = new System.Collections.Generic.List<HvacFanMode>();
                foreach(HvacFanMode item in this.FanModes)
                    cloneOfFanModes.Add(item);
            }

            System.Collections.Generic.List<HvacOperatingMode> cloneOfOperatingModes = null;
            if (this.OperatingModesSpecified)
            {
                cloneOfOperatingModes = new System.Collections.Generic.List<HvacOperatingMode>();
                foreach(HvacOperatingMode item in this.OperatingModes)
                    cloneOfOperatingModes.Add(item);
            }

            System.Collections.Generic.List<DehumidificationMode> cloneOfDehumidificationModes = null;
            if (this.DehumidificationModesSpecified)
            {
                cloneOfDehumidificationModes = new System.Collections.Generic.List<DehumidificationMode>();
                foreach(DehumidificationMode item in this.DehumidificationModes)
                    cloneOfDehumidificationModes.Add(item);
            }

            // Set points are passed in maximum, minimum order to match the constructor.
            return new HvacProperties(this.MaximumSetPoint, this.MinimumSetPoint, cloneOfFanModes, cloneOfOperatingModes, cloneOfDehumidificationModes);
        }

        /// <summary>
        /// Names the five keys that the properties above read and write through GetValue and
        /// UpdateValue.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {
                PropertyType.MaximumSetPoint,
                PropertyType.MinimumSetPoint,
                PropertyType.HvacFanModes,
                PropertyType.HvacOperatingModes,
                PropertyType.DehumidificationMode};
        }
    }
}
