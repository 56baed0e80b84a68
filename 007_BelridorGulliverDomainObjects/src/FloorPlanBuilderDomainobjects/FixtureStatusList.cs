/*
 * Tracks, for one design page, how many times each fixture name has been placed and whether that
 * fixture is flagged dirty. addElementToList and removeFromList keep a count per name and drop the
 * entry when the count reaches zero. Adding a fixture clears its flag on this page, and
 * SetDirtyBit sets the flag on every other hierarchy page of a project. GenerateXML and
 * InitializeFromXml share one root/FixtureList/Page/Fixture layout, where pages are told apart by
 * their pagename attribute.
 */
using System.Collections.Generic;
using System.Xml;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    public class FixtureStatusList
    {
        /// <summary>
        /// Maps a fixture name to its placement count and dirty flag.
        /// </summary>
        private Dictionary<string, CountDirtyPair> fixtureList;
        public FixtureStatusList()
        {
            fixtureList = [];
        }
        public List<string> GetAllFixtures()
        {
            List<string> val = [];

            foreach (KeyValuePair<string, CountDirtyPair> pair in fixtureList)
                val.Add(pair.Key);

            return val;
        }
        /// <summary>
        /// Returns the names whose dirty flag is set, in dictionary enumeration order.
        /// </summary>
        public List<string> GetDirtyFixtureList()
        {
            List<string> val = [];

            foreach (KeyValuePair<string, CountDirtyPair> pair in fixtureList)
            {

                if (pair.Value.Dirty)
                    val.Add(pair.Key);
            }

            return val;
        }


        public bool GetFixtureDirtyBit(string fixtureName)
        {
            return (fixtureList.ContainsKey(fixtureName) && fixtureList[fixtureName].Dirty);
        }

        /// <summary>
        /// Collects every HierarchyNode under the project and sets the fixture's dirty flag on all
        /// of them except currentNode. Pages that do not list the fixture stay unchanged, because
        /// ModifyDirtyBit ignores missing keys.
        /// </summary>
        public static void SetDirtyBit(FloorPlanProject currentProject, string keyVal, HierarchyNode currentNode)
        {
            List<FloorPlanBase> designPages = [];
            FloorPlanProject proj = (FloorPlanProject)currentProject;
            proj.GetChildrenByObjectType(designPages, ObjectType.HierarchyNode);

            foreach (HierarchyNode currNode in designPages)
            {
                if (currNode != currentNode)
                {
                    currNode.FixutreStatusList.ModifyDirtyBit(keyVal, true);
                }
            }
        }

        /// <summary>
        /// Changes only existing entries. The pair is written back under the same key, so the new
        /// flag is stored whether CountDirtyPair is a class or a struct.
        /// </summary>
        public void ModifyDirtyBit(string keyValue, bool dirtyVal)
        {
            if (fixtureList.ContainsKey(keyValue))
            {
                CountDirtyPair currentPair = fixtureList[keyValue];
                _ = fixtureList.Remove(keyValue);

                currentPair.Dirty = dirtyVal;

                fixtureList.Add(keyValue, currentPair);
            }
        }

        /// <summary>
        /// A new name starts at count 1, and a known name has 1 added to its count; either way the
        /// dirty flag is reset to false. Adding "Downlight" twice gives count 2, not dirty.
        /// </summary>
        public void addElementToList(string FixtureName)
        {
            CountDirtyPair fixturePair = new();
            int val = 1;

            if (fixtureList.ContainsKey(FixtureName))
            {
                fixturePair = fixtureList[FixtureName];
                _ = fixtureList.Remove(FixtureName);
                val = fixturePair.count;
                val++;
            }

            fixturePair.count = val;
            fixturePair.Dirty = false;

            fixtureList.Add(FixtureName, fixturePair);
        }

        public bool CheckIfExists(string FixtureName)
        {
            return fixtureList.ContainsKey(FixtureName);
        }

        /// <summary>
        /// Subtracts 1 and re-adds the entry only if the result is not zero, so a name added twice
        /// needs two removals to disappear. Unknown names are ignored.
        /// </summary>
        public void removeFromList(string FixtureName)
        {
            int val = 0;
            CountDirtyPair fixturePair = new();

            if (fixtureList.ContainsKey(FixtureName))
            {
                fixturePair = fixtureList[FixtureName];
                val = fixturePair.count;
                _ = fixtureList.Remove(FixtureName);
                val--;
                if (val != 0)
                {
                    fixturePair.count = val;
                    fixtureList.Add(FixtureName, fixturePair);
                }
            }
        }
        /// <summary>
        /// Adds the fixtures stored under the Page element whose pagename matches, on top of any
        /// already listed; a name that is already present makes Dictionary.Add throw. Expects root
        /// and FixtureList elements to exist, with count and dirty attributes written the way
        /// GenerateXML writes them.
        /// </summary>
        public void InitializeFromXml(string pageName, XmlDocument document)
        {
            XmlElement element = (XmlElement)((XmlElement)document.SelectSingleNode("root")).SelectSingleNode("FixtureList");
            if (element.ChildNodes != null)
            {
                foreach (XmlElement node in element.ChildNodes)
                {
                    if (node.Attributes["pagename"].Value.Equals(pageName))
                    {
                        foreach (XmlElement pairNode in node.ChildNodes)
                        {
                            string fixtureName = pairNode.Attributes["name"].Value;
                            int count = System.Convert.ToInt32(pairNode.Attributes["count"].Value);
                            bool dirty = System.Convert.ToBoolean(pairNode.Attributes["dirty"].Value);

                            CountDirtyPair pair = new CountDirtyPair
                            {
                                count = count,
                                Dirty = dirty
                            };
                            fixtureList.Add(fixtureName, pair);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The document must already have a root element. FixtureList is created on first use so
        /// that several pages can share it, each page as its own Page element.
        /// </summary>
        public XmlDocument GenerateXML(string pageName, XmlDocument document)
        {
            XmlElement root = (XmlElement)document.SelectSingleNode("root");

            XmlElement listElem = (XmlElement)root.SelectSingleNode("FixtureList");
            if (listElem == null)
            {
                listElem = document.CreateElement("FixtureList");
                _ = root.AppendChild(listElem);
            }

            XmlElement assocPage = document.CreateElement("Page");
            XmlAttribute pageNameElem = document.CreateAttribute("pagename");
            pageNameElem.Value = pageName;
            _ = assocPage.Attributes.Append(pageNameElem);
            Dictionary<string, CountDirtyPair>.Enumerator dictEnum = fixtureList.GetEnumerator();
            while (dictEnum.MoveNext())
            {
                CountDirtyPair pair;
                KeyValuePair<string, CountDirtyPair> keyPair = dictEnum.Current;
                XmlElement element = document.CreateElement("Fixture");
                XmlAttribute fixtureNameElem = document.CreateAttribute("name");
                pair = keyPair.Value;
                fixtureNameElem.Value = keyPair.Key;
                XmlAttribute fixtureCountElem = document.CreateAttribute("count");
                fixtureCountElem.Value = pair.count.ToString();
                XmlAttribute fixtureDirtyElem = document.CreateAttribute("dirty");
                fixtureDirtyElem.Value = pair.Dirty.ToString();

                _ = element.Attributes.Append(fixtureNameElem);
                _ = element.Attributes.Append(fixtureCountElem);
                _ = element.Attributes.Append(fixtureDirtyElem);
                _ = assocPage.AppendChild(element);
                // Appending the same Page element on every pass leaves it under FixtureList once.
                // When there are no fixtures the element is never attached, and the page writes
                // nothing.
                _ = listElem.AppendChild(assocPage);
            }

            return document;
        }
    }
}
