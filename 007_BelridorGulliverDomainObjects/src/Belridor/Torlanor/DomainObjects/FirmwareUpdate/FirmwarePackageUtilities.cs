/*
 * Reads the firmware package version from the header XML file in the configured firmware folder.
 * The file is located and parsed on every call. A missing or malformed file surfaces as a
 * localized Belridor exception rather than an IO or XML one.
 */
using System.IO;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.FirmwareUpdate
{
    public static class FirmwarePackageUtilities
    {
        /// <summary>
        /// Extract the Firmware Package version from the Firmware Header File
        /// </summary>
        /// <returns>Firmware Package version</returns>
        public static string GetPackageVersion()
        {
            XmlDocument xmlDocument = LoadXmlDocument();
            // The XPath is relative to the document node, so it matches only a PackageVersion
            // element directly under a root element named FirmwareHeaderFile.
            XmlNode packageVersionNode = xmlDocument.SelectSingleNode("FirmwareHeaderFile/PackageVersion");

            // A file that parses but lacks the element yields null, not an exception.
            if (packageVersionNode == null)
            {
                return null;
            }

            return packageVersionNode.InnerText;
        }

        private static XmlDocument LoadXmlDocument()
        {
            string filepath = Path.Combine(TorlanorCoreConfiguration.Instance.FirmwareFolderPath, TorlanorConfiguration.Instance.FirmwareHeaderFilename);

            // Check whether the input file exists
            if (!File.Exists(filepath))
            {
                throw new BelridorFirmwareXMLFileNotFoundException(I18NStringKey.ErrorHeader_FirmwareXMLFileDoesNotExist);
            }

            // Check whether the input file is a valid firmware xml file
            XmlDocument firmwareXmlFileDocument = new XmlDocument();

            try
            {
                firmwareXmlFileDocument.Load(filepath);
            }
            catch (XmlException xe)
            {
                // The XmlException is passed as the inner exception so the parse details stay
                // available.
                throw new BelridorFirmwareXMLFileParseException(I18NStringKey.ErrorHeader_FirmwareXmlFileParsingException, xe);
            }

            return firmwareXmlFileDocument;
        }
    }
}
