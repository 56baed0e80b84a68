/*
 * Wraps the status of one shade group as a message body. The status lives in the base class's
 * keyed store. XML writes it as a ShadeGroupStatus element when it holds data, and JSON writes it
 * under the same name through a wrapper that returns null otherwise. HasData and Clone depend on
 * the same null-or-empty test.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    /// <summary>
    ///     Represents the status of one ShadeGroup
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneShadeGroupStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// A parameterless constructor is what XmlSerializer needs to build an instance before
        /// filling it in; the status starts unset.
        /// </summary>
        public OneShadeGroupStatus()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OneShadeGroupStatus" /> class.
        /// </summary>
        /// <param name="values">values for entity</param>
        public OneShadeGroupStatus(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OneShadeGroupStatus" /> class.
        /// </summary>
        /// <param name="shadeGroupStatus">shadegroup status</param>
        public OneShadeGroupStatus(ShadeGroupStatus shadeGroupStatus)
        {
            // Accepts null, which leaves the body reporting no data.
            this.ShadeGroupStatus = shadeGroupStatus;
        }

        /// <summary>
        ///     Gets the status of the shadegroup.
        /// </summary>
        [XmlElement]
        public ShadeGroupStatus ShadeGroupStatus
        {
            // Stored under the ShadeGroupStatus key; this is the single value the body carries.
            get { return GetValue<ShadeGroupStatus>(PropertyType.ShadeGroupStatus); }
            set { UpdateValue(PropertyType.ShadeGroupStatus, value); }
        }

        /// <summary>
        ///     Returns true when status is available (has a value) for this instance.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupStatusSpecified
        {
            get
            {
                // Null and an empty status are both unspecified, so neither is written to XML.
                return this.ShadeGroupStatus != null && this.ShadeGroupStatus.HasData;
            }
        }

        /// <summary>
        ///     Used for JSON serialization of Status which utilizes the 'ShadeGroupStatus' setter for it's value.
        ///     Simple data members need this method to disambiguate from inherited method which represents XML/JSON serialization.  
        ///     ShadeGroupStatusSpecified is called first by the JSON library when the object is serialized.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroupStatus", EmitDefaultValue = false)]
        public ShadeGroupStatus ShadeGroupStatusForJsonSerializer
        {
            get
            {
                // Null for a missing or empty status lets EmitDefaultValue = false leave it out of
                // JSON; the setter writes through to ShadeGroupStatus.
                return ShadeGroupStatusSpecified ? this.ShadeGroupStatus : null;
            }
            set
            {
                this.ShadeGroupStatus = value;
            }
        }

        /// <summary>
        ///     Determines if the body contains any data in it.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // A status with data is enough, unless base.HasData already reports data.
                return base.HasData || ShadeGroupStatusSpecified;
            }
        }
                
        /// <summary>
        ///     Clones the object.
        /// </summary>
        public override Object Clone()
        {
            // The status is cloned so the copy owns its own instance; null stays null.
            return new OneShadeGroupStatus(this.ShadeGroupStatus == null ? null : (ShadeGroupStatus)this.ShadeGroupStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // ShadeGroupStatus is the only key this body holds.
            return new[] { PropertyType.ShadeGroupStatus };
        }
    }
}
