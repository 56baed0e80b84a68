/*
 * Resolves icons for named families from an XML header file in the configured icons folder. The
 * constructor loads the file into an XPathDocument, or UpdateXmlForTestCase swaps in a test
 * string. Each family is parsed on its first lookup into a cache that maps display names to
 * IconInfo, and every public lookup goes through CheckIfIconInfoExists or the parser. A missing or
 * unreadable header makes the parser throw a localized BelridorException, which most lookups catch
 * and turn into null, empty or false results. Instances come from a replaceable resolver reached
 * through GetManager or Instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Properties;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.Icons
{
    [BelridorLogging]
    public class IconManager : IIconManager
    {
        private const string IconHeaderFileName = "IconHeaderFile.xml";
        private const string iconListQueryExpression = "/IconHeaderFile/IconFamily[@familyname='{0}']/Icons/Icon";
        private const string DefaultIconKey = "Default";
        private readonly string iconHeaderXMLFilePath;
        private XPathDocument iconXMLDocument;
        /// <summary>
        /// When non-empty, this XML text is parsed instead of the header file, and icon file
        /// existence checks are skipped.
        /// </summary>
        private string iconHeaderTestXml;

        public static IIconManager GetManager()
        {
            return IconManagerResolver.ResolveIconManager();
        }

        /// <summary>
        /// Cache filled lazily, once per family: family name maps to display name, which maps to
        /// IconInfo; Reset empties it so families are parsed again.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, IconInfo>> familyMappingWithIconList = new Dictionary<string, Dictionary<string, IconInfo>>();

        internal IconManager()
        {
            // The header path is fixed at construction, so a later change of the configured icons
            // folder does not move the header this instance reads.
            iconHeaderXMLFilePath = GulliverCoreConfiguration.Instance.IconsFolderPath + "\\" + IconHeaderFileName;
            UpdateXMLDocument();
        }

        /// <summary>
        /// Loads the document from the test string when one is set, otherwise from the header file
        /// if it exists. A malformed test string leaves the document null, while a malformed header
        /// file is only logged and any previous document stays; with no document the parser later
        /// raises the corrupted-file exception.
        /// </summary>
        private void UpdateXMLDocument()
        {
            if (StubXmlDataForTestCaseExists)
            {
                try
                {
                    var stringReader = new StringReader(iconHeaderTestXml);
                    iconXMLDocument = new XPathDocument(stringReader);
                }
                catch (System.Xml.XmlException e)
                {
                    Log.LogError(e);
                    iconXMLDocument = null;
                }
            }
            else if (File.Exists(iconHeaderXMLFilePath))
            {
                try
                {
                    iconXMLDocument = new XPathDocument(iconHeaderXMLFilePath);
                }
                catch (System.Xml.XmlException e)
                {
                    Log.LogError(e);
                }
            }
        }

        public static IIconManager Instance
        {
            get
            {
                return GetManager();
            }
        }

        private bool StubXmlDataForTestCaseExists
        {
            get
            {
                bool isTestXmlStubExists = false;
                if (!string.IsNullOrEmpty(iconHeaderTestXml))
                {
                    isTestXmlStubExists = true;
                }

                return isTestXmlStubExists;
            }
        }


        /// <summary>
        /// Fills the cache for one family and returns true when the family was already cached or
        /// has just been parsed. A family with no Icon nodes, or a missing document, throws
        /// BelridorException through RaiseExceptionIfXmlFileIsCorrupted rather than returning false,
        /// so callers that want a quiet result must catch it.
        /// </summary>
        private bool ParseXMLToRetrieveListOfIcons(string familyName)
        {
            string query = string.Format(I18NManager.InvariantCulture, iconListQueryExpression, familyName);
            bool response = false;

            if (familyMappingWithIconList.ContainsKey(familyName))
            {
                response = true;
            }
            else
            {
                if (iconXMLDocument != null)
                {
                    XPathNodeIterator iterator = iconXMLDocument.CreateNavigator().Select(query);

                    string iconDisplayName = string.Empty;
                    string iconFolderPath = GulliverCoreConfiguration.Instance.IconsFolderPath;
                    string iconPath = string.Empty;
                    I18NStringKey stringKey;
                    bool isDefault = false;

                    if (iterator.Count > 0)
                    {
                        // The family is cached even if every icon below is skipped, so a family
                        // whose files are all missing yields an empty dictionary and true, and is
                        // never parsed again.
                        familyMappingWithIconList.Add(familyName, new Dictionary<string, IconInfo>());
                        IconInfo iconInfo;
                        foreach (XPathNavigator navigator in iterator)
                        {
                            // Each Icon node is read for its Display, Path and DisplayStringId
                            // children; Path is relative to the icons folder.
                            iconDisplayName = navigator.SelectSingleNode("./Display").Value;
                            iconPath = Path.Combine(iconFolderPath, navigator.SelectSingleNode("./Path").Value);
                            stringKey = I18NStringKey.FromObject(navigator.SelectSingleNode("./DisplayStringId").Value);
                            iconInfo = new IconInfo(iconDisplayName, iconPath, stringKey);

                            // The Default child is optional; when it is absent or not a valid
                            // boolean, the flag is left as IconInfo set it.
                            if (navigator.SelectSingleNode("./Default") != null && bool.TryParse(navigator.SelectSingleNode("./Default").Value, out isDefault))
                            {
                                iconInfo.IsDefaultIcon = isDefault;
                            }
                            // The first icon with a given display name wins; later duplicates in
                            // the same family are dropped.
                            if (!familyMappingWithIconList[familyName].ContainsKey(iconDisplayName))
                            {
                                if (File.Exists(iconPath) || StubXmlDataForTestCaseExists)
                                {
                                    familyMappingWithIconList[familyName].Add(iconDisplayName, iconInfo); //There could be files that are missing in the path - need to ignore them from the list
                                }
                            }
                        }
                        response = true;
                    }
                    else
                    {
                        RaiseExceptionIfXmlFileIsCorrupted();
                    }
                }
                else
                {
                    RaiseExceptionIfXmlFileIsCorrupted();
                }
            }
            return response;
        }

        /// <summary>
        /// Only Scene objects yield an icon key here; any other type throws
        /// NotImplementedException, which GetIcon passes on to its caller.
        /// </summary>
        private static string GetIconPropertyValue(IDomainObject domainObject)
        {
            string iconPropertyValue = string.Empty;
            if (domainObject.ObjectType == ObjectType.Scene)
            {
                iconPropertyValue = ((Scene)domainObject).Icon;
            }
            else
            {
                throw new NotImplementedException();
            }
            return iconPropertyValue;
        }

        /// <summary>
        /// Always throws: it builds a localized crash-log message with the customer-service and
        /// view-logs strings as arguments, then prefixes it with the internal-use-only error text.
        /// </summary>
        private void RaiseExceptionIfXmlFileIsCorrupted()
        {
            string[] argumentValues = new string[] { BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)SRID.ContactBelridorCustomerService, I18NManager.CurrentUICulture), BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)SRID.ViewLogFiles, I18NManager.CurrentUICulture) };
            string crashLogMessage =
                BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)SRID.UnexpectedApplicationErrorMessageCrashLog,argumentValues);

            throw new BelridorException(string.Format("{0} {1}", BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)SRID.ForInternalUseOnlyError, I18NManager.CurrentUICulture), crashLogMessage));
        }

        //Default icon is that icon with isdefault value = true
        private IconInfo GetDefaultIcon(string familyName)
        {
            bool result = false;
            IconInfo response = null;
            try
            {
                result = ParseXMLToRetrieveListOfIcons(familyName);
            }
            catch (BelridorException) { }
            if (result)
            {
                // Picks the first icon flagged as default in the dictionary's enumeration order,
                // or null if none is flagged.
                response = familyMappingWithIconList[familyName].Values.FirstOrDefault(iconInfo => iconInfo.IsDefaultIcon);
            }
            return response;
        }

        /// <summary>
        /// Looks up one icon by display name, treating the key Default as a request for the
        /// family's default icon. Returns null when the family cannot be parsed or the name is
        /// absent, because parser exceptions are swallowed here.
        /// </summary>
        public IconInfo CheckIfIconInfoExists(string familyName, string icon)
        {
            IconInfo response = null;
            bool result = false;
            try
            {
                result = ParseXMLToRetrieveListOfIcons(familyName);
            }
            catch (BelridorException) { }
            if (result)
            {
                if (icon == DefaultIconKey)
                {
                    response = GetDefaultIcon(familyName);// default is a special case - corresponds to isdefault col value = true
                }
                else if (familyMappingWithIconList[familyName].ContainsKey(icon))
                {
                    response = familyMappingWithIconList[familyName][icon];
                }
            }
            return response;
        }

        /// <summary>
        /// Unlike the other lookups, this lets the parser's BelridorException propagate. With no
        /// ignored icon it returns the cached dictionary itself, so changes the caller makes are
        /// seen by later lookups; otherwise it returns a new dictionary without that one key.
        /// </summary>
        public Dictionary<string, IconInfo> GetListOfIconsForFamily(string familyName, string ignoredIcon)
        {
            ParseXMLToRetrieveListOfIcons(familyName);
            var response = new Dictionary<string, IconInfo>();
            if (!string.IsNullOrEmpty(ignoredIcon))
            {
                foreach (string icon in familyMappingWithIconList[familyName].Keys)
                {
                    if (icon != ignoredIcon)
                    {
                        response.Add(icon, familyMappingWithIconList[familyName][icon]);
                    }
                }
            }
            else
            {
                response = familyMappingWithIconList[familyName];
            }

            return response;
        }

        public Image GetIcon(IDomainObject domainObject, string familyName)
        {
            // Resource.Unknown is returned when the icon cannot be resolved. A resolved path is
            // loaded with Image.FromFile, which keeps the file open for the image's lifetime.
            Image imageToDisplay = Resource.Unknown;
            string domainObjectIconPropertyValue = GetIconPropertyValue(domainObject);
            IconInfo iconInfo = CheckIfIconInfoExists(familyName, domainObjectIconPropertyValue);
            if (iconInfo != null)
            {
                imageToDisplay = Image.FromFile(iconInfo.Path);
            }
            return imageToDisplay;
        }

        public string GetPath(string iconKey, string familyName)
        {

            string response = string.Empty;

            IconInfo iconInfo = CheckIfIconInfoExists(familyName, iconKey);

            if (iconInfo != null)
            {
                response = iconInfo.Path;
            }
            return response;
        }

        public bool CheckIfIconFileExists(string familyName, string icon)
        {
            bool result = false;
            if (CheckIfIconInfoExists(familyName, icon) != null)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns the localized display string for the icon, or an empty string when the icon is
        /// unknown or the reader rejects its string key.
        /// </summary>
        public string GetDisplayNameForIcon(string familyName, string icon)
        {
            string key = string.Empty;
            IconInfo iconInfo = CheckIfIconInfoExists(familyName, icon);
            try
            {
                if (iconInfo != null)
                {
                    key = BelridorI18NReader.GetReader().GetInstance().GetString(iconInfo.DisplayStringKey, I18NManager.CurrentUICulture);
                }
            }
            catch (InvalidStringKeyException)
            {
                //Need not do anything here
            }
            return key;
        }

        ///Reset is meant for test cases specifically - to ensure that the list of icons is read again
        public void Reset()
        {
            // Clears the test XML and the document without reloading the header file, so every
            // lookup fails as for a corrupted file until UpdateXmlForTestCase supplies new XML.
            this.iconHeaderTestXml = string.Empty;
            iconXMLDocument = null;
            familyMappingWithIconList.Clear();
        }

        public void UpdateXmlForTestCase(string iconHeaderXml)
        {
            // Later parsing goes through this string; families already cached keep their earlier
            // entries unless Reset ran first.
            this.iconHeaderTestXml = iconHeaderXml;
            UpdateXMLDocument();
        }

        private static ILogger<IconManager> Log
        {
            get
            {
                return BelridorLogging<IconManager>.Log;
            }
        }

        /// <summary>
        /// GetManager and Instance ask this resolver on every call, so replacing it changes which
        /// manager they return.
        /// </summary>
        public static IIconManagerResolver IconManagerResolver { get; set; } = new SingletonIconManagerResolver();
    }
}
