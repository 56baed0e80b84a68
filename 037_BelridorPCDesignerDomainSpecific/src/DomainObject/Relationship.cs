/*
 * Describes one relationship of a domain object: docs, a sorted lower-cased list of the type names
 * it may point to, and an optional flag. DomainObjectSpec keys these by relationship name.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.DomainObject
{
    public sealed class Relationship: IEquatable<Relationship>
    {
        public string Docs { get; set; }

        private string[] allowableTypes;
        public string[] AllowableTypes {
            get => allowableTypes;
            set
            {
                // Type names are copied lower-cased, and a null array throws.
                allowableTypes = value.Select(s => NormalizedName(s)).ToArray();
                // After sorting, ["Port","Device"] and ["device","port"] are stored alike and
                // compare equal.
                Array.Sort(allowableTypes);
            }
        }

        /// <summary>
        /// A missing "optional" key is populated with false.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool Optional { get; set; }


        public bool Equals(Relationship other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // AllowableTypes is compared element by element on the sorted copies.
            return
                Equal(Docs, other.Docs) &&
                Equal(AllowableTypes, other.AllowableTypes) &&
                Optional == other.Optional;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as Relationship);
        }

        public override int GetHashCode()
        {
            return (Docs, Hash(AllowableTypes), Optional).GetHashCode();
        }
    }
}
