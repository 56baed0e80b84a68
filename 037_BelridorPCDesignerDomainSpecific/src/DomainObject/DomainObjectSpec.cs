/*
 * Top-level description of a domain object. It holds a lower-cased name, docs, a numeric object
 * type, relationships and attributes keyed by lower-cased name, exceptions, and a per-component
 * map. Equals chains the helpers over every property, descending into Relationship, Attribute,
 * ObjectConfigDB and ComponentSpecific. Two specs must therefore match at every level.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.DomainObject
{
    public sealed class DomainObjectSpec: IEquatable<DomainObjectSpec>
    {
        private string name;
        public string Name {
            get => name;
            set => name = NormalizedName(value);
        }

        public string Docs {get; set;}

        /// <summary>
        /// Compared through Equal, which boxes the int. Equal values still match through Equals.
        /// </summary>
        public int ObjectType {get; set;}

        private Dictionary<string, Relationship> relationships;
        public Dictionary<string, Relationship> Relationships {
            get => relationships;
            // Relationship and attribute names are copied lower-cased into new maps. Names that
            // differ only in case throw.
            set => relationships = ParserUtils.NormalizedKeys(value);
        }

        private Dictionary<string, Attribute> attributes;
        public Dictionary<string, Attribute> Attributes {
            get => attributes;
            set => attributes = NormalizedKeys(value);
        }

        public ObjectExceptions Exceptions {get; set;}

        /// <summary>
        /// Unlike the other maps, this one is stored as assigned, so its keys keep their case and
        /// compare case-sensitively.
        /// </summary>
        public Dictionary<string, ComponentSpecific> ComponentSpecific {get; set;}

        public bool Equals(DomainObjectSpec other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Every dictionary comparison ignores entry order, and a null map matches only another
            // null map.
            return
                Equal(Name, other.Name) &&
                Equal(Docs, other.Docs) &&
                Equal(ObjectType, other.ObjectType) &&
                Equal(Relationships, other.Relationships) &&
                Equal(Attributes, other.Attributes) &&
                Equal(Exceptions, other.Exceptions) &&
                Equal(ComponentSpecific, other.ComponentSpecific);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as DomainObjectSpec);
        }

        public override int GetHashCode()
        {
            // Only Name, Docs and ObjectType feed the hash, and equal specs agree on all three.
            return (Name, Docs, ObjectType).GetHashCode();
        }
    }
}
