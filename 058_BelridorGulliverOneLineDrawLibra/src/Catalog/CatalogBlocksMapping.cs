/*
 * Resolves drawing files from a catalog embedded in the assembly, and keeps a disk cache that maps
 * each block name to the catalog that holds it. CatalogManager loads the embedded Catalog.xml
 * once, maps a group and key to a resource path, and opens that resource with its own namespace as
 * prefix. BlockNameToCatalogMappingManager lists the catalogs marked for ControlIntentReport and
 * asks DxfDrawFactory for each catalog's block names. It writes the result as JSON under the app
 * data directory. Later runs read that file back, and a missing or unreadable file is rebuilt.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Newtonsoft.Json;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.OneLineDrawLibrary.Catalog
{

    /// <summary>
    /// A process-wide singleton created by the static field initializer. The private constructor
    /// loads the catalog XML from the embedded resource named after this class's namespace, and
    /// every lookup then works on that one in-memory document.
    /// </summary>
    public class CatalogManager : Interfaces.ICatalogManager
    {
        #region Fields
        private static Interfaces.ICatalogManager instance = new CatalogManager();
        private System.Reflection.Assembly assembly;

        private System.Xml.XmlDocument catalogDocument = new System.Xml.XmlDocument();
        private CatalogManager()
        {
            assembly = this.GetType().Assembly;
            this.catalogDocument.Load(assembly.GetManifestResourceStream(NameSpace + ".Catalog.xml"));
        }

        #endregion
        #region Constants
        private const string catalogFileName = "Catalog.xml";

        public const string DefaultGroupName = "Default";
        #endregion

        #region Properties

        private static string NameSpace
        {
            get { return typeof(CatalogManager).Namespace; }
        }

        public static Interfaces.ICatalogManager Instance
        {
            get
            {
                return CatalogManager.instance;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get item from the default catalog group
        /// </summary>
        public Stream GetCatalogItem(string key)
        {
            return this.GetCatalogItem(DefaultGroupName, key);
        }

        /// <summary>
        /// Gets the catalog item for the given key and group.
        /// </summary>
        public Stream GetCatalogItem(string group, string key)
        {
            // Maps the key to a resource path through the catalog, then adds the namespace prefix,
            // because embedded resources are named by namespace plus path.
            string catalogPath = this.GetCatalogPath(group, key);            
            catalogPath = NameSpace + "." + catalogPath;
            return this.assembly.GetManifestResourceStream(catalogPath);
        }

        /// <summary>
        /// Gets the catalog item for a given group and key.
        /// </summary>
        private string GetCatalogPath(string groupName, string key)
        {
            // Both values pass through ToXPathLiteral, so quotes in a group or key cannot break
            // the XPath. The first matching Item's value attribute is returned; no match gives an
            // empty string.
            var nav = this.catalogDocument.DocumentElement.SelectSingleNode("//Catalog/Group[@name=" + ToXPathLiteral(groupName) + "]/Item[@key=" + ToXPathLiteral(key) + "]");
            if (nav != null)
            {
                return nav.Attributes["value"].InnerText;
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds an XPath string literal for the given value.
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            // Picks the quoting the value allows. A value with no single quote is wrapped in
            // single quotes, and one with no double quote in double quotes. A value with both is
            // split into concat pieces: a'b" becomes concat('a',"'",'b"'). A null value becomes
            // ''.
            value = value ?? string.Empty;
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Checks whether the catalog key has the DWG extension to determine
        /// if it's a DXF or DWG file.
        /// </summary>
        public bool IsDWGFile(string group, string key)
        {
            string catalogPath = this.GetCatalogPath(group, key);
            catalogPath = NameSpace + "." + catalogPath;// Appended Namespace since we are using the manifest resources for extracting the files. 
            // The extension is compared in upper case, so .dwg and .DWG both count. Any other
            // extension, or a path with none, returns false.
            return Path.GetExtension(catalogPath).ToUpper().Equals(".DWG");
        }

        /// <summary>
        /// Returns, in document order, the keys of Default-group items whose WhereToUse attribute
        /// equals the argument exactly, including case. Comments and items lacking either attribute
        /// are skipped, and a missing group gives an empty list.
        /// </summary>
        public List<string> GetAllCatalogs(string whereUsedValue)
        {
            List<string> modelsList = new List<string>();
            var nav = this.catalogDocument.DocumentElement.SelectSingleNode("//Catalog/Group[@name='" + DefaultGroupName + "']");
            if(nav != null)
            {
                for(int index = 0; index < nav.ChildNodes.Count; index++)
                {
                    var node = nav.ChildNodes[index];
                    if(node.NodeType != System.Xml.XmlNodeType.Comment && node.Attributes["key"] != null
                        && node.Attributes["WhereToUse"] != null && node.Attributes["WhereToUse"].Value == whereUsedValue)
                    {
                        modelsList.Add(node.Attributes["key"].Value);
                    }
                }
            }
            return modelsList;
        }
        #endregion
    }

    /// <summary>
    /// This class manages the mapping between a block name in a white-sheet component and a
    /// catalog name, which is used to retrieve the white-sheet component itself.
    /// </summary>
    [BelridorLogging]
    public class BlockNameToCatalogMappingManager : Singleton<BlockNameToCatalogMappingManager>
    {
        #region Fields
        private const string mappingFileName = "BlockNameToCatalogMapping.config";

        /// <summary>
        /// This is catalog list for a block name. Each block name can be present in multiple models.
        /// A block name is mapped to the first catalog in which it is found.
        /// </summary>
        private Dictionary<string, string> modelCatalogMapping;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="BlockNameToCatalogMappingManager"/> class.
        /// </summary>
        private BlockNameToCatalogMappingManager()
        {
            // The cache file sits in the app data directory. If present it is loaded; otherwise it
            // is built from the catalog and written. Either path leaves modelCatalogMapping set.
            FileInfo catalogBlocksMappingFile = new FileInfo(Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, mappingFileName));
            if(catalogBlocksMappingFile.Exists == false)
            {
                this.CreateCatalogBlocksMappingFile(catalogBlocksMappingFile);
            }
            else
            {
                this.LoadModelCatalogMapping(catalogBlocksMappingFile);
            }
        }

        /// <summary>
        /// Load the content of the model catalog mapping file in the cache
        /// </summary>
        private void LoadModelCatalogMapping(FileInfo cacheFileInfo)
        {
            // The using block closes the reader before any delete, so the file is not held open
            // when it is removed.
            bool isLoadSuccessful = false;
            using(StreamReader mapping = new StreamReader(cacheFileInfo.FullName))
            {
                var defaultCacheString = mapping.ReadToEnd();
                try
                {
                    this.modelCatalogMapping = JsonConvert.DeserializeObject<Dictionary<string, string>>(defaultCacheString);
                    // JSON that deserializes to null, such as the literal null, counts as a failed
                    // load, just like a parse exception.
                    isLoadSuccessful = this.modelCatalogMapping != null;
                }
                catch(Exception)
                {
                    isLoadSuccessful = false;
                }
            }
            if(isLoadSuccessful == false)
            {
                try
                {
                    // A failed delete is only logged. The finally block rebuilds the mapping
                    // either way, and the rebuild overwrites the file instead of loading it again,
                    // so no retry loop arises.
                    cacheFileInfo.Delete();
                }
                catch(Exception ex)
                {
                    Log.LogInformation("Deleting DXF model cache is failed");
                    Log.LogError(ex);
                }
                finally
                {
                    // Re-create the cache file: It will not go in an Infinite loop, since the cache is deleted if error and saved again.
                    this.CreateCatalogBlocksMappingFile(cacheFileInfo);
                }
            }
        }

        /// <summary>
        /// Creates the model to catalog mapping file for mapping block names
        /// to catalog names.
        /// </summary>
        private void CreateCatalogBlocksMappingFile(FileInfo configFileInfo)
        {
            // Only catalogs whose WhereToUse is ControlIntentReport contribute block names.
            var catalogsList = CatalogManager.Instance.GetAllCatalogs("ControlIntentReport");

            modelCatalogMapping = new Dictionary<string, string>();

            foreach(string catalog in catalogsList)
            {
                foreach(var blockName in DxfDrawFactory.GetInstance().GetAllBlockNames(CatalogManager.DefaultGroupName, catalog))
                {
                    // Keys are stored in upper case using the invariant culture, and for a
                    // repeated name the first catalog in list order wins. For example, Door in
                    // catalog A and DOOR in catalog B both map to A.
                    var upperCaseBlockName = blockName.ToUpperInvariant();
                    if(modelCatalogMapping.ContainsKey(upperCaseBlockName) == false)
                    {
                        modelCatalogMapping.Add(upperCaseBlockName, catalog);
                    }
                }
            }

            // A write failure is logged but not rethrown, so the in-memory mapping still serves
            // this run. When no file was written, the mapping is built again on the next start.
            try
            {
                string providerString = JsonConvert.SerializeObject(modelCatalogMapping);
                using(StreamWriter mapping = new StreamWriter(configFileInfo.FullName, false))
                {
                    mapping.Write(providerString);
                }
            }
            catch(Exception ex)
            {
                Log.LogInformation("Caching for DXF model is failed");
                Log.LogError(ex);
            }
        }
        #endregion
        #region Methods        
        /// <summary>
        /// Gets the catalog name to which a block name is mapped.
        /// It has case insensitive comparison for the block names.
        /// </summary>
        public string GetCatalogName(string blockName)
        {
            // Uppercases the same way the keys were stored, which makes lookups case-insensitive.
            // An unknown name returns an empty string.
            string upperCaseBlockName = blockName.ToUpperInvariant();
            if(modelCatalogMapping.ContainsKey(upperCaseBlockName))
            {
                return modelCatalogMapping[upperCaseBlockName];
            }
            return string.Empty;
        }

        /// <summary>
        /// Logger used when loading the cache and when deleting or writing it fails.
        /// </summary>
        private static ILogger<BlockNameToCatalogMappingManager> Log => BelridorLogging<BlockNameToCatalogMappingManager>.Log; 
        #endregion
    }
}
