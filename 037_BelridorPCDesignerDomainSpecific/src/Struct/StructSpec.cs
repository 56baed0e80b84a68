/*
 * Top-level description of a struct: a lower-cased name, docs, fields keyed by lower-cased field
 * name, and exceptions. Equality walks into each StructField and into StructExceptions, so two
 * specs are equal only when every field and setting matches.
 */
using System;
using System.Collections.Generic;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.Struct
{
    public sealed class StructSpec: IEquatable<StructSpec>
    {
        private string name;
        public string Name {
            get => name;
            set => name = NormalizedName(value);
        }

        public string Docs {get; set;}

        private Dictionary<string, StructField> fields;
        public Dictionary<string, StructField> Fields {
            get => fields;
            // Field names that differ only in case, such as "Id" and "id", make this setter throw.
            set => fields = NormalizedKeys(value);
        }

        public StructExceptions Exceptions {get; set;}

        public bool Equals(StructSpec other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // The field maps are compared without regard to entry order.
            return
                Equal(Name, other.Name) &&
                Equal(Docs, other.Docs) &&
                Equal(Fields, other.Fields) &&
                Equal(Exceptions, other.Exceptions);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as StructSpec);
        }

        public override int GetHashCode()
        {
            // Fields and Exceptions are left out of the hash. Equal specs share Name and Docs, so
            // they hash alike.
            return (Name, Docs).GetHashCode();
        }
    }
}
