/*
 * Carries a list of graphical object item types for a command. The list lives in the base property
 * dictionary. XML writes it as an array whose entries are each named ItemTypes. JSON writes it
 * through a twin property that returns null when the list is null or empty, so an empty list is
 * left out and does not count as data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class GraphicalObjectCommandParameters: PropertyValueObjectBase
    {
        public GraphicalObjectCommandParameters()
        {
        }

        public GraphicalObjectCommandParameters(PropertyValueDictionary values) : base(values)
        {
        }

        public GraphicalObjectCommandParameters(List<GraphicalObjectItemType> itemTypes) : this((PropertyValueDictionary) null)
        {
            ItemTypes = itemTypes;
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "ItemTypes")]
        public List<GraphicalObjectItemType> ItemTypes
        {
            get { return GetValue<List<GraphicalObjectItemType>>(PropertyType.GraphicalObjectItemTypes); }
            set { UpdateValue(PropertyType.GraphicalObjectItemTypes, value); }
        }

        [XmlIgnore]
        public bool ItemTypesSpecified
        {
            get { return ItemTypes != null && ItemTypes.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "ItemTypes", EmitDefaultValue = false)]
        public List<GraphicalObjectItemType> ItemTypesForJsonSerialization
        {
            get
            {
                return ItemTypesSpecified ? ItemTypes : null;
            }
            set
            {
                ItemTypes = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || ItemTypesSpecified;
            }
        }

        public override object Clone()
        {
            // The list constructor gets a cast null, so the copy starts without a list of its own.
            GraphicalObjectCommandParameters graphicalObjectCommandParameters = new GraphicalObjectCommandParameters((List<GraphicalObjectItemType>) null);

            if (ItemTypes != null)
            {
                // A new list is built so that adding to or removing from one list does not change
                // the other. The items are added as they are, without cloning. An empty list is
                // copied as an empty list, not as null.
                graphicalObjectCommandParameters.ItemTypes = new List<GraphicalObjectItemType>();
                ItemTypes.ForEach(itemType => graphicalObjectCommandParameters.ItemTypes.Add(itemType));
            }

            return graphicalObjectCommandParameters;
        }

        protected override
            IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                              {
                                  PropertyType.GraphicalObjectItemTypes
                              };
        }
    }
}
