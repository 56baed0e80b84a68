/*
 * Holds a reference to one shade group: the id, name, href and sort order inherited from
 * IdHyperReferenceBase, plus a nullable IsAffectedByHyperion flag. Every value lives in the base
 * class's keyed store under a PropertyType key. The typed property and its XML twin therefore read
 * and write the same entry. ShadeGroupStatus builds one of these from loose values, and Clone
 * copies it value by value.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [XmlType]
    [DataContract(Name = "ShadeGroup")]
    public class ShadeGroupHyperReference : IdHyperReferenceBase
    {
        public ShadeGroupHyperReference()
        {
        }

        public ShadeGroupHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Assigns every argument through the public setters, so each one goes into the same keyed
        /// store that the getters read back from.
        /// </summary>
        public ShadeGroupHyperReference(int? id, string name, string href, int? sortOrder, bool? isAffectedByHyperion)
        {
            Id                  = id;
            Name                = name;
            Href                = href;
            SortOrder           = sortOrder;
            IsAffectedByHyperion = isAffectedByHyperion;
        }
        
        /// <summary>
        /// 'true' if Shade Group is a Hyperion Shade Group
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public bool? IsAffectedByHyperion
        {
            get { return GetValue<bool?>(PropertyType.IsAffectedByHyperion); }
            set { UpdateValue(PropertyType.IsAffectedByHyperion, value);}
        }

        //******************************************************************
        // XmlSerializer XmlAttribute property for IsAffectedByHyperion, the XmlSerializer always serializes XmlAttributes
        // have to create an extra property with XmlIgnore attribute.
        //******************************************************************
        [XmlAttribute(AttributeName = "IsAffectedByHyperion")]
        public bool IsAffectedByHyperionForXmlSerializer
        {
            // During XML serialization XmlSerializer reads this getter only when
            // IsAffectedByHyperionForXmlSerializerSpecified is true, so Value is reached only
            // while the flag holds a value. A null flag writes no attribute.
            get { return IsAffectedByHyperion.Value; }
            set { IsAffectedByHyperion = value; }
        }

        /// <summary>
        /// XmlSerializer pairs this with the property above by its name plus Specified, so renaming
        /// one without the other would make an unset flag reach Value and throw.
        /// </summary>
        [XmlIgnore]
        public bool IsAffectedByHyperionForXmlSerializerSpecified
        {
            get { return IsAffectedByHyperion.HasValue; } 
        }
        
        public override Object Clone()
        {
            // String Clone returns the same immutable instance, so Name and Href are effectively
            // shared. Id, SortOrder and the flag are nullable value types, so the copy holds its
            // own values.
            return new ShadeGroupHyperReference( Id, Name == null ? null : (string)Name.Clone(), Href == null ? null : (string) Href.Clone(), SortOrder, IsAffectedByHyperion);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends to the base list instead of replacing it, so whatever keys the base accepts
            // stay allowed, plus IsAffectedByHyperion.
            return base.GetAllowablePropertyTypes().Concat( new List<PropertyType>()
                                                            {
                                                                PropertyType.IsAffectedByHyperion,
                                                            });
        }
    }
}
