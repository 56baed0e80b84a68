/*
 * Wraps the union's ConfigDB settings and compares them by value.
 */
using System;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.TaggedUnion
{
    public sealed class UnionExceptions: IEquatable<UnionExceptions>
    {
        public UnionConfigDB ConfigDB {get; set;}


        public bool Equals(UnionExceptions other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Two wrappers with null ConfigDB compare equal. One null and one set do not.
            return Equal(ConfigDB, other.ConfigDB);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as UnionExceptions);
        }

        public override int GetHashCode()
        {
            // ConfigDB.GetHashCode is called directly, so ConfigDB must be set before this object
            // is hashed.
            return ConfigDB.GetHashCode();
        }
    }
}
