/*
 * Per-struct settings: a rename map and a NoPrefix list of names, both lower-cased on assignment.
 * The list is also sorted, so comparing it as a sequence ignores the order it was written in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.Struct
{
    public sealed class StructConfigDB: IEquatable<StructConfigDB>
    {
        private Dictionary<string, string> renames;
        public Dictionary<string, string> Renames {
            get => renames;
            set => renames = NormalizedKeys(value);
        }

        private string[] noPrefix;
        public string[] NoPrefix {
            get => noPrefix;
            set{
                // Select with ToArray builds a new array, so sorting it never reorders the
                // caller's array. A null value throws.
                noPrefix = value.Select(s => NormalizedName(s)).ToArray();
                // After sorting, ["Beta","alpha"] and ["alpha","beta"] both become
                // ["alpha","beta"] and compare equal.
                Array.Sort(noPrefix);
            }
        }


        public bool Equals(StructConfigDB other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Either property may be null, and null on both sides still compares equal.
            return
                Equal(renames, other.renames) &&
                Equal(NoPrefix, other.NoPrefix);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as StructConfigDB);
        }

        public override int GetHashCode()
        {
            return Hash(NoPrefix);
        }
    }
}
