/*
 * Top-level description of a tagged union: a lower-cased name, docs, the cases keyed by
 * lower-cased case name, and exceptions. Equality descends through UnionCase, UnionConfigDB and
 * the dictionary helper, so two specs match only if every case and setting matches.
 */
using System;
using System.Collections.Generic;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.TaggedUnion
{
    public sealed class UnionSpec: IEquatable<UnionSpec>
    {
        private string name;
        public string Name {
            get => name;
            set => name = NormalizedName(value);
        }

        public string Docs {get; set;}

        private Dictionary<string, UnionCase> oneOf;
        public Dictionary<string, UnionCase> OneOf {
            get => oneOf;
            // Case names are copied lower-cased into a new map. Two names that differ only in case
            // throw.
            set => oneOf = NormalizedKeys(value);
        }

        public UnionExceptions Exceptions {get; set;}

        public bool Equals(UnionSpec other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // The case maps are compared regardless of entry order, with each UnionCase checked by
            // its full Equals.
            return
                Equal(Name, other.Name) &&
                Equal(Docs, other.Docs) &&
                Equal(OneOf, other.OneOf) &&
                Equal(Exceptions, other.Exceptions);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as UnionSpec);
        }

        public override int GetHashCode()
        {
            return Docs?.GetHashCode() ?? 0;
        }
    }
}
