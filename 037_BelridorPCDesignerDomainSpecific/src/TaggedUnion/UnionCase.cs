/*
 * Describes one case of a tagged union: its numeric id, docs, a lower-cased type name, fields that
 * reuse StructField, and struct-style exceptions. UnionSpec keys these cases by name, and equality
 * compares every property by value.
 */
using System;
using System.Collections.Generic;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;
using Belridor.PCDesigner.DomainSpecificationParser.Spec.Struct;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.TaggedUnion
{
    public sealed class UnionCase: IEquatable<UnionCase>
    {
        public uint id { get; set; }
        public string Docs { get; set; }
        private string type;
        public string Type {
            get => type;
            set => type = NormalizedName(value);
        }
        private Dictionary<string, StructField> fields;
        public Dictionary<string, StructField> Fields {
            get => fields;
            // Field names are copied lower-cased into a new map. Assigning null, or two names that
            // differ only in case, throws.
            set => fields = NormalizedKeys(value);
        }
        public StructExceptions Exceptions { get; set; }


        public bool Equals(UnionCase other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // The id is compared directly with ==. Exceptions may be null on both sides and still
            // count as equal through Equal.
            return
                (id == other.id) &&
                Equal(Docs, other.Docs) &&
                Equal(Type, other.Type) &&
                Equal(Fields, other.Fields) &&
                Equal(Exceptions, other.Exceptions);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as UnionCase);
        }

        public override int GetHashCode()
        {
            // Fields and Exceptions stay out of the hash, so equal cases always agree on it.
            return (id, Docs, Type).GetHashCode();
        }
    }
}
