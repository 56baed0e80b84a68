/*
 * Struct settings for the PCDesigner side. It holds renames keyed by lower-cased name, plus
 * NoPrefix and IsOptional name lists that are lower-cased and sorted on assignment. Equals
 * compares the rename map, NoPrefix and IsOptional.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.Struct
{
    public sealed class StructPCDesigner: IEquatable<StructPCDesigner>
    {
        private Dictionary<string, string> renames;
        public Dictionary<string, string> Renames {
            get => renames;
            // Only the keys are lower-cased, and rename values keep their case.
            set => renames = NormalizedKeys(value);
        }

        private string[] noPrefix;
        public string[] NoPrefix {
            get => noPrefix;
            set{
                noPrefix = value.Select(s => NormalizedName(s)).ToArray();
                // The copied array is sorted, so ["Zed","abc"] is stored as ["abc","zed"].
                Array.Sort(noPrefix);
            }
        }

        private string[] isOptional;
        public string[] IsOptional {
            get => isOptional;
            set{
                // As with NoPrefix, the names are copied lower-cased and sorted, so input order
                // does not matter. A null array throws.
                isOptional = value.Select(s => NormalizedName(s)).ToArray();
                Array.Sort(isOptional);
            }
        }


        public bool Equals(StructPCDesigner other)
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
                Equal(renames, other.renames) &&
                Equal(NoPrefix, other.NoPrefix) &&
                Equal(IsOptional, other.IsOptional);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as StructPCDesigner);
        }

        public override int GetHashCode()
        {
            return Hash(NoPrefix);
        }
    }
}
