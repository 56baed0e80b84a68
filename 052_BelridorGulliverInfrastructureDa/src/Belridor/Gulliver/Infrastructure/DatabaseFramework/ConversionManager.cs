/*
 * Serves as the static entry point for project and runtime database version checks and conversion.
 * A static constructor creates the single instance and gives DatabaseVersionManager a factory for
 * project converters. The converters themselves are created on first use and cached per configured
 * storage type. For most product editions, the project version checks turn every early,
 * convertible or higher result into Error. Runtime checks, validation and writing the initial
 * version go straight to the cached converter.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// This class is a singleton and is the point of entry for all operations that might involve a database conversion
    /// </summary>
    public class ConversionManager
    {
        /// <summary>
        /// Set once by the static constructor; the property only reads it.
        /// </summary>
        static ConversionManager instance;
        static ConversionManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Both maps are filled lazily by the properties below, one converter per storage type, and
        /// entries are never removed.
        /// </summary>
        Dictionary<DataStorageType, DatabaseConverterBase> projectDatabaseConverter = new Dictionary<DataStorageType, DatabaseConverterBase>();
        Dictionary<DataStorageType, DatabaseConverterBase> runtimeProjectDatabaseConverter = new Dictionary<DataStorageType, DatabaseConverterBase>();

        internal static DatabaseConverterBase ProjectDatabaseConverter
        {
            get
            {
                // The storage type is read from configuration on every access, so a changed
                // setting selects, or creates, a different cached converter.
                if (!Instance.projectDatabaseConverter.ContainsKey(GulliverConfiguration.Instance.ProjectDatabaseStorageType))
                {
                    Instance.projectDatabaseConverter.Add(GulliverConfiguration.Instance.ProjectDatabaseStorageType, NewProjectDatabaseConverter());
                }
                return Instance.projectDatabaseConverter[GulliverConfiguration.Instance.ProjectDatabaseStorageType];
            }
        }

        /// <summary>
        /// Works like ProjectDatabaseConverter but is private to this class and keyed by
        /// RuntimeDatabaseStorageType.
        /// </summary>
        static DatabaseConverterBase RuntimeProjectDatabaseConverter
        {
            get
            {
                if (!Instance.runtimeProjectDatabaseConverter.ContainsKey(GulliverConfiguration.Instance.RuntimeDatabaseStorageType))
                {
                    Instance.runtimeProjectDatabaseConverter.Add(GulliverConfiguration.Instance.RuntimeDatabaseStorageType, NewRuntimeProjectDatabaseConverter());
                }
                return Instance.runtimeProjectDatabaseConverter[GulliverConfiguration.Instance.RuntimeDatabaseStorageType];
            }
        }

        static ConversionManager()
        {
            instance = new ConversionManager();
            // The manager receives the factory method rather than the cached converter, so any
            // converter it builds is a new object, separate from the one cached in
            // projectDatabaseConverter.
            DatabaseVersionManager.Initialize(NewProjectDatabaseConverter);
        }

        /// <summary>
        /// Used for making sure everything's in order
        /// </summary>
        public static void Initialize()
        {

        }

        /// <summary>
        /// This tells whether the database conversion is necessary or not.
        /// </summary>
        /// <returns>Whether the database is convertible or not</returns>
        public static DatabaseVersionManager.VersionComparisonResult IsProjectConversionNecessary(out string databaseVersion, out string softwareVersion, out bool isConvertible, string databasePath = "")
        {
            DatabaseVersionManager.VersionComparisonResult conversionNecessary = ProjectDatabaseConverter.IsConversionNecessary(out databaseVersion, out softwareVersion, out isConvertible, databasePath);
            // The raw comparison runs first, so the out values are always set even when the result
            // is then replaced by Error.
            if (IsGUIVersionComparisonNotSupported())
            {
                return GUIVersionComparisonNotSupported(conversionNecessary);
            }
            return conversionNecessary;
        }

        private static bool IsGUIVersionComparisonNotSupported()
        {
            // Starts as not supported and is cleared only for PartsExpress or quantum products
            // whose application id differs from 131072; a quantum product with that id keeps true
            // and gets the restricted mapping.
            bool isGUINotSupportedProduct = true;
            if ((GulliverConfiguration.Instance.ProductType == ProductType.PartsExpress) || GulliverConfiguration.Instance.ProductType.IsQuantumProduct())
            {
                if ((int)GulliverConfiguration.Instance.CurrentApplicationId != 131072)
                {
                isGUINotSupportedProduct = false;
                }
            }
            return isGUINotSupportedProduct;
        }

        /// <summary>
        /// This tells whether the database conversion is necessary or not.
        /// </summary>
        /// <returns>Whether the database is convertible or not</returns>
        public static DatabaseVersionManager.VersionComparisonResult IsProjectConversionNecessaryForMappedProduct(out string databaseVersion, out string softwareVersion, out bool isConvertible, ProductType productType)
        {
            DatabaseVersionManager.VersionComparisonResult conversionNecessary = ProjectDatabaseConverter.IsConversionNecessaryForMappedProduct(out databaseVersion, out softwareVersion, out isConvertible, productType);
            // Unlike IsProjectConversionNecessary, this check ignores the application id: a
            // PartsExpress product with id 131072 gets the restricted mapping there but the raw
            // result here.
            if (GulliverConfiguration.Instance.ProductType != ProductType.PartsExpress && !GulliverConfiguration.Instance.ProductType.IsQuantumProduct()) //Check for Quantum
            {
                return GUIVersionComparisonNotSupported(conversionNecessary);
            }

            return conversionNecessary;
        }

        /// <summary>
        /// This tells whether the runtime database conversion is necessary or not.
        /// </summary>
        /// <returns>Whether the database is convertible or not</returns>
        public static DatabaseVersionManager.VersionComparisonResult IsRuntimeProjectConversionNecessaryForMappedProduct(out string databaseVersion, out string softwareVersion, out bool isConvertible, ProductType productType)
        {
            // Runtime checks return the converter's result without the GUI mapping.
            return RuntimeProjectDatabaseConverter.IsConversionNecessaryForMappedProduct(out databaseVersion, out softwareVersion, out isConvertible, productType);
        }

        /// <summary>
        /// This tells whether the database conversion is necessary or not.
        /// </summary>
        /// <returns>Whether the database is convertible or not</returns>
        public static DatabaseVersionManager.VersionComparisonResult IsRuntimeProjectConversionNecessary(out string databaseVersion, out string softwareVersion, out bool isConvertible)
        {
            return RuntimeProjectDatabaseConverter.IsConversionNecessary(out databaseVersion, out softwareVersion, out isConvertible);
        }

        /// <summary>
        /// This converts an existing database to the latest version
        /// It also changes the entries in TBLDATABASEVERSION table in the database to reflect the new database version
        /// </summary>
        public static void ConvertProjectDatabase(System.Threading.CancellationToken convertToken = default(System.Threading.CancellationToken))
        {
            // Delegates to DatabaseVersionManager rather than to ProjectDatabaseConverter; the
            // cancellation token is passed through and defaults to none.
            DatabaseVersionManager.ConvertProjectDatabase(convertToken);
        }

        /// <summary>
        /// This checks if all conversion information exists from the initial version of the database to its latest version
        /// </summary>
        /// <returns></returns>
        internal static bool ValidateProjectDatabaseConversionInformation()
        {
            return ProjectDatabaseConverter.ValidateConversionInformationDictionary();
        }
        /// <summary>
        /// Validate Runtime project database conversion
        /// </summary>
        /// <returns></returns>
        internal static bool ValidateRuntimeProjectDatabaseConversionInformation()
        {
            return RuntimeProjectDatabaseConverter.ValidateConversionInformationDictionary();
        }

        /// <summary>
        /// Writes the initial version to the database.
        /// This function should be used if and only if the database has no early upgradable version
        /// </summary>
        public static void WriteInitialVersionToProjectDatabase()
        {
            ProjectDatabaseConverter.WriteInitialVersionToDatabase();
        }

        #region Initial Functions to Instantiate DatabaseConverterBase

        private static DatabaseConverterBase NewProjectDatabaseConverter()
        {
            // Always a SQL Server converter, whatever storage type the dictionary key names; each
            // storage type still gets its own instance.
            return new SQLServerProjectDatabaseConverter();
        }

        private static DatabaseConverterBase NewRuntimeProjectDatabaseConverter()
        {
            return new SQLServerRuntimeProjectDatabaseConverter();
        }

        #endregion

        //Supports only verision match/mismatch comparison for other GUI products
        public static DatabaseVersionManager.VersionComparisonResult GUIVersionComparisonNotSupported(
            DatabaseVersionManager.VersionComparisonResult versionResult)
        {
            // For example, DatabaseConvertible becomes Error, so the caller is offered no
            // conversion; any other value is returned unchanged.
            if ((versionResult == DatabaseVersionManager.VersionComparisonResult.DatabaseEarly) || (versionResult == DatabaseVersionManager.VersionComparisonResult.DatabaseConvertible) 
                || (versionResult == DatabaseVersionManager.VersionComparisonResult.DatabaseHigher))
            {
                versionResult = DatabaseVersionManager.VersionComparisonResult.Error;
            }
            return versionResult;
        }
    }
}
