/*
 * Builds the request object that is serialized for the engraving page: a product value, an FGID
 * and a list of name/value specifications that the constructor fills from two pairs.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class PStoreEngravingRequestData
    {
        public PStoreEngravingRequestData(string engravingName, string engravingValue, string pstoreModelName, string pstoreModelValue)
        {
            // The list must exist before AddSpecifications runs, because that method adds straight
            // into it.
            Specifications = new List<Specification>();
            AddSpecifications(engravingName,engravingValue,pstoreModelName,pstoreModelValue);
        }

        public string Product
        {
            get;
            set;
        }
        public string FGID
        {
            get;
            set;
        }

        public List<Specification> Specifications
        {
            get;
            set;
        }

        /// <summary>
        /// This always adds exactly two entries, engraving first and model second; no argument is
        /// checked, so null names or values pass through unchanged.
        /// </summary>
        private void AddSpecifications(string engravingName, string engravingValue, string pstoreModelName, string pstoreModelValue)
        {
            Specification engravingSpecification = new Specification();
            engravingSpecification.Name = engravingName;
            engravingSpecification.Value = engravingValue;
            Specification psotreModelSpecification = new Specification();
            psotreModelSpecification.Name = pstoreModelName;
            psotreModelSpecification.Value = pstoreModelValue;
            Specifications.Add(engravingSpecification);
            Specifications.Add(psotreModelSpecification);
        }
    }

    public class Specification
    {
        /// <summary>
        /// The lowercase JSON names apply only to Specification; Product, FGID and Specifications
        /// keep their C# names.
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get;
            set;
        }

        [JsonProperty("value")]
        public string Value
        {
            get;
            set;
        }
    }
}
