/*
 * Holds lists of sunrise and sunset times, each under its own key in the base property dictionary
 * and written as repeated Sunrise or Sunset elements in XML. Unlike the other list holders here, a
 * list counts as specified whenever it is non-null, even when empty. An empty list is therefore
 * still sent in JSON and makes HasData true. Clone copies each list element by element, so the
 * copy shares no time objects with the source.
 */
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "AstronomicTime")]
    [DataContract(Name = "AstronomicTime")]
    public class AstronomicTimeDefinition : PropertyValueObjectBase
    {
        #region Constructors

        public AstronomicTimeDefinition() { }

        public AstronomicTimeDefinition(PropertyValueDictionary values) : base(values) { }

        public AstronomicTimeDefinition(List<DateTimeForSerialization> sunrise, List<DateTimeForSerialization> sunset)
        {
            // Either list may be null, which marks that series as absent.
            Sunrise = sunrise;
            Sunset = sunset;
        }
        #endregion

        #region Public Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "Sunrise")]
        public List<DateTimeForSerialization> Sunrise
        {
            get { return GetValue<List<DateTimeForSerialization>>(PropertyType.Sunrise); }
            set { UpdateValue(PropertyType.Sunrise, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean SunriseSpecified
        {
            // Only null marks the list as absent; an empty sunrise list with a null sunset list
            // still gives HasData true.
            get { return Sunrise != null ; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Sunrise", EmitDefaultValue = false)]
        public List<DateTimeForSerialization> SunriseForJsonSerialization
        {
            get { return SunriseSpecified ? Sunrise : null; }
            // Deserialized lists go through the same dictionary key that Sunrise reads.
            set { Sunrise = value; }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "Sunset")]
        public List<DateTimeForSerialization> Sunset
        {
            get { return GetValue<List<DateTimeForSerialization>>(PropertyType.Sunset); }
            set { UpdateValue(PropertyType.Sunset, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean SunsetSpecified
        {
            get { return Sunset != null ; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Sunset", EmitDefaultValue = false)]
        public List<DateTimeForSerialization> SunsetForJsonSerialization
        {
            get { return SunsetSpecified ? Sunset : null; }
            set { Sunset = value; }
        }

        public override Boolean HasData
        {
            get
            {
                return base.HasData || SunriseSpecified || SunsetSpecified;
            }
        }

        #endregion

        #region Overrides

        public override object Clone()
        {
            // Null source lists stay null in the copy, which keeps the difference between an
            // absent series and an empty one.
            List<DateTimeForSerialization> clonedSunrise = null;
            List<DateTimeForSerialization> clonedSunset = null;

            if (SunriseSpecified)
            {
                clonedSunrise = new List<DateTimeForSerialization>();
                // Each time is cloned individually; a source with two sunrise entries produces a
                // new list holding two new entries in the same order.
                Sunrise.ForEach((sunrise) => { clonedSunrise.Add((DateTimeForSerialization)sunrise.Clone()); });
            }

            if (SunsetSpecified)
            {
                clonedSunset = new List<DateTimeForSerialization>();
                Sunset.ForEach((sunset) => { clonedSunset.Add((DateTimeForSerialization)sunset.Clone()); });
            }

            return new AstronomicTimeDefinition(clonedSunrise, clonedSunset);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists exactly the two keys that the Sunrise and Sunset properties use.
            PropertyType[] allowableTypes =
			{
                PropertyType.Sunrise,
                PropertyType.Sunset
            };

            return allowableTypes;
        }

        #endregion
    }
}
