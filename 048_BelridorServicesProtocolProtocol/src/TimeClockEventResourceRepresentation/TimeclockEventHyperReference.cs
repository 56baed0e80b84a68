/*
 * Holds a reference to one timeclock event by id, name, link and sort order, with its storage,
 * serialization and allowed properties all coming from IdHyperReferenceBase. The data contract
 * name is set to TimeclockEvent, so in JSON the reference is named after the event it points to.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    [XmlType]
    //This is a true hyper reference object, and the data contract name must by convention be the name of the object being referenced
    // This overrides the name given by its base type and is a unique name to the web api type system
    [DataContract(Name = "TimeclockEvent")]
    public class TimeclockEventHyperReference : IdHyperReferenceBase
    {
        public TimeclockEventHyperReference()
        {
        }

        public TimeclockEventHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Sets the four reference fields through the base properties instead of passing a
        /// dictionary, so each field is stored only when it is assigned here.
        /// </summary>
        public TimeclockEventHyperReference(int? id, string name, string href, int? sortOrder)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
        }
        public override object Clone()
        {
            // Each string is null-checked before it is cloned, so a reference with no name or link
            // clones without throwing; Id and SortOrder are nullable ints and are copied by value.
            return new TimeclockEventHyperReference(Id, Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone(),SortOrder);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes();
        }
    }
}
