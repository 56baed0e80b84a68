/*
 * Reports whether a file loads as well-formed XML. Only XmlException maps to false; other load
 * failures, such as a missing file, propagate to the caller.
 */
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public sealed class XmlValidator
    {
        public static bool IsValidXml(string filePath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);

                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }
    }
}
