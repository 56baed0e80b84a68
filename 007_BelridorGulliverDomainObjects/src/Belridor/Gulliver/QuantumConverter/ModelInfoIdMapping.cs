/*
 * Serves as the XML root for a list of model info id mappings. XmlElement writes each mapping as a
 * repeated ModelInfo element directly under the root, with no wrapping list element. The list
 * starts empty, so entries can be added at once.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Belridor.Gulliver.QuantumConverter
{
    /// <summary>
    /// List of model info id mappings
    /// </summary>
    public class ModelInfoIdMapping
    {
        /// <summary>
        /// Creates the initial model info list
        /// </summary>
        /// <returns>An empty list</returns>
        private static List<ModelInfoMapping> CreateModelInfo()
        {
            return new List<ModelInfoMapping>();
        }

        /// <summary>
        /// The model info mappings
        /// </summary>
        [XmlElement("ModelInfo")]
        public List<ModelInfoMapping> ModelInfo { get; set; } = CreateModelInfo();

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelInfoIdMapping"/> class.
        /// </summary>
        public ModelInfoIdMapping()
        {
        }
    }
}
