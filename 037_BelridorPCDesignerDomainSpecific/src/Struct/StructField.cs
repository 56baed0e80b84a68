/*
 * Describes one field of a struct or union case: docs, a lower-cased type name, and whether the
 * field is optional. All three decide equality and the hash.
 */
using System;
using Newtonsoft.Json;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.Struct
{
    public sealed class StructField: IEquatable<StructField>
    {
        public string Docs { get; set; }
        private string type;
        public string Type {
            get => type; 
            set => type = NormalizedName(value);
        }

        /// <summary>
        /// With no DefaultValue attribute, Populate fills a missing "optional" key with false.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool Optional { get; set; }


        public bool Equals(StructField other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // Type was lower-cased but Docs was not. So types "Int" and "int" match, while docs
            // that differ in case do not.
            return Equal(Docs, other.Docs) && Equal(Type, other.Type) && Optional == other.Optional;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as StructField);
        }

        public override int GetHashCode()
        {
            return (Docs, Type, Optional).GetHashCode();
        }
    }
}
