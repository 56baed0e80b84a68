/*
 * Writes domain objects or object lists to an XML file under a fixed root element. Each
 * ExportXmlContent instance wraps one XElement and appends child elements to it. The static export
 * entry points create the root, wrap it and call AddElement. AddElement creates the child's
 * element, wraps it in a new instance and calls the child's WriteToXml, so the child writes its
 * own properties through the Write overloads. Nested objects repeat this, so the XML tree mirrors
 * the object tree. The file is written only after the whole tree is built in memory.
 */
using System.IO;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Xml;
using System.Xml.Linq;

namespace Belridor.Gulliver.DomainObjects.ImportExportXml
{
    public class ExportXmlContent
    {
        /// <summary>
        /// The element that this instance appends to. The constructor sets it once, so each nesting
        /// level works through its own instance.
        /// </summary>
        private XElement element;

        /// <summary>
        /// A null value becomes an empty element with IsNull="True" rather than empty text, so
        /// ImportXmlContent.IsNull can tell null apart from "".
        /// </summary>
        private void WriteProperty(string fieldName, string value)
        {
            XElement propertyelem = AddProperty(fieldName);
            
            if (value == null)
            {
                propertyelem.SetAttributeValue(XName.Get("IsNull"), bool.TrueString);
            }
            else
            {
                propertyelem.Value = value;
            }
        }

        private XElement AddProperty(string name)
        {
            XElement result = new XElement(name);
            element.Add(result);
            return result;
        }

        /// <summary>
        /// The element name comes from XmlObjectFactory.GetElementName, which the importer uses to
        /// find the same element again. The element is attached to the tree before the child writes
        /// into it through its own wrapper.
        /// </summary>
        private void AddElement(IXml child)
        {
            XElement elem = new XElement(XmlObjectFactory.GetElementName(child));
            element.Add(elem);
            var writer = Create(elem);
            child.WriteToXml(writer);
        }

        /// <summary>
        /// Writes the domain object or domain object list to the given xml file.
        /// </summary>
        /// <param name="filePath"></param>
        private static void ExportDomainObjectData(IXml objectData, string filePath)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            using (FileStream fs = System.IO.File.Create(filePath))
            {
                using (XmlWriter w = XmlWriter.Create(fs, settings))
                {
                    // The root is named XmlObjectFactory.RootElementName, which ImportXmlContent
                    // looks for when loading.
                    XDocument importXDocument = new XDocument(new XElement(XmlObjectFactory.RootElementName));
                    importXDocument.Root.SetAttributeValue(XmlObjectFactory.FileFormatVersionName, XmlObjectFactory.CurrentFileFormatVersion);

                    var writer = Create(importXDocument.Root);
                    // Anything that is not a list is cast to IXmlDomainObject, so any other IXml
                    // implementation throws InvalidCastException here.
                    var list = objectData as IXmlDomainObjectList;
                    if (list != null)
                    {
                        writer.ExportDomainObjectList(list);
                    }
                    else
                    {
                        // To support single domain object export
                        writer.ExportDomainOject((IXmlDomainObject)objectData);
                    }

                    importXDocument.Save(w);
                }
            }
        }

        /// <summary>
        /// The constructor is private; instances come only from Create.
        /// </summary>
        private ExportXmlContent(XElement xElement)
        {
            element = xElement;
        }

        internal void ExportDomainOject(IXmlDomainObject domainObject)
        {
            AddElement(domainObject);
        }

        internal void ExportDomainObjectList(IXmlDomainObjectList list)
        {
            AddElement(list);
        }

        /// <summary>
        /// Enum values are stored as their number, for example a member with value 3 is written as
        /// "3".
        /// </summary>
        internal void Write(string propertyName, ObjectType objectType)
        {
            Write(propertyName, (ushort)objectType);
        }

        internal void Write(string propertyName, bool propertyValue)
        {
            // Written as "True" or "False", which ImportXmlContent.GetBool reads back with
            // Convert.ToBoolean.
            Write(propertyName, propertyValue.ToString());
        }

        internal void Write(string propertyName, bool? propertyValue)
        {
            // A missing value passes null on to WriteProperty, which marks the element with
            // IsNull.
            Write(propertyName, propertyValue.HasValue ? propertyValue.ToString() : null);
        }

        internal void Write(string propertyName, byte propertyValue)
        {
            Write(propertyName, Convert.ToString(propertyValue));
        }

        internal void Write(string propertyName, sbyte propertyValue)
        {
            Write(propertyName, Convert.ToString(propertyValue));
        }

        internal void Write(string propertyName, byte[] propertyValue)
        {
            // Byte arrays are stored as Base64 text and decoded again by
            // ImportXmlContent.GetBytes.
            Write(propertyName, Convert.ToBase64String(propertyValue));
        }

        internal void Write(string propertyName, byte? propertyValue)
        {
            Write(propertyName, propertyValue.HasValue ? propertyValue.ToString() : null);
        }
        internal void Write(string propertyName, ushort propertyValue)
        {
            Write(propertyName, propertyValue.ToString());
        }
        internal void Write(string propertyName, ushort? propertyValue)
        {
            Write(propertyName, propertyValue.HasValue ? propertyValue.ToString() : null);
        }
        internal void Write(string propertyName, short propertyValue)
        {
            Write(propertyName, propertyValue.ToString());
        }
        internal void Write(string propertyName, short? propertyValue)
        {
            Write(propertyName, propertyValue.HasValue ? propertyValue.ToString() : null);
        }
        internal void Write(string propertyName, uint propertyValue)
        {
            Write(propertyName, propertyValue.ToString());
        }
        internal void Write(string propertyName, uint? propertyValue)
        {
            Write(propertyName, propertyValue.HasValue ? propertyValue.ToString() : null);
        }
        internal void Write(string propertyName, int? propertyValue)
        {
            Write(propertyName, propertyValue.HasValue ? propertyValue.ToString() : null);
        }
        internal void Write(string propertyName, ulong propertyValue)
        {
            Write(propertyName, propertyValue.ToString());
        }
        internal void Write(string propertyName, string propertyValue)
        {
            WriteProperty(propertyName, propertyValue);
        }
        /// <summary>
        /// XElement formats a DateTime in the XML date-time form, which the DateTime cast in
        /// ImportXmlContent.GetNotNullDateTime parses back.
        /// </summary>
        internal void Write(string propertyName, DateTime propertyValue)
        {
            XElement propertyelem = new XElement(propertyName, propertyValue);
            element.Add(propertyelem);
        }
        internal void Write(string propertyName, DateTime? propertyValue)
        {
            var propertyelem = new XElement(propertyName);
            
            if (!propertyValue.HasValue)
            {
                propertyelem.SetAttributeValue(XName.Get("IsNull"), bool.TrueString);
            }
            else
            {
                // When a value exists, the empty element is replaced by one that holds the value,
                // so IsNull is set only on null.
                propertyelem = new XElement(propertyName, propertyValue);
            }
            element.Add(propertyelem);
        }

        /// <summary>
        /// Entry point for list export; the file at filePath is created or overwritten.
        /// </summary>
        internal static void ExportDomainObjectList(IXmlDomainObjectList list, string filePath)
        {
            ExportDomainObjectData(list, filePath);
        }

        internal static void ExportDomainObject(IXmlDomainObject domainObject, string filePath)
        {
            ExportDomainObjectData(domainObject, filePath);
        }

        /// <summary>
        /// Used both for the root and for every nested element in AddElement.
        /// </summary>
        internal static ExportXmlContent Create(XElement xElement)
        {
            return new ExportXmlContent(xElement);
        }
    }
}
