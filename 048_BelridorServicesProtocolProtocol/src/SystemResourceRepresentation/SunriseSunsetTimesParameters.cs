/*
 * Holds the date for a sunrise/sunset times query, wrapped in DateTimeForSerialization. It is
 * written as the Date element, or as the "Date" member of a contract named "Parameter". Date is a
 * plain auto-property, not a value in the base property store. For that reason HasData adds
 * DateSpecified to the base result instead of relying on the store. Initialize gives Date an empty
 * wrapper, and Clone rebuilds the object from the nullable DateTime.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "SunriseSunsetTimesParameters")]
    [DataContract(Name = "Parameter")]
    public class SunriseSunsetTimesParameters : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SunriseSunsetTimesParameters"/> class.
        /// </summary>
        public SunriseSunsetTimesParameters() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SunriseSunsetTimesParameters"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public SunriseSunsetTimesParameters(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SunriseSunsetTimesParameters"/> class.
        /// </summary>
        /// <param name="date">The date.</param>
        public SunriseSunsetTimesParameters(DateTime? date)
            : this((PropertyValueDictionary)null)
        {
            // A null date is still wrapped; whether it then counts as specified depends on the
            // wrapper's HasData.
            this.Date = new DateTimeForSerialization(date);
        }

        [XmlElement]
        public DateTimeForSerialization Date { get; set; }

        [XmlIgnore]
        public bool DateSpecified
        {
            // Null and a wrapper without data both count as no date, so neither the XML element
            // nor the data-contract member is written.
            get { return Date != null && Date.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "Date")]        
        public DateTimeForSerialization DateForJsonSerialization
        {
            // Returning null lets EmitDefaultValue = false omit the member when no date is set.
            get { return DateSpecified ? Date : null; } 
            set { Date = value; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance has data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has data; otherwise, <c>false</c>.
        /// </value>
        public override bool HasData
        {
            // Needed because Date lives outside the base store, so base.HasData alone would miss a
            // set date.
            get { return base.HasData || DateSpecified; }
        }
        public override object Clone()
        {
            // Only a specified date is carried over; otherwise the copy is built from an empty
            // DateTime?, which the constructor wraps again.
            return new SunriseSunsetTimesParameters(DateSpecified ? Date.DateTime : new DateTime?());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {PropertyType.Date };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Gives Date an empty wrapper as its starting value instead of null.
            InitializeDate();           
        }
        private void InitializeDate()
        {
            Date = new DateTimeForSerialization();
        }
    }
}
