/*
 * Holds an enum spec: a lower-cased name, its docs, and a map from lower-cased member name to uint
 * value, all compared by value.
 */
using System;
using System.Collections.Generic;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec
{
    public sealed class EnumSpec: IEquatable<EnumSpec>
    {
        private string name;
        public string Name {
            get => name;
            set => name = NormalizedName(value);
        }

        public string Docs { get; set; }

        private Dictionary<string, uint> values;
        public Dictionary<string, uint> Values {
            get => values;
            // Keys are copied lower-cased into a new dictionary, so later changes to the assigned
            // map do not reach this one. Having both "Red" and "red" in one map throws.
            set => values = NormalizedKeys(value);
        }


        public bool Equals(EnumSpec other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            return
                Equal(Name, other.Name) &&
                Equal(Docs, other.Docs) &&
                Equal(values, other.values);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as EnumSpec);
        }

        public override int GetHashCode()
        {
            // Values is left out of the hash, but equal specs still share Name and Docs.
            return (Name, Docs).GetHashCode();
        }
    }
}
