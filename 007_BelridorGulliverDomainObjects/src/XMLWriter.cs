/*
 * Builds an XML tree of a floor plan in memory, with one element per domain object, and then saves
 * it to a file. A data mapper calls Initialize with the object type and then PerformWrites.
 * PerformWrites creates the object's element, placing a project as the document root and a section
 * inside its parent's ChildNodes, and then has the object write its properties back through the
 * typed Write overloads. Each of those overloads finds the current object's element by its Id
 * child and sets the text of a property child. A project must be written before its sections, and
 * WriteToFile is called last to persist the tree.
 */
using System;
using System.IO;
using System.Xml;
using Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Implementation of the IWriter interface for writing to an XML file.
    /// </summary>
    public class XMLWriter : IWriter
    {
        /// <summary>
        /// XML document used to write the data.
        /// </summary>
        XmlDocument floorPlanDocument;

        /// <summary>
        /// The type of object currently being written.
        /// </summary>
        private ObjectType currentObjectType;

        /// <summary>
        /// The id of the object currently being written.
        /// </summary>
        private uint currentId;

        /// <summary>
        /// String manager instance.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #region Constructor

        /// <summary>
        /// Makes a new XML writer based on an XML document.
        /// </summary>
        public XMLWriter()
        {
            // The document starts empty and gains its single root only when a project is written
            // in PerformWrites. It lives as long as the writer, so every later object and property
            // is added to this same tree.
            floorPlanDocument = new XmlDocument();
        }

        #endregion

        #region Write Methods

        /// <summary>
        /// Writes an array of unsigned integers for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="intArray">The array of unsigned integers to write.</param>
        public void Write(string propertyName, uint[] intArray)
        {
        }

        /// <summary>
        /// Writes an IP Address to the data store.
        /// </summary>
        /// <param name="propertyName">Property name to write.</param>
        /// <param name="objectType">Value to write.</param>
        public void Write(string propertyName, System.Net.IPAddress objectType)
        {
        }

        public void Write(string propertyName, ObjectType objectType)
        {
        }

        #region Primitive Writes


        /// <summary>
        /// Writes a boolean for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The boolean value to write.</param>
        public void Write(string propertyName, bool propertyValue)
        {
            // Every primitive write follows the same three steps. It finds the element of the
            // object set by the last PerformWrites through its Id text, reuses or adds the child
            // named after the property, and then replaces that child's text. If no element carries
            // currentId, the lookup yields null and the property step fails on it.
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            // bool.ToString gives "True" or "False" with a capital letter, and that is the text
            // stored.
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes a nullable boolean for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The nullable boolean value to write.</param>
        public void Write(string propertyName, Nullable<bool> propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            // A null value leaves an empty element, so the property still appears in the file,
            // e.g. <Flag></Flag>, while true is stored as "True".
            propertyElement.InnerText = propertyValue.HasValue ? propertyValue.ToString() : String.Empty;
        }

        /// <summary>
        /// Writes an unsigned byte for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The unsigned byte value to write.</param>
        public void Write(string propertyName, byte propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes a signed byte for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The signed byte value to write.</param>
        public void Write(string propertyName, sbyte propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes a nullable unsigned byte for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The nullable unsigned byte value to write.</param>
        public void Write(string propertyName, Nullable<byte> propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            // Nullable<T>.ToString returns an empty string when there is no value. A null byte is
            // therefore stored as an empty element, the same result the nullable bool write
            // reaches with its explicit check.
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes an unsigned short for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The unsigned short value to write.</param>
        public void Write(string propertyName, ushort propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes a nullable unsigned short for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The nullable unsigned short value to write.</param>
        public void Write(string propertyName, Nullable<ushort> propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes a signed short for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The signed short value to write.</param>
        public void Write(string propertyName, short propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes a nullable signed short for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The nullable signed short value to write.</param>
        public void Write(string propertyName, Nullable<short> propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes an unsigned integer for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The unsigned integer value to write.</param>
        public void Write(string propertyName, uint propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes an unsigned long for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The unsigned long value to write.</param>
        public void Write(string propertyName, ulong propertyValue)
        {
        }

        /// <summary>
        /// Writes a nullable unsigned integer for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The nullable unsigned integer value to write.</param>
        public void Write(string propertyName, Nullable<uint> propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes a nullable integer for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The nullable integer value to write.</param>
        public void Write(string propertyName, Nullable<int> propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            propertyElement.InnerText = propertyValue.ToString();
        }

        /// <summary>
        /// Writes a string for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The string value to write.</param>
        public void Write(string propertyName, string propertyValue)
        {
            XmlNode currentObjectElement = GetElementByDomainId(currentId);
            XmlElement propertyElement = GetPropertyElement(propertyName, (XmlElement)currentObjectElement);
            // The string is assigned as text rather than markup, so characters such as < and & are
            // escaped when the document is saved.
            propertyElement.InnerText = propertyValue;
        }

        public void Write(string propertyName, string propertyValue, bool sendInAsciiFormat) { }

        /// <summary>
        /// Writes a GUID for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The GUID value to write.</param>
        public void Write(string propertyName, Guid propertyValue)
        {
        }

        /// <summary>
        /// Writes a nullable GUID for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyValue">The nullable GUID value to write.</param>
        public void Write(string propertyName, Nullable<Guid> propertyValue)
        {
        }

        /// <summary>
        /// Writes a double for the current object, in the invariant culture as the floor plan's
        /// page sizes are.
        /// </summary>
        public void WriteDouble(string propertyName, double propertyValue)
        {
            this.Write(propertyName, propertyValue.ToString(I18NManager.InvariantCulture));
        }

        public void WriteDouble(string propertyName, Nullable<double> propertyValue)
        {
            this.Write(propertyName, propertyValue.HasValue ? propertyValue.Value.ToString(I18NManager.InvariantCulture) : String.Empty);
        }

        /// <summary>
        /// Writes a date and time for the current object in the round-trip form.
        /// </summary>
        public void Write(string propertyName, DateTime propertyValue)
        {
            this.Write(propertyName, propertyValue.ToString("o", I18NManager.InvariantCulture));
        }

        public void Write(string propertyName, Nullable<DateTime> propertyValue)
        {
            this.Write(propertyName, propertyValue.HasValue ? propertyValue.Value.ToString("o", I18NManager.InvariantCulture) : String.Empty);
        }

        /// <summary>
        /// Writes a byte array for the current object as Base64 text.
        /// </summary>
        public void Write(string propertyName, byte[] propertyValue)
        {
            this.Write(propertyName, propertyValue == null ? String.Empty : Convert.ToBase64String(propertyValue));
        }

        /// <summary>
        /// Writes an image for the current object as the Base64 text of its PNG encoding.
        /// </summary>
        public void Write(string propertyName, System.Drawing.Image propertyValue)
        {
            using (MemoryStream imageStream = new MemoryStream())
            {
                propertyValue.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                this.Write(propertyName, imageStream.ToArray());
            }
        }

        #endregion


        #region Delegate Writes

        /// <summary>
        /// Writes an unsigned integer using a delegate for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyDel">The delegate that provides the unsigned integer value.</param>
        public void Write(string propertyName, PropertyDelegate<uint> propertyDel)
        {
            // The delegate runs now, exactly once, and its uint result goes to the plain uint
            // overload. The stored text therefore reflects the value at the time of this call.
            this.Write(propertyName, propertyDel());
        }

        /// <summary>
        /// Writes a nullable unsigned integer using a delegate for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyDel">The delegate that provides the nullable unsigned integer value.</param>
        public void Write(string propertyName, PropertyDelegate<Nullable<uint>> propertyDel)
        {
            // A null result from the delegate is routed to the nullable uint overload and stored
            // as an empty element.
            this.Write(propertyName, propertyDel());
        }

        /// <summary>
        /// Writes an unsigned short using a delegate for the current object to the data store.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="propertyDel">The delegate that provides the unsigned short value.</param>
        public void Write(string propertyName, PropertyDelegate<ushort> propertyDel)
        {
            // Resolves to the ushort overload, e.g. a delegate returning 80 stores the text "80".
            this.Write(propertyName, propertyDel());
        }

        #endregion


        #endregion

        #region Writer Methods

        /// <summary>
        /// Used by the associated data mapper to notify the writer of the type of object being written.
        /// </summary>
        /// <param name="t">The enum indicating the type of object being written.</param>
        public void Initialize(ObjectType t)
        {
            // The type set here decides in PerformWrites whether the next object becomes the root
            // or a section. It stays in effect until FinalizeWriter or the next Initialize, so it
            // can cover several PerformWrites calls.
            currentObjectType = t;
        }

        /// <summary>
        /// Used by the data mapper to perform the actual write operations.
        /// </summary>
        /// <param name="obj">The domain object being written.</param>
        public void PerformWrites(IDomainObject obj)
        {
            // Every written object must derive from FloorPlanBase, because any other IDomainObject
            // makes this cast throw InvalidCastException.
            FloorPlanBase mObject = (FloorPlanBase)obj;
            // currentId is the shared state that all Write overloads use to find where properties
            // go. It must be set before WriteProperties runs below.
            currentId = mObject.Id;
            FloorPlanBase parentObject = null;
            // A project is the top of the tree and has no parent, while every other object's
            // parent is read here for the section case.
            if (!(mObject is FloorPlanProject))
            {
                parentObject = (FloorPlanBase)mObject.BelridorParent;
            }

            // XmlDocument allows only one root element, so a second project on the same writer
            // makes AppendChild throw. For types other than project and section no element is
            // created, yet WriteProperties below still runs against whatever element already has
            // this id.
            if (currentObjectType == ObjectType.FloorPlanProject)
            {
                XmlElement currentObjectElement = this.CreateObjectElement(mObject, currentObjectType);
                floorPlanDocument.AppendChild(currentObjectElement);
            }
            else if (currentObjectType == ObjectType.FloorPlanSection)
            {
                // The parent must already be in the tree, so the parent project has to be written
                // before its sections. For example, a section whose parent has id 1 is placed
                // inside the ChildNodes of the element whose Id text is "1".
                UInt32 parentId = parentObject.Id;
                // GetElementsByTagName searches all descendants, and index 0 is the first match in
                // document order. That match is the parent's own ChildNodes element, because
                // CreateObjectElement adds it before any nested object is placed inside it.
                XmlNode parentObjectChildNodesElement = ((XmlElement)this.GetElementByDomainId(parentId)).GetElementsByTagName("ChildNodes")[0];
                XmlElement currentObjectElement = this.CreateObjectElement(mObject, currentObjectType);
                // The section is appended after any earlier siblings, so the order in the file
                // follows the order of the writes.
                parentObjectChildNodesElement.AppendChild(currentObjectElement);
            }
            //all object have to implement there own Write Properties function
            //by calling mObject.WriteProperties() here, we avoid the need to call
            //writeProperty for every property of mObject inside the conditions above.
            mObject.WriteProperties(this);
        }

        /// <summary>
        /// Used by the data mapper to signal that the write operations have been completed.
        /// </summary>
        public void FinalizeWriter()
        {
            // Resetting to InvalidType means that a PerformWrites call without a fresh Initialize
            // creates no element, because neither branch matches.
            currentObjectType = ObjectType.InvalidType;
        }

        /// <summary>
        /// Used by the data mapper to get the underlying data stream being written to.
        /// </summary>
        /// <returns>The stream of the underlying data.</returns>
        public Stream GetUnderlyingDataStore()
        {
            // The writer keeps an in-memory DOM and offers no stream, so this always throws. The
            // message comes from the localized string table, with the class and method names
            // filled in.
            throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.CLASS_UNSUPPORTED_METHOD_FILE_LOC, "XMLWriter", "GetUnderlyingDataStore"));
        }

        #endregion

        #region XML Write Methods

        /// <summary>
        /// Writes the currently built DOM to an XML file at the specified location.
        /// </summary>
        /// <param name="filePath">The file where the XML file should be stored.</param>
        public void WriteToFile(string filePath)
        {
            // Despite its name, this holds the folder part of the path. For example,
            // "plans/level1.xml" gives "plans", while a bare "level1.xml" gives an empty string
            // and no folder is created.
            string fileName = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(fileName) && !Directory.Exists(fileName))
            {
                // CreateDirectory also creates any missing parent folders along the path.
                Directory.CreateDirectory(fileName);
            }

            // Save writes the whole tree built so far, replacing any existing file at that path.
            floorPlanDocument.Save(filePath);
        }

        /// <summary>
        /// Helper function to create a new <see cref="XmlElement"/> for a property and add it to the parent element.
        /// </summary>
        /// <param name="propertyName">The name of the property to write.</param>
        /// <param name="parent">The <see cref="XmlElement"/> object that stores the parent's properties.</param>
        /// <returns>The <see cref="XmlElement"/> object for the desired property.</returns>
        XmlElement GetPropertyElement(string propertyName, XmlElement parent)
        {
            // The search covers descendants at any depth, not only direct children, and reuses the
            // first match. Writing the same property twice therefore replaces its text instead of
            // adding a second element.
            XmlNodeList nodes = parent.GetElementsByTagName(propertyName);
            if (nodes.Count > 0)
            {
                return (XmlElement)nodes[0];
            }

            // The new element is created by the owning document, which XmlDocument requires before
            // the element can be appended to a node in that document.
            XmlElement propertyElement = floorPlanDocument.CreateElement(propertyName);
            // Properties are appended after the Id and ChildNodes elements, so they follow those
            // two in the file.
            parent.AppendChild(propertyElement);
            return propertyElement;
        }

        /// <summary>
        /// Helper method that locates the top level element in the DOM tree for the specified id.
        /// </summary>
        /// <param name="id">The id of the top level element to return.</param>
        /// <returns>The top level element for the specified id.</returns>
        XmlNode GetElementByDomainId(UInt32 id)
        {
            // CreateObjectElement gives every object element exactly one Id child, so scanning all
            // Id elements in the tree finds objects at any depth. The cost of each lookup grows
            // with the number of objects written.
            foreach (XmlNode idNode in floorPlanDocument.GetElementsByTagName("Id"))
            {
                // Ids are compared as text: id 12 matches <Id>12</Id>, which is the same decimal
                // form CreateObjectElement wrote.
                if (idNode.InnerText == id.ToString())
                {
                    // The first match wins, so duplicate ids resolve to whichever element comes
                    // first in document order.
                    return idNode.ParentNode;
                }
            }

            // Null signals an unknown id. Callers cast and use the result directly, so they fail
            // when the object was never added to the tree.
            return null;
        }

        /// <summary>
        /// Helper method that creates a new DOM element to store the passed in object.
        /// </summary>
        /// <param name="currentObject">The domain object to use when populating the DOM data.</param>
        /// <param name="objType">The type of object in the DOM element.</param>
        /// <returns>The new DOM element of the object.</returns>
        private XmlElement CreateObjectElement(FloorPlanBase currentObject, ObjectType objType)
        {
            // The enum member name becomes the tag, e.g. FloorPlanSection gives a
            // <FloorPlanSection> element.
            string objectTypeName = objType.ToString();
            XmlElement currentObjectElement = floorPlanDocument.CreateElement(objectTypeName);

            //create the Id node of the element
            XmlElement idProperty = floorPlanDocument.CreateElement("Id");
            // This Id child is what GetElementByDomainId searches for, so it is the only link
            // between a domain object and its element.
            idProperty.InnerText = currentObject.Id.ToString();
            currentObjectElement.AppendChild(idProperty);

            //create the ChildNodes node of the element
            XmlElement childElement = floorPlanDocument.CreateElement("ChildNodes");
            // ChildNodes is always created, even when it stays empty, so PerformWrites can nest
            // sections under any written object.
            currentObjectElement.AppendChild(childElement);

            // The element is returned detached, and the caller decides whether it becomes the
            // document root or a nested child.
            return currentObjectElement;
        }

        #endregion
    }
}
