/*
 * Holds per-union settings: a rename map with lower-cased keys and a Flatten flag. Json.NET fills
 * Flatten with true when the JSON omits it, so an absent flag and an explicit true compare equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.TaggedUnion
{
    public sealed class UnionConfigDB: IEquatable<UnionConfigDB>
    {
        private Dictionary<string, string> renames;
        public Dictionary<string, string> Renames {
            get => renames;
            // Only the keys are lower-cased. Rename targets keep their case and are compared as
            // written.
            set => renames = NormalizedKeys(value);
        }

        /// <summary>
        /// Populate combined with DefaultValue(true) makes a missing "flatten" key yield true
        /// rather than the bool default of false.
        /// </summary>
        [DefaultValue(true)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool Flatten { get; set; }

        public bool Equals(UnionConfigDB other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Renames may be null on both sides and still match.
            return
                Equal(renames, other.renames) &&
                Flatten == other.Flatten;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as UnionConfigDB);
        }

        public override int GetHashCode()
        {
            return Flatten.GetHashCode();
        }
    }
}
