/*
 * Loads an embedded XML map once, on the first access to Instance, and answers two lookups against
 * it. One asks whether a GUI version appears anywhere for a product; the other asks which GUI
 * version a given database version maps to for a product. The map nests DBMajor, DBMinor and
 * DBRelease elements, each with a Value attribute, down to ProductInfo elements that carry ID and
 * GUIVersion attributes. GUI versions are stored as dotted major.minor.release text and parsed
 * into DatabaseVersion.
 */
using System;
using System.Xml;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Reflection;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Loads DBVersionToGUIVersionMap.xml file and 
    /// Provides methods to read the xml for validation 
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812: AvoidUninstantiatedInternalClasses")]
    class DBVersionToGUIVersionWrapper
    {
        /// <summary>
        /// Private copy of the version map document
        /// </summary>
        private XmlDocument xDoc;

        /// <summary>
        /// Private copy of the xml namespace manager for navigating 
        /// the version map document
        /// </summary>
        private XmlNamespaceManager xNamespaceManager;

        /// <summary>
        /// Namespace of the version map document
        /// </summary>
        const string xmlNamespace = "Belridor.Gulliver.InfrastructureTest.DatabaseFramework.VersionSchema";

        /// <summary>
        /// Instance of the version map wrapper class.  
        /// Done to prevent continued reloading of the version 
        /// map document from the assembly resources.
        /// </summary>
        private static DBVersionToGUIVersionWrapper instance;

        /// <summary>
        /// Default Constructor
        /// </summary>
        private DBVersionToGUIVersionWrapper()            
        {
            // The map comes from this assembly's embedded resources, so changing it means
            // rebuilding the assembly.
            this.xDoc = new XmlDocument();
            using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Belridor.Gulliver.Infrastructure.DatabaseFramework.DBVersionToGUIVersionMap.xml"))
            {
                this.xDoc.Load(resourceStream);
            }
        }


        /// <summary>
        /// Instance of the version map wrapper class.  
        /// Done to prevent continued reloading of the version 
        /// map document from the assembly resources.
        /// </summary>
        internal static DBVersionToGUIVersionWrapper Instance
        {
            get
            {                
                // Created on first access and then reused, so the document is parsed only once.
                if (instance == null)
                {
                    instance = new DBVersionToGUIVersionWrapper();
                }

                return instance;
            }
        }

        /// <summary>
        /// Checks if the GUIVersion is Present in the XmlMap
        /// </summary>
        /// <param name="productType"></param>
        /// <param name="guiDatabaseVersion"></param>
        /// <returns></returns>
        internal bool GUIVersionExistsInMap(ProductType productType, DatabaseVersion guiDatabaseVersion)
        {
            // Compared as an integer against each ProductInfo element's ID attribute.
            int iProduct = (int)productType;
            
            // loop thru the DBMajors
            foreach (XmlNode dbMajor in this.xDoc.GetElementsByTagName("DBMajor"))
            {
                // Gets the DBVersoin major and stores it
                byte dbMajorVer = Convert.ToByte(dbMajor.Attributes["Value"].Value);

                // loops thru the DBMinor Elements
                foreach (XmlNode dbMinor in dbMajor.ChildNodes)
                {
                    // Gets the DBVersion Minor and stores it
                    byte dbMinorVer = Convert.ToByte(dbMinor.Attributes["Value"].Value);

                    // loops thru the DBRelease elements
                    foreach (XmlNode dbRelease in dbMinor.ChildNodes)
                    {
                        // Gets the DBVersion Release
                        ushort dbReleaseVer = Convert.ToUInt16(dbRelease.Attributes["Value"].Value);

                        // for each productinfo Element
                        foreach (XmlNode productInfo in dbRelease.ChildNodes)
                        {
                            // if the product Id match..
                            if (Convert.ToInt32(productInfo.Attributes["ID"].Value) == iProduct)
                            {
                                // checks if the xml gui version is equal to the guiVersion
                                string[] guiVer = productInfo.Attributes["GUIVersion"].Value.Split('.');
                                // GUIVersion must have at least three dot-separated numeric parts.
                                // Example: "1.140.13" becomes (1, 140, 13). The first matching
                                // entry under any database version returns true.
                                if (guiDatabaseVersion.Equals(new DatabaseVersion(Convert.ToByte(guiVer[0]), Convert.ToByte(guiVer[1]), Convert.ToUInt16(guiVer[2]))))
                                {
                                    return true; // returns true if the GUI version matches..
                                }                                
                            }
                        }
                    }
                }
            }
            // returns false if it could not find the GuiVersion
            return false;
        }

        internal DatabaseVersion GetGUIVersionForDBVersion(ProductType productType, DatabaseVersion databaseVersion)
        {
            // Create a namespace manager from the xmldocument and add the Namespace to it 
            xNamespaceManager = new XmlNamespaceManager(xDoc.NameTable);
            // XPath cannot match elements in a default namespace without a prefix, so one is bound
            // here. The manager is rebuilt on every call.
            xNamespaceManager.AddNamespace("xnamespace", xmlNamespace);

            int iProduct = (int)productType;

            // Example: database version 5.12.3 and product value 2 select ProductInfo[@ID='2']
            // under DBMajor 5, DBMinor 12 and DBRelease 3. SelectSingleNode takes the first match.
            string query = "/xnamespace:DBVersionToGUIVersionMap/xnamespace:DBMajor[@Value='" + databaseVersion.MajorVersion.ToString() + "']" +
                                "/xnamespace:DBMinor[@Value='" + databaseVersion.MinorVersion.ToString() + "']" +
                                "/xnamespace:DBRelease[@Value='" + databaseVersion.ReleaseVersion.ToString() + "']" +
                                "/xnamespace:ProductInfo[@ID='" + iProduct.ToString() + "']";

            XmlNode guiVersionNode = xDoc.SelectSingleNode(query, xNamespaceManager);
            if(guiVersionNode!=null)
            {
                string[] guiVer = guiVersionNode.Attributes["GUIVersion"].Value.Split('.');
                return new DatabaseVersion(Convert.ToByte(guiVer[0]), Convert.ToByte(guiVer[1]), Convert.ToUInt16(guiVer[2]));
            }

            // When the map has no entry for that version and product, InvalidDatabaseVersion is
            // returned instead of throwing.
            return DatabaseVersion.InvalidDatabaseVersion;
        }
    }
}
