/*
 * Wraps a domain object's ConfigDB settings so they can be absent or compared by value.
 */
using System;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.DomainObject
{
    public sealed class ObjectExceptions: IEquatable<ObjectExceptions>
    {
        public ObjectConfigDB ConfigDB { get; set; }


        public bool Equals(ObjectExceptions other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Null ConfigDB on both sides compares equal.
            return Equal(ConfigDB, other.ConfigDB);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as ObjectExceptions);
        }

        public override int GetHashCode()
        {
            // ConfigDB's hash is called directly, so ConfigDB must be set before this object is
            // hashed.
            return ConfigDB.GetHashCode();
        }
    }
}
