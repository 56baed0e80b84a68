/*
 * Groups a struct's ConfigDB settings and PCDesigner settings and compares both by value.
 */
using System;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.Struct
{
    public sealed class StructExceptions: IEquatable<StructExceptions>
    {
        public StructConfigDB ConfigDB { get; set; }
        public StructPCDesigner PCDesigner { get; set; }


        public bool Equals(StructExceptions other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Both parts must match, and null on both sides counts as a match for each.
            return
                Equal(ConfigDB, other.ConfigDB) &&
                Equal(PCDesigner, other.PCDesigner);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as StructExceptions);
        }

        public override int GetHashCode()
        {
            // The hash comes from ConfigDB alone, so ConfigDB must be non-null when this object is
            // hashed.
            return ConfigDB.GetHashCode();
        }
    }
}
