/*
 * Loads a floor-plan project from an XML file and rebuilds its object tree. Read finds every
 * element named after an ObjectType value and creates the matching object. It points
 * currentElement at the element so that the object's InitializeFromDatabase can pull values
 * through the Read*PropertyValue methods, then records the object by Id and attaches it to its
 * parent. ReadProject must run before ReadAllTypes, so the project is already recorded when
 * hierarchy nodes look for their parents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    public class FloorPlanDataReader
    {
        /// <summary>
        /// Objects read so far, keyed by Id; parents are looked up here, so a parent must be read
        /// before its children.
        /// </summary>
        private Dictionary<uint, FloorPlanBase> domainObjects;
        private XmlDocument floorPlanDocument;
        private XmlElement currentElement;
        private uint projectId;
        private bool clearCache;

        public FloorPlanDataReader(string filePath)
        {
            floorPlanDocument = new XmlDocument();
            floorPlanDocument.Load(filePath);
            domainObjects = new Dictionary<uint, FloorPlanBase>();
            clearCache = true;
        }

        /// <summary>
        /// Returns null when the file has no FloorPlanProject element.
        /// </summary>
        public FloorPlanProject ReadProject()
        {
            Read(ObjectType.FloorPlanProject);
            if (domainObjects.ContainsKey(projectId))
                return (FloorPlanProject)domainObjects[projectId];
            return null;
        }

        public void ReadAllTypes()
        {
            Read(ObjectType.HierarchyNode);
        }

        public void Read(ObjectType objType)
        {
            // GetElementsByTagName returns elements in document order, so a node's element comes
            // before the elements nested inside it and parents are recorded before their children.
            XmlNodeList elementNodes = floorPlanDocument.GetElementsByTagName(objType.ToString());
            foreach (XmlNode node in elementNodes)
            {
                FloorPlanBase floorPlanBase = CreateObjectByType(objType, clearCache);
                // Must be set before InitializeFromDatabase and before Index is read, because both
                // read from this element.
                currentElement = (XmlElement)node;
                floorPlanBase.InitializeFromDatabase(this);
                // A missing Index child gives 0, so the object is moved to position 0; a negative
                // value uses the MoveChildInternal overload that takes no index.
                int index = ReadInt16PropertyValue("Index");
                // A repeated Id makes Dictionary.Add throw.
                domainObjects.Add(floorPlanBase.Id, floorPlanBase);
                if (objType == ObjectType.FloorPlanProject)
                {
                    projectId = floorPlanBase.Id;
                    floorPlanBase.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>((DomainObjectBase)null));
                }
                if (node.ParentNode != null && !(node.ParentNode is XmlDocument))
                {
                    // The object's element sits inside a container element whose own parent is the
                    // parent object's element, so the Id is read two levels up.
                    XmlElement parentElement = (XmlElement)((XmlElement)node.ParentNode).ParentNode;
                    // Parsed as a ushort, so the parent Id must lie between 0 and 65535; a parent
                    // that has not been recorded leaves the object unattached.
                    uint parentId = ushort.Parse(GetChildValue(parentElement, "Id"));
                    if (domainObjects.ContainsKey(parentId))
                    {
                        FloorPlanBase parentFloorPlan = (FloorPlanBase)domainObjects[parentId];
                        floorPlanBase.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentFloorPlan));
                        if (index >= 0)
                            parentFloorPlan.MoveChildInternal(floorPlanBase, index);
                        else
                            parentFloorPlan.MoveChildInternal(floorPlanBase);
                    }
                }
            }
        }

        /// <summary>
        /// Each Read*PropertyValue returns the first direct child with that name, parsed to its
        /// type, or 0, false or null when there is none; malformed text makes the parse throw. This
        /// reader alone parses with the invariant culture, so "2.5" reads the same in any locale.
        /// </summary>
        public double ReadDoublePropertyValue(string propertyName)
        {
            foreach (XmlNode node in currentElement.ChildNodes)
            {
                if (node.Name.Equals(propertyName))
                {
                    return double.Parse(((XmlElement)node).InnerText, Belridor.Gulliver.Infrastructure.I18N.I18NManager.InvariantCulture);
                }
            }
            return 0;
        }

        /// <summary>
        /// Parsed as a short, so values must lie between -32768 and 32767 even though an int is
        /// returned.
        /// </summary>
        public int ReadInt16PropertyValue(string propertyName)
        {
            foreach (XmlNode node in currentElement.ChildNodes)
            {
                if (node.Name.Equals(propertyName))
                {
                    return short.Parse(((XmlElement)node).InnerText);
                }
            }
            return 0;
        }

        public int ReadInt32PropertyValue(string propertyName)
        {
            foreach (XmlNode node in currentElement.ChildNodes)
            {
                if (node.Name.Equals(propertyName))
                {
                    return int.Parse(((XmlElement)node).InnerText);
                }
            }
            return 0;
        }

        /// <summary>
        /// Parsed as a ushort, so values must lie between 0 and 65535.
        /// </summary>
        public uint ReadUInt16PropertyValue(string propertyName)
        {
            foreach (XmlNode node in currentElement.ChildNodes)
            {
                if (node.Name.Equals(propertyName))
                {
                    return ushort.Parse(((XmlElement)node).InnerText);
                }
            }
            return 0;
        }

        public uint ReadUInt32PropertyValue(string propertyName)
        {
            foreach (XmlNode node in currentElement.ChildNodes)
            {
                if (node.Name.Equals(propertyName))
                {
                    return uint.Parse(((XmlElement)node).InnerText);
                }
            }
            return 0;
        }

        public bool ReadBoolPropertyValue(string propertyName)
        {
            foreach (XmlNode node in currentElement.ChildNodes)
            {
                if (node.Name.Equals(propertyName))
                {
                    return bool.Parse(((XmlElement)node).InnerText);
                }
            }
            return false;
        }

        public string ReadStringPropertyValue(string propertyName)
        {
            foreach (XmlNode node in currentElement.ChildNodes)
            {
                if (node.Name.Equals(propertyName))
                {
                    return ((XmlElement)node).InnerText;
                }
            }
            return null;
        }

        /// <summary>
        /// Set before ReadProject to choose the flag passed to FloorPlanProject.Create; it is true
        /// by default.
        /// </summary>
        public bool ClearCache
        {
            get { return clearCache; }
            set { clearCache = value; }
        }

        /// <summary>
        /// Only FloorPlanProject and HierarchyNode are handled, and any other type returns null, so
        /// Read must be called with one of these two.
        /// </summary>
        private FloorPlanBase CreateObjectByType(ObjectType objType, bool clearCache)
        {
            FloorPlanBase domainObject = null;
            switch (objType)
            {
                case ObjectType.FloorPlanProject:
                    domainObject = FloorPlanProject.Create(clearCache);
                    break;
                case ObjectType.HierarchyNode:
                    domainObject = HierarchyNode.Create();
                    break;
            }
            return domainObject;
        }

        private string GetChildValue(XmlElement element, string childName)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.Name.Equals(childName))
                {
                    return ((XmlElement)node).InnerText;
                }
            }
            return null;
        }
    }
}
