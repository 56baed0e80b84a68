/*
 * Keeps, in one static map shared by the whole process, the design page names that each domain
 * object ID is linked to, and saves or restores that map as XML. Initialize or InitializeFromXml
 * must run before any lookup or change, because only IsInitialized and IsAssociated allow for a
 * missing map. Additions go through AddAssociation. Removals work by object or by ID, and
 * page-wide lookup, removal and rename scan every object's list. GenerateXML writes the
 * Associations/DomainObject/page layout that InitializeFromXml reads back.
 */
using System.Collections.Generic;
using System.Xml;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    // Summary:
    //     This class contains information about association of a domainobject with the Pages
    //     (Gel). A domain object can be associated with many pages. But domain object
    //     can be associated with a page only once.
    public class AssociationHierarchy
    {
        /// <summary>
        /// Maps a domain object ID to its page names; an ID stays in the map with an empty list
        /// after its last page is removed.
        /// </summary>
        private static Dictionary<uint, List<string>> designLibraryAssociations;

        /// <summary>
        /// Replaces the map with an empty one, discarding every existing association.
        /// </summary>
        public static void Initialize()
        {
            designLibraryAssociations = new Dictionary<uint, List<string>>();
        }


        /// <summary>
        /// Returns the IDs whose list contains pageName, in dictionary enumeration order; a page
        /// with no links gives an empty list.
        /// </summary>
        public static List<uint> GetPageAssociations(string pageName)
        {
            List<uint> associationList = [];
            foreach (KeyValuePair<uint, List<string>> associations in designLibraryAssociations)
                if (associations.Value.Contains(pageName))
                    associationList.Add(associations.Key);
            return associationList;
        }

        /// <summary>
        /// Takes the page out of every list but keeps the object IDs, so affected objects may be
        /// left with empty lists.
        /// </summary>
        public static void RemovePageAssociations(string pageName)
        {
            foreach (List<string> associations in designLibraryAssociations.Values)
                if (associations.Contains(pageName))
                    _ = associations.Remove(pageName);
        }

        public static void AddAssociation(DomainObjectBase domainObject, string pageName)
        {
            AddAssociation(domainObject.Id, pageName);
        }

        /// <summary>
        /// Creates an empty list the first time an ID is seen, then adds the page only if it is
        /// absent, so this method never lists a page twice for one object.
        /// </summary>
        public static void AddAssociation(uint domainObjectID, string pageName)
        {
            if (!designLibraryAssociations.ContainsKey(domainObjectID))
                designLibraryAssociations.Add(domainObjectID, []);
            List<string> assList = designLibraryAssociations[domainObjectID];
            if (!assList.Contains(pageName))
                assList.Add(pageName);
        }

        public static bool IsInitialized()
        {
            return (designLibraryAssociations != null);
        }

        /// <summary>
        /// Returns false when the map is missing, the object has no entry or its entry is empty; it
        /// returns true only when at least one page is listed.
        /// </summary>
        public static bool IsAssociated(DomainObjectBase domainObject)
        {
            return (!(designLibraryAssociations == null || !designLibraryAssociations.ContainsKey(domainObject.Id)) &&
                (designLibraryAssociations[domainObject.Id].Count > 0));
        }

        public static bool IsAssociatedToPage(DomainObjectBase domainObject, string pageName)
        {
            return designLibraryAssociations.ContainsKey(domainObject.Id) && designLibraryAssociations[domainObject.Id].Contains(pageName);
        }

        /// <summary>
        /// Unknown IDs and pages are ignored, and the ID stays in the map even when its list
        /// becomes empty.
        /// </summary>
        public static void RemoveAssociationById(uint id, string pageName)
        {
            if (designLibraryAssociations.ContainsKey(id))
            {
                List<string> assList = designLibraryAssociations[id];
                if (assList.Contains(pageName))
                    _ = assList.Remove(pageName);
            }
        }

        public static void RemoveAssociation(DomainObjectBase domainObject, string pageName)
        {
            uint id = domainObject.Id;
            if (designLibraryAssociations.ContainsKey(id))
            {
                List<string> assList = designLibraryAssociations[id];
                if (assList.Contains(pageName))
                    _ = assList.Remove(pageName);
            }
        }

        /// <summary>
        /// Returns -1 for an object that was never associated and 0 for one whose pages were all
        /// removed; after adding pages A and B and removing A it returns 1.
        /// </summary>
        public static int CountAssociationPages(DomainObjectBase domainObject)
        {
            uint id = domainObject.Id;
            return designLibraryAssociations.ContainsKey(id) ? designLibraryAssociations[id].Count : -1;
        }

        /// <summary>
        /// Rebuilds the map from scratch. Each child of Associations supplies its id attribute as
        /// the key and the name attributes of its own children as the page list. A repeated id
        /// makes Dictionary.Add throw, and an id that is not a valid uint makes uint.Parse throw.
        /// </summary>
        public static void InitializeFromXml(string fileName)
        {
            XmlDocument document = new();
            document.Load(fileName);
            designLibraryAssociations = [];
            XmlElement assElement = (XmlElement)document.SelectSingleNode("Associations");
            if (assElement.ChildNodes != null)
            {
                foreach (XmlElement element in assElement.ChildNodes)
                {
                    List<string> assList = [];
                    foreach (XmlElement pageElement in element.ChildNodes)
                        assList.Add(pageElement.Attributes["name"].Value);

                    uint id = uint.Parse(element.Attributes["id"].Value);

                    designLibraryAssociations.Add(id, assList);
                }
            }
        }

        /// <summary>
        /// Builds a new document with one DomainObject element per entry and one page element per
        /// name. An entry with an empty list is still written, as a DomainObject element with no
        /// children.
        /// </summary>
        public static XmlDocument GenerateXML()
        {
            XmlDocument document = new();
            XmlElement documentElement = document.CreateElement("Associations");
            _ = document.AppendChild(documentElement);

            Dictionary<uint, List<string>>.Enumerator dictEnum = designLibraryAssociations.GetEnumerator();
            while (dictEnum.MoveNext())
            {
                KeyValuePair<uint, List<string>> pair = dictEnum.Current;
                XmlElement associationElement = document.CreateElement("DomainObject");
                XmlAttribute domAttribute = document.CreateAttribute("id");
                domAttribute.Value = pair.Key.ToString();
                _ = associationElement.Attributes.Append(domAttribute);
                _ = documentElement.AppendChild(associationElement);
                foreach (string pageName in pair.Value)
                {
                    XmlElement pageElement = document.CreateElement("page");
                    XmlAttribute nameAttribute = document.CreateAttribute("name");
                    nameAttribute.Value = pageName;
                    _ = pageElement.Attributes.Append(nameAttribute);
                    _ = associationElement.AppendChild(pageElement);
                }
            }
            return document;
        }

        /// <summary>
        /// The new name is appended at the end of each list that held the old one, so the order of
        /// that list changes.
        /// </summary>
        public static void RenamePageName(string newPageName, string oldPageName)
        {
            foreach (List<string> associations in designLibraryAssociations.Values)
                if (associations.Contains(oldPageName))
                {
                    _ = associations.Remove(oldPageName);
                    associations.Add(newPageName);
                }
        }
    }
}
