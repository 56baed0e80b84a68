/*
 * Carries the statuses of several shade groups as one message body. The list lives in the base
 * class's keyed store and starts out empty from the constructors, so the Any() check and Clone
 * always have a list. XML writes each item as a ShadeGroupStatus element. JSON writes the list
 * only when it is non-empty. Clone copies every status into a new body.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    /// <summary>
    ///     Represents the status of multiple ShadeGroups.  
    /// </summary>
    [XmlType(TypeName = "MultipleShadeGroupStatuses")]
    [DataContract]
    public class MultipleShadeGroupStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="MultipleShadeGroupStatuses" /> class.
        /// </summary>
        public MultipleShadeGroupStatuses() : this(null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MultipleShadeGroupStatuses" /> class with a collection of shadegroupstatus.
        /// </summary>
        /// <param name="values">values for entity</param>
        public MultipleShadeGroupStatuses(PropertyValueDictionary values) : base(values)
        {
            // Set after the base constructor runs, so every instance begins with a list that
            // ShadeGroupStatusesSpecified can call Any() on.
            ShadeGroupStatuses = ShadeGroupStatuses ?? new List<ShadeGroupStatus>();
        }

        /// <summary>
        ///     Gets the collection of shadegroupstatus
        /// </summary>
        [XmlArray]        
        [XmlArrayItem(ElementName = "ShadeGroupStatus")]
        public List<ShadeGroupStatus> ShadeGroupStatuses
        {
            get { return (List<ShadeGroupStatus>)GetValue<List<ShadeGroupStatus>>(PropertyType.ShadeGroupStatuses); }
            set { UpdateValue(PropertyType.ShadeGroupStatuses, value); }
        }

        /// <summary>
        ///     Returns whether or not a body containing multiple shadegroup statuses was specified.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupStatusesSpecified
        {
            get
            {
                // An empty list is treated as unspecified, so no empty array is written to XML or
                // JSON.
                return ShadeGroupStatuses != null && ShadeGroupStatuses.Any();
            }
        }

        /// <summary>
        ///     Used for JSON serialization of the shadegroup statuses
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroupStatuses", EmitDefaultValue = false)]
        public List<ShadeGroupStatus> ShadeGroupStatusesForJsonSerialization
        {
            get
            {
                // Returning null for an empty list is what lets EmitDefaultValue = false leave the
                // member out of JSON.
                return ShadeGroupStatusesSpecified ? ShadeGroupStatuses : null;
            }
            set
            {
                ShadeGroupStatuses = value;
            }
        }

        /// <summary>
        ///     Determines if the body contains any data in it.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // One status in the list is enough to report data, whatever that status itself
                // contains.
                return base.HasData || ShadeGroupStatusesSpecified;
            }
        }

        /// <summary>
        /// Clones the object
        /// </summary>
        public override object Clone()
        {
            // The parameterless constructor gives the copy its own empty list before any item is
            // added.
            MultipleShadeGroupStatuses returnValue = new MultipleShadeGroupStatuses();

            // Statuses are cloned one by one in their original order, so changing an item in the
            // copy leaves the source untouched.
            if (this.ShadeGroupStatusesSpecified)
            {
                this.ShadeGroupStatuses.ForEach(shadeGroupStatus => returnValue.ShadeGroupStatuses.Add((ShadeGroupStatus)shadeGroupStatus.Clone()));
            }

            return returnValue;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the status list belongs to this body.
            return new[] { PropertyType.ShadeGroupStatuses };
        }
    }
}
