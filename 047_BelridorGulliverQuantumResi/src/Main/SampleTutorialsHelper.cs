/*
 * Builds, on first access, a tree of sample tutorials from the first XML file in the configured
 * tutorials directory, and caches it for later calls. Leaf entries are SampleTutorial objects
 * holding a name and a file path. Group entries are SampleTutorialGroup objects whose SubItems are
 * filled by the same recursive parser, so groups can nest to any depth. Parse errors are logged
 * rather than thrown. The list is created before parsing starts, so a failed or partial load is
 * cached and is not attempted again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// IsLeafItem lets callers tell a tutorial from a group without type checks: it is true for
    /// SampleTutorial and false for SampleTutorialGroup.
    /// </summary>
    public interface ISampleTutorialItem
    {
        bool IsLeafItem { get; }
        string Name { get; }

    }

    public class SampleTutorial : ISampleTutorialItem
    {
        public bool IsLeafItem => true;
        public string Name { get; private set; }
        public string FilePath { get; private set; }

        public SampleTutorial(string name, string filePath)
        {
            this.Name = name;
            this.FilePath = filePath;
        }

    }

    public class SampleTutorialGroup : ISampleTutorialItem
    {
        public bool IsLeafItem => false;
        public string Name { get; private set; }
        public List<ISampleTutorialItem> SubItems { get; private set; }

        public SampleTutorialGroup(string name)
        {
            this.Name = name;
            this.SubItems = new List<ISampleTutorialItem>();
        }

    }

    [BelridorLogging]
    public class SampleTutorialsHelper : Singleton<SampleTutorialsHelper>
    {


        List<ISampleTutorialItem> sampleTutorialItems;
        private SampleTutorialsHelper()
        {

        }

        public List<ISampleTutorialItem> SampleTutorialItems
        {
            get
            {
                // The list is assigned before the try block, so once this getter has run, the
                // field is never null again and the file is read only once, even if loading failed
                // part-way.
                if (sampleTutorialItems == null)
                {
                    sampleTutorialItems = new List<ISampleTutorialItem>();
                    try
                    {
                        string path = GulliverCoreConfiguration.Instance.TutorialsFileDirectory;
                        if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                        {
                            // Only the first .xml file returned is used. If there is none,
                            // filePath is null, the load throws, and the catch below logs it,
                            // leaving the list empty.
                            string filePath = Directory.GetFiles(path, "*.xml").FirstOrDefault();
                            XmlDocument xdoc = new XmlDocument();
                            xdoc.Load(filePath);
                            // Walks the children of the document's root element, whether or not
                            // the file begins with an XML declaration.
                            foreach (XmlNode node in xdoc.DocumentElement.ChildNodes)
                            {
                                PopulateISampleTutorialItem(node, sampleTutorialItems);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex);
                    }
                }
                return sampleTutorialItems;
            }
        }

        static void PopulateISampleTutorialItem(XmlNode node, List<ISampleTutorialItem> tutorials)
        {
            // Nodes with any other name, such as comments or whitespace, are skipped without
            // error.
            if (node.Name == "SampleTutorial")
                PopulateSampleTutorial(node, tutorials);

            else if (node.Name == "SampleTutorialGroup")
                PopulateSampleTutorialGroup(node, tutorials);
        }

        static void PopulateSampleTutorial(XmlNode node, List<ISampleTutorialItem> tutorials)
        {

            // Both the Name and FilePath attributes are required. A missing one throws inside the
            // getter's try block, which stops the rest of the load and keeps only the items added
            // so far.
            SampleTutorial st = new SampleTutorial(node.Attributes["Name"].Value, node.Attributes["FilePath"].Value);
            tutorials.Add(st);
        }
        static void PopulateSampleTutorialGroup(XmlNode node, List<ISampleTutorialItem> tutorials)
        {
            // The group's children are parsed into its SubItems before the group itself is added,
            // so a group appears in its parent's list already complete.
            SampleTutorialGroup stg = new SampleTutorialGroup(node.Attributes["Name"].Value);
            foreach (XmlNode childNode in node.ChildNodes)
            {
                PopulateISampleTutorialItem(childNode, stg.SubItems);
            }
            tutorials.Add(stg);
        }

        private static ILogger<SampleTutorialsHelper> Log
        {
            get { return BelridorLogging<SampleTutorialsHelper>.Log; }
        }

    }

}
