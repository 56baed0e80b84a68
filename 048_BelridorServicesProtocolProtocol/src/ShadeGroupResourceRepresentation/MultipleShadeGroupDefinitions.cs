/*
 * Carries a list of shade group definitions as one message body. The list sits in the base class's
 * keyed store, and the constructors put an empty list there so that the list checks always have a
 * list to walk. XML writes each item as a ShadeGroup element inside the array. JSON writes the
 * list only when it holds items. Clone copies each definition into a fresh body.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    /// <summary>
    ///     Indicates a body which represents ShadeGroup information about multiple ShadeGroups. 
    ///     Used for creating new ShadeGroups.
    /// </summary>
    [XmlType(TypeName = "MultipleShadeGroups")]
    [DataContract(Name = "MultipleShadeGroups")]
    public class MultipleShadeGroupDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="MultipleShadeGroupDefinitions" /> class.
        /// </summary>
        public MultipleShadeGroupDefinitions() : this(null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MultipleShadeGroupDefinitions" /> class.
        /// </summary>
        /// <param name="values">values for entity</param>
        public MultipleShadeGroupDefinitions(PropertyValueDictionary values) : base(values)
        {
            // Runs after the base constructor, so the body always starts with a list.
            ShadeGroups = ShadeGroups ?? new List<ShadeGroupDefinition>();
        }

        /// <summary>
        ///     Gets the shadegroups present in this body
        /// </summary>
        [XmlArray]        
        [XmlArrayItem(ElementName = "ShadeGroup")]
        public List<ShadeGroupDefinition> ShadeGroups
        {
            get { return (List<ShadeGroupDefinition>)GetValue<List<ShadeGroupDefinition>>(PropertyType.ShadeGroupDefinitions); }
            set { UpdateValue(PropertyType.ShadeGroupDefinitions, value); }
        }
        
        /// <summary>
        ///     Returns whether or not a body containing MultipleShadeGroupDefinitions was specified.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupsSpecified
        {
            get
            {
                // Any() makes an empty list count as unspecified. That keeps an empty ShadeGroups
                // array out of XML and, through the JSON wrapper, out of JSON.
                return this.ShadeGroups != null && this.ShadeGroups.Any();
            }
        }

        /// <summary>
        ///     Used for JSON serialization of the shadegroup definitions
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroups", EmitDefaultValue = false)]
        public List<ShadeGroupDefinition> ShadeGroupsForJsonSerialization
        {
            get
            {
                // Null for an empty list lets EmitDefaultValue = false omit the member; the setter
                // replaces the whole list.
                return ShadeGroupsSpecified ? ShadeGroups : null;
            }
            set
            {
                ShadeGroups = value;
            }
        }

        /// <summary>
        ///     Determines if the body contains any data in it.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // An empty list gives no data. One definition is enough, even one that is itself
                // empty, because the items are not checked.
                return base.HasData || ShadeGroupsSpecified;
            }
        }

        /// <summary>
        /// Clones the object
        /// </summary>
        public override object Clone()
        {
            // Starts from the parameterless constructor, so the copy already owns a separate empty
            // list to add into.
            MultipleShadeGroupDefinitions returnValue = new MultipleShadeGroupDefinitions();

            // Each definition is cloned and added in the original order, so the copy and the
            // source share no items.
            this.ShadeGroups?.ForEach(shadeGroupDefinition => returnValue.ShadeGroups.Add((ShadeGroupDefinition)shadeGroupDefinition.Clone()));

            return returnValue;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The list is the only key this body holds.
            return new[] { PropertyType.ShadeGroupDefinitions };
        }

    }
}
