/*
 * Holds one per-component flag, UsesObject, and that value alone decides equality and the hash.
 */
using System;
using Newtonsoft.Json;
using static Belridor.PCDesigner.DomainSpecificationParser.ParserUtils;

namespace Belridor.PCDesigner.DomainSpecificationParser.Spec.DomainObject
{
    public sealed class ComponentSpecific: IEquatable<ComponentSpecific>
    {
        /// <summary>
        /// Populate with no DefaultValue fills a missing key with false, so an omitted flag equals
        /// an explicit false.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public bool UsesObject { get; set; }


        public bool Equals(ComponentSpecific other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            return UsesObject == other.UsesObject;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as ComponentSpecific);
        }

        public override int GetHashCode()
        {
            return UsesObject.GetHashCode();
        }
    }
}
