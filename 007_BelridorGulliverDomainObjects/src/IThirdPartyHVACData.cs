using System.Collections.Generic;
using System.Xml.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The third party HVAC data
    /// </summary>
    public interface IThirdPartyHVACData
    {
        /// <summary>
        /// The xml file state whether the xml is updated or new
        /// </summary>
        ThirdPartyHVACXMLFileState XmlFileState { get; set; }

        /// <summary>
        /// The list of third party hvac xml file details
        /// </summary>
        Dictionary<string, ThirdPartyHVACManufacturerSettings> ManufacturerAndItsSettings { get; set; }

        /// <summary>
        /// The list of third party hvac xml file details
        /// </summary>
        XDocument XDoc { get; set; }
    }
}
