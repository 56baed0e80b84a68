/*
 * Describes a named primitive with a lower-cased base type and Min and Max bounds. Equality
 * compares every property, and the setters have already lower-cased the name and type.
 */
using System;
using System.Linq;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec
{
    public sealed class ConstrainedPrimitiveSpec: IEquatable<ConstrainedPrimitiveSpec>
    {
        private string name;
        public string Name {
            get =>  name;
            set =>  name = NormalizedName(value);
        }
        public string Docs { get; set; }
        private string type;
        public string Type {
            get => type;
            set => type = NormalizedName(value);
        }
        public long Min { get; set; }
        public long Max { get; set; }


        public bool Equals(ConstrainedPrimitiveSpec other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Docs is never normalized, so it is compared case-sensitively.
            return
                Equal(Name, other.Name) &&
                Equal(Docs, other.Docs) &&
                Equal(Type, other.Type) &&
                (Min == other.Min) &&
                (Max == other.Max);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as ConstrainedPrimitiveSpec);
        }

        /// <summary>
        /// The hash uses only Name, Docs and Type. Specs that differ only in Min or Max still hash
        /// alike, which stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return (Name, Docs, Type).GetHashCode();
        }
    }
}
