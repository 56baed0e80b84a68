/*
 * Base class that reads, adds, updates and removes add elements with key and value attributes
 * under /configuration/appSettings, and reads them under /configuration/portNumbers. The file
 * comes from a lazily created ConfigAgent. Reads go through GetNode, which can be pointed at
 * TestXmlDocument instead. Edits always work on the agent's real loaded document and then ask the
 * agent to write the whole document back to disk.
 */
using System.Xml;

namespace Belridor.Gulliver.CoreInfrastructure.Configuration
{
    /// <summary>
    /// This base class is a convenience class for adding configuration capabilities to your new or existing
    /// classes.
    /// </summary>
    public class ConfigurationBase : IConfigurationBase
    {
        // For Unit Testing
        private bool useTestXmlDocument;

        /// <summary>
        /// Consulted only while UseTestXmlDocument is true; a null document makes reads fall back
        /// to the real file.
        /// </summary>
        private XmlDocument testXmlDocument;

        /// <summary>
        /// This member controls whether the test XML document is used or not.  You can set this value
        /// in your test classes to control whether your tests are running against a .config file or a 
        /// Fake .config file located in an independent XML document.
        /// </summary>
        public bool UseTestXmlDocument
        {
            get
            {
                return useTestXmlDocument;
            }
            set
            {
                useTestXmlDocument = value;
            }
        }

        /// <summary>
        /// This XML Document allows us to test the configuration code without having to always 
        /// point at an actual .config file.  How to use - in a test, you would select a .config file
        /// and then create a new XML document that corresponds to the FAKE .config data you would like to use.
        /// When you call GetConfigurationValue, the inUse .config file will be ignored and the NewXmlDocument XML document
        /// will be used instead.
        /// </summary>
        public XmlDocument TestXmlDocument
        {
            get
            {
                return testXmlDocument;
            }
            set
            {
                testXmlDocument = value;
            }
        }

        /// <summary>
        /// Public so that a caller can supply an agent; when it is left null, the ConfigAgent
        /// property creates one on first use.
        /// </summary>
        public ConfigAgent configurationAgent;

        public ConfigAgent ConfigAgent
        {
            get
            {
                if (configurationAgent == null)
                {
                    configurationAgent = new ConfigAgent();
                }

                return configurationAgent;
            }
        }

        public string GetAppSettingKeyValue(string key)
        {
            // Returns null when the key is absent; an element without a value attribute makes
            // Attributes["value"] null, and reading Value then throws NullReferenceException.
            XmlNode node = GetAppSettingsNode(key);

            if (node == null)
            {
                return null;
            }
            else
            {
                return node.Attributes["value"].Value;
            }
        }

        public string GetPortNumberValue(string key)
        {
            // Same rules as GetAppSettingKeyValue, looked up under portNumbers through
            // GetPortNumberNode.
            XmlNode node = GetPortNumberNode(key);

            if (node == null)
            {
                return null;
            }
            else
            {
                return node.Attributes["value"].Value;
            }
        }

        protected ConfigurationBase()
        {
        }

        /// <summary>
        /// This base method will check whether to use the actual configuration
        /// file or the test one and return it to the calling location.
        /// </summary>
        protected XmlNode GetNode(string keyXPathLocation)
        {
            XmlNode node;

            // The test document needs both the flag and a non-null document; otherwise the first
            // real lookup loads the file and can throw ConfigAgent's exceptions.
            if (useTestXmlDocument == true && this.testXmlDocument != null)
            {
                node = testXmlDocument.SelectSingleNode(keyXPathLocation);
            }
            else
            {
                node = this.ConfigAgent.ConfigurationFile.SelectSingleNode(keyXPathLocation);
            }

            return node;
        }

