/*
 * Per-object settings: a rename map keyed by lower-cased name, plus two name lists,
 * MissingRelationshipType and NoPrefix. Each list is lower-cased and sorted when assigned.
 * Equality compares all three by value, so lists written in any order or case still match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.DomainObject
{
    public sealed class ObjectConfigDB: IEquatable<ObjectConfigDB>
    {
        private Dictionary<string, string> renames;
        public Dictionary<string, string> Renames {
            get => renames;
            set => renames = ParserUtils.NormalizedKeys(value);
        }

        private string[] missingRelationshipType;
        public string[] MissingRelationshipType {
            get => missingRelationshipType;
            set {
                // Copies the names lower-cased, and a null array throws.
                missingRelationshipType = value.Select(s => NormalizedName(s)).ToArray();
                // Sorting the copy turns ["Parent","child"] into ["child","parent"], which lets
                // SequenceEqual ignore the written order.
                Array.Sort(missingRelationshipType);
            }
        }

        private string[] noPrefix;
        public string[] NoPrefix {
            get => noPrefix;
            set{
                noPrefix = value.Select(s => NormalizedName(s)).ToArray();
                Array.Sort(noPrefix);
            }
        }

        public bool Equals(ObjectConfigDB other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Each property may be null, and null on both sides counts as equal.
            return
                Equal(Renames, other.Renames) &&
                Equal(MissingRelationshipType, other.MissingRelationshipType) &&
                Equal(NoPrefix, other.NoPrefix);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObjectConfigDB);
        }

        public override int GetHashCode()
        {
            // Equals compares by value, so the hash uses the rename count and the listed names.
            return (Renames?.Count ?? 0, Hash(MissingRelationshipType), Hash(NoPrefix)).GetHashCode();
        }
    }
}
