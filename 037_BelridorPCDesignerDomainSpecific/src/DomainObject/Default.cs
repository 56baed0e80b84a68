/*
 * Wraps the source string of an attribute's default value and compares by that string.
 */
using System;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.DomainObject
{
    public sealed class Default: IEquatable<Default>
    {
        public string Source { get; set; }


        public bool Equals(Default other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Source is never lower-cased, so the comparison is case-sensitive.
            return Equal(Source, other.Source);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as Default);
        }

        public override int GetHashCode()
        {
            // Source must be non-null when this object is hashed.
            return Source.GetHashCode();
        }
    }
}