        /// <summary>
        /// This method will take a missing key, value, and XPath location, create a new key/value pair,
        /// add it to the configuration file, and then save the file back to the drive.
        /// </summary>
        protected void AddMissingKeyValuePair(string key, string value, string XPathLocation)
        {
            // Key Timeout at /configuration/appSettings gives
            // /configuration/appSettings/add[@key='Timeout']. The key is inserted as is, so a key
            // containing an apostrophe makes an invalid XPath expression and the lookup throws.
            string addKeyXPathLocation = XPathLocation + "/add[@key='" + key + "']";

            // An existing key keeps its current value, and nothing is written.
            if (this.ConfigAgent.ConfigurationFile.SelectSingleNode(addKeyXPathLocation) != null)
            {
                return;
            }

            XmlDocument configurationFileDoc = this.ConfigAgent.ConfigurationFile;

            // The section must already exist; if SelectSingleNode finds none, AppendChild on null
            // throws NullReferenceException.
            XmlNode appSettingsNode = configurationFileDoc.SelectSingleNode(XPathLocation);
            XmlElement addNode = configurationFileDoc.CreateElement("add");
            addNode.SetAttribute("key", key);
            addNode.SetAttribute("value", value);
            appSettingsNode.AppendChild(addNode);

            // The document is already modified in memory, so later reads see the new key even if
            // the agent skips or fails the write.
            this.ConfigAgent.ReplaceConfigFileWithNewXmlDocument(configurationFileDoc);
        }

        /// <summary>
        /// This method will take a missing key, value pair, create a new key/value pair,
        /// add it to the configuration file, and then save the file back to the drive.
        /// </summary>
        protected void AddMissingAppSettingKeyValuePair(string key, string value)
        {
            string XPathLocation = "/configuration/appSettings";
            AddMissingKeyValuePair(key, value, XPathLocation);
        }

        /// <summary>
        /// This method will take the key supplied as an argument and update it's value
        /// in the configuration file.
        /// </summary>
        public void UpdateAppSettingKeyValuePair(string key, string value)
        {
            // Unlike reads, edits always use the real file, ignoring UseTestXmlDocument and any
            // override of GetAppSettingsNode.
            string addKeyXPathLocation = "/configuration/appSettings/add[@key='" + key + "']";

            XmlDocument configurationFileDoc = this.ConfigAgent.ConfigurationFile;

            XmlNode appSettingsNode = configurationFileDoc.SelectSingleNode("/configuration/appSettings");
            XmlNode oldAddNode = this.ConfigAgent.ConfigurationFile.SelectSingleNode(addKeyXPathLocation);
            XmlElement newAddNode = configurationFileDoc.CreateElement("add");
            newAddNode.SetAttribute("key", key);
            newAddNode.SetAttribute("value", value);
            // A new element replaces the first match, dropping any other attributes the old one
            // had; a missing key is appended instead.
            if (oldAddNode != null)
            {
                appSettingsNode.ReplaceChild(newAddNode, oldAddNode);
            }
            else
            {
                appSettingsNode.AppendChild(newAddNode);
            }
            this.ConfigAgent.ReplaceConfigFileWithNewXmlDocument(configurationFileDoc);
        }

        /// <summary>
        /// This method will take the key supplied as an argument and remove it
        /// from the configuration file.
        /// </summary>
        public void RemoveAppSettingKeyValuePair(string key)
        {
            string addKeyXPathLocation = "/configuration/appSettings/add[@key='" + key + "']";

            XmlDocument configurationFileDoc = this.ConfigAgent.ConfigurationFile;

            XmlNode appSettingsNode = configurationFileDoc.SelectSingleNode("/configuration/appSettings");
            XmlNode oldAddNode = this.ConfigAgent.ConfigurationFile.SelectSingleNode(addKeyXPathLocation);
            // Only the first matching element is removed, and the file is rewritten even when no
            // key matched.
            if (oldAddNode != null)
            {
                appSettingsNode.RemoveChild(oldAddNode);
            }
            this.ConfigAgent.ReplaceConfigFileWithNewXmlDocument(configurationFileDoc);
        }

        /// <summary>
        /// For the appSetting sections, you can just override this method to point to 
        /// the new location in the XML file you would like to use.
        /// </summary>
        protected virtual XmlNode GetAppSettingsNode(string key)
        {
            // Overriding this changes where GetAppSettingKeyValue reads, not where the update and
            // remove methods write.
            string keyXPathLocation = "/configuration/appSettings/add[@key='" + key + "']";

            return GetNode(keyXPathLocation);
        }

        /// <summary>
        /// For the portNumber sections, you can just override this method to point to 
        /// the new location in the XML file you would like to use.
        /// </summary>
        protected virtual System.Xml.XmlNode GetPortNumberNode(string key)
        {
            // portNumbers entries can only be read here; no method in this class writes them.
            string keyXPathLocation = "/configuration/portNumbers/add[@key='" + key + "']";

            return GetNode(keyXPathLocation);
        }
    }
}
