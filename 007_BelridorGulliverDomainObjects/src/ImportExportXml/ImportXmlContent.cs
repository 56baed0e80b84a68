/*
 * Reads back XML written by ExportXmlContent. Each ImportXmlContent instance wraps one XElement.
 * The static entry points load the file, wrap the root element and hand the matching child element
 * to the target's ReadFromXml, which pulls its values through the typed getters. A list gets one
 * wrapped instance for each child of its list element. The outcome is returned as an
 * ImportErrorCodeType rather than thrown: a list result of true, false or null maps to Successful,
 * PartiallySuccessful or Failed, malformed XML maps to FileCorrupted, and any other exception maps
 * to Failed.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Xml.Linq;
using System.Xml;

namespace Belridor.Gulliver.DomainObjects.ImportExportXml
{
    /// <summary>
    /// Responsible for deserialising the dtos based on the file type content. 
    /// </summary>
    public class ImportXmlContent
    {
        private XElement xElement;

        /// <summary>
        /// A missing element makes this throw NullReferenceException; ColumnExists can be used to
        /// check first.
        /// </summary>
        private string ReadPropertyValue(string propertyName)
        {
            var result = xElement.Element(propertyName).Value;
            return result;
        }

        /// <summary>
        /// Wraps each direct child of the named list element in document order; a missing list
        /// element throws.
        /// </summary>
        private List<ImportXmlContent> GetChildrenElement(string listName)
        {
            return xElement.Element(listName).Elements().Select(element => Create(element)).ToList();
        }

        private ImportXmlContent(XElement element)
        {
            xElement = element;
        }

        /// <summary>
        /// Imports the xml file into the domain object or domain object list.
        /// </summary>
        /// <param name="objectData"></param>
        /// <param name="filePath"></param>
        private static ImportErrorCodeType ImportDomainObjectData(IXml objectData, string filePath)
        {
            // Stays Successful for a single object and for a list whose import returns true.
            ImportErrorCodeType result = ImportErrorCodeType.Successful;

            try
            {
                // If the root element is missing, this gives null, and the import below then
                // throws, which ends as Failed.
                var xDocument = XDocument.Load(filePath).Element(XmlObjectFactory.RootElementName);
                var xContent = Create(xDocument) as ImportXmlContent;
                // A single object is checked first, so an object that implements both interfaces
                // is imported as a single object.
                var domainObject = objectData as IXmlDomainObject;
                if (domainObject != null)
                {
                    xContent.ImportToDomainObject(domainObject);
                }
                else
                {
                    var list = objectData as IXmlDomainObjectList;
                    // If objectData is neither interface, list is null and this call throws, which
                    // ends as Failed.
                    bool? success = xContent.ImportToDomainObjectList(list);
                    if (!success.HasValue)
                    {
                        result = ImportErrorCodeType.Failed;
                    }
                    else if (success == false)
                    {
                        result = ImportErrorCodeType.PartiallySuccessful;
                    }
                }
            }
            catch (XmlException)
            {
                // Malformed XML from XDocument.Load arrives here. A missing file or a failed field
                // conversion goes to the general catch instead.
                result = ImportErrorCodeType.FileCorrupted;
            }
            catch (Exception)
            {
                // Do not leak any details and capture any other classification of exceptions.
                result = ImportErrorCodeType.Failed;
            }
            return result;
        }

        internal static ImportXmlContent Create(XElement element)
        {
            return new ImportXmlContent(element);
        }

        /// <summary>
        /// The local name of the wrapped element, which XmlObjectFactory.CreateObject maps to an
        /// ObjectType.
        /// </summary>
        internal string XName
        {
            get
            {
                return xElement.Name.LocalName;
            }
        }

        internal bool? ImportToDomainObjectList(IXmlDomainObjectList list)
        {
            bool? result;

            string listName = XmlObjectFactory.GetElementName(list);
            // The list's own ReadFromXml decides the three-state result from the child readers.
            result = list.ReadFromXml(GetChildrenElement(listName));

            return result;
        }

        internal void ImportToDomainObject(IXmlDomainObject domainObject)
        {
            // The object reads from its child element, named by its ObjectType or type name, not
            // from the wrapper itself.
            domainObject.ReadFromXml(Create(xElement.Element(XmlObjectFactory.GetElementName(domainObject))));
        }

        /// <summary>
        /// Written here from its caller (IntegrationCommand.ReadFromXml): the format version of the
        /// file this element was read from, held on the root element; 1 when the root carries none.
        /// </summary>
        internal int FileFormatVersion
        {
            get
            {
                XAttribute version = xElement.Document?.Root?.Attribute(XmlObjectFactory.FileFormatVersionName);
                return version != null ? (int)version : 1;
            }
        }

        internal ObjectType GetObjectType()
        {
            return XmlObjectFactory.GetObjectType(xElement.Name.LocalName);
        }

        /// <summary>
        /// Only the presence of the IsNull attribute counts, not its value; a missing element
        /// throws.
        /// </summary>
        internal bool IsNull(string columnName)
        {
            bool isNull = xElement.Element(columnName).Attribute("IsNull") != null;
            return isNull;
        }

        internal bool ColumnExists(string columnName)
        {
            return xElement.Element(columnName) != null;
        }

        internal Int64? GetInt64(string fieldName)
        {
            // The nullable getters check IsNull first, so a null-marked element returns null
            // without converting its empty text.
            return this.IsNull(fieldName) ? null : new Int64?(this.GetNotNullInt64(fieldName));
        }

        internal Int64 GetNotNullInt64(string fieldName)
        {
            // Empty or non-numeric text throws FormatException, and a value out of range throws
            // OverflowException; both end as Failed at file level.
            return Convert.ToInt64(this.ReadPropertyValue(fieldName));
        }

        internal UInt64? GetUInt64(string fieldName)
        {
            return this.IsNull(fieldName) ? null : new UInt64?(this.GetNotNullUInt64(fieldName));
        }

        internal UInt64 GetNotNullUInt64(string fieldName)
        {
            return Convert.ToUInt64(this.ReadPropertyValue(fieldName));
        }

        internal int? GetInt32(string fieldName)
        {
            return this.IsNull(fieldName) ? null : new int?(this.GetNotNullInt32(fieldName));
        }

        internal int GetNotNullInt32(string fieldName)
        {
            return Convert.ToInt32(this.ReadPropertyValue(fieldName));
        }

        internal DateTime GetNotNullDateTime(string fieldName)
        {
            // Uses the explicit XElement conversion, which parses the XML date-time form written
            // by ExportXmlContent; a missing element throws.
            return (DateTime)this.xElement.Element(fieldName);
        }

        internal DateTime? GetDateTime(string fieldName)
        {
            return this.IsNull(fieldName) ? null : new DateTime?(this.GetNotNullDateTime(fieldName));
        }

        internal UInt32? GetUInt32(string fieldName)
        {
            return this.IsNull(fieldName) ? null : new UInt32?(this.GetNotNullUInt32(fieldName));
        }

        internal UInt32 GetNotNullUInt32(string fieldName)
        {
            return Convert.ToUInt32(this.ReadPropertyValue(fieldName));
        }

        internal Int16? GetInt16(string fieldName)
        {
            return this.IsNull(fieldName) ? null : new Int16?(this.GetNotNullInt16(fieldName));
        }

        internal Int16 GetNotNullInt16(string fieldName)
        {
            return Convert.ToInt16(this.ReadPropertyValue(fieldName));
        }

        internal UInt16? GetUInt16(string fieldName)
        {
            return this.IsNull(fieldName) ? null : new UInt16?(this.GetNotNullUInt16(fieldName));
        }

        internal UInt16 GetNotNullUInt16(string fieldName)
        {
            return Convert.ToUInt16(this.ReadPropertyValue(fieldName));
        }

        internal string GetNotNullString(string fieldName)
        {
            // Works the same as GetString, so a null-marked element returns an empty string,
            // because its Value is empty.
            return this.GetString(fieldName);
        }

        internal string GetString(string fieldName)
        {
            return this.ReadPropertyValue(fieldName);
        }

        internal bool GetBool(string fieldName)
        {
            // Accepts "True" or "False" in any letter case, as written by the bool Write overload;
            // any other text throws FormatException.
            return Convert.ToBoolean(this.ReadPropertyValue(fieldName));
        }

        internal bool? GetNullableBool(string fieldName)
        {
            return this.IsNull(fieldName) ? null : new bool?(this.GetBool(fieldName));
        }
        internal byte GetByte(string fieldName)
        {
            return Convert.ToByte(this.ReadPropertyValue(fieldName));
        }
        internal sbyte GetSByte(string fieldName)
        {
            // Negative text such as "-5" parses here, while GetByte throws OverflowException for
            // it.
            return Convert.ToSByte(this.ReadPropertyValue(fieldName));
        }
        internal byte? GetNullableByte(string fieldName)
        {
            return this.IsNull(fieldName) ? null : new byte?(this.GetByte(fieldName));
        }

        internal byte[] GetBytes(string fieldName)
        {
            // Turns the Base64 text from the byte[] Write overload back into bytes; invalid Base64
            // throws FormatException.
            return Convert.FromBase64String(this.ReadPropertyValue(fieldName));
        }

        /// <summary>
        /// Imports the xml file into the domain object list.
        /// </summary>
        /// <param name="domainObjectList"></param>
        /// <param name="filePath"></param>
        internal static ImportErrorCodeType ImportToDomainObjectList(IXmlDomainObjectList domainObjectList, string filePath)
        {
            // Entry point for list import; the result code reports full, partial or failed
            // success.
            return ImportDomainObjectData(domainObjectList, filePath);
        }

        /// <summary>
        /// Imports the xml file into the domain object.
        /// </summary>
        /// <param name="domainObject"></param>
        /// <param name="filePath"></param>
        internal static ImportErrorCodeType ImportToDomainObject(IXmlDomainObject domainObject, string filePath)
        {
            return ImportDomainObjectData(domainObject, filePath);
        }
    }
}
