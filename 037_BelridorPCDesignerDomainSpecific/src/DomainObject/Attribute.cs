/*
 * Describes one attribute of a domain object: docs, a lower-cased type, an optional flag that is
 * false when absent from the JSON, and a Default holding its source. Equality and the hash use all
 * four.
 */
using System;
using Newtonsoft.Json;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.DomainObject
{
    public sealed class Attribute: IEquatable<Attribute>
    {
        public string Docs { get; set; }

        private string type;
        public string Type {
            get => type;
            set => type = NormalizedName(value);
        }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool Optional { get; set; }

        /// <summary>
        /// May be null, and Equal treats two null defaults as equal.
        /// </summary>
        public Default Default {get; set;}

        public bool Equals(Attribute other)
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
                Equal(Docs, other.Docs) &&
                Equal(Type, other.Type) &&
                Optional == other.Optional &&
                Equal(Default, other.Default);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as Attribute);
        }

        public override int GetHashCode()
        {
            // The tuple hash goes through the default equality comparer, which hashes a null
            // Default as zero instead of throwing.
            return (Docs, Type, Optional, Default).GetHashCode();
        }
    }
}
