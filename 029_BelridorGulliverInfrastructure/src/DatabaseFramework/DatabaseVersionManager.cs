/*
 * Reports the versions of the running software and of the opened project, and runs project
 * database conversion through one static instance. A converter is built lazily for each storage
 * type from a delegate that Initialize must supply first. Every version property reads through the
 * version provider factory each time it is accessed. Conversion first calls
 * BeforeConvertProjectDatabase, which checks the product type, the user's channel access and the
 * project's location, then switches the configured product for the duration of the conversion.
 * Disposing the returned handle restores that product and, once the project has reached the
 * software's database version, runs the post conversion callbacks. Step counters feed progress to
 * OnConversionStepCompleted.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Factory class to retrieve the database version from the software        
    /// </summary>
    public class DatabaseVersionManager
    {
        #region Version Constants

        /// <summary>
        /// The major version portion of the Gulliver Version.
        /// </summary>
        public const byte commonMajorVersion = 1;


        /// <summary>
        /// The minor version portion of the Gulliver Version.
        /// </summary>
        public const byte commonMinorVersion = 140;


        /// <summary>
        /// The release version portion of the Gulliver Version.
        /// </summary>        
        public const ushort commonReleaseVersion = 13;

        #endregion

        #region private data members
        /// <summary>
        /// Created eagerly when the type is first used. Every static member works on this one
        /// instance, so the step counters, the converter cache and the message store are shared by
        /// all callers.
        /// </summary>
        private static DatabaseVersionManager instance = new DatabaseVersionManager();

        /// <summary>
        /// Set by Initialize and invoked by ProjectDatabaseConverter once per storage type. If it
        /// is not assigned before a converter is first requested, invoking it throws
        /// NullReferenceException.
        /// </summary>
        Func<DatabaseConverterBase> projectDatabaseConverterDelegate; //delegate to create the project database converter
        /// <summary>
        /// Running totals for progress reporting. The total grows through AddToConversionStepTotal
        /// and the done count through OnConversionStepCompletedInternal, until
        /// ResetConversionStepCounters sets both back to zero.
        /// </summary>
        int conversionStepsTotal;
        int conversionStepsDone;
        #endregion

        #region events

        public delegate void ConversionStepOccured(int completeSteps, int totalSteps);
        /// <summary>
        /// Raised with (steps done, steps total) after each counted step. It is static, so
        /// subscribers stay attached until they unsubscribe.
        /// </summary>
        public static event ConversionStepOccured OnConversionStepCompleted;

        /// <summary>
        /// Raised with a null sender just before the post conversion callbacks, and only when the
        /// project has ended at the software's database version.
        /// </summary>
        public static event EventHandler BeforePostConversionCallbacks;
        /// <summary>
        /// Receives the progress of the post conversion callbacks, which OnPostConversionStepDone
        /// passes through.
        /// </summary>
        public static event ConversionStepOccured OnPostConversionStepCompleted;

        #endregion

        #region nested types

        /// <summary>
        /// The result type returned by the IsProjectConversionNecessary family. Unknown is 0, so a
        /// default value carries no comparison result.
        /// </summary>
        public enum VersionComparisonResult
        {
            Unknown = 0,
            DatabaseVersionHigher = 1,
            DatabaseVersionSame = 2,
            DatabaseVersionLower = 3,
            GUIVersionHigher = 4,
            GUIVersionSame = 5,
            GUIVersionLower = 6,
            DatabaseUnchangedNeedsConvert = 7,
            DatabaseUpgraded = 8,

            // The results that ConversionManager (052) names.
            DatabaseEarly = 9,
            DatabaseConvertible = 10,
            DatabaseHigher = 11,
            Error = 12,
            // member named by 007, written here; numbers not in the first commit
            ProjectVersionIsVeryNewWhichIsNotConvertible = 21
        }

        #endregion

        #region static members

        static DatabaseVersionManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Cache of converters keyed by storage type. Entries are never removed, so each storage
        /// type keeps the converter, and its ConvertToken, from its first use.
        /// </summary>
        private System.Collections.Generic.Dictionary<DataStorageType, DatabaseConverterBase> projectDatabaseConverter =
            new System.Collections.Generic.Dictionary<DataStorageType, DatabaseConverterBase>();

        static internal DatabaseConverterBase ProjectDatabaseConverter
        {
            get
            {
                // The key is read from configuration on every call, so a change to
                // ProjectDatabaseStorageType makes later calls create or reuse a different
                // converter.
                if (!Instance.projectDatabaseConverter.ContainsKey(GulliverConfiguration.Instance.ProjectDatabaseStorageType))
                {
                    Instance.projectDatabaseConverter.Add(GulliverConfiguration.Instance.ProjectDatabaseStorageType, Instance.projectDatabaseConverterDelegate());
                }

                return Instance.projectDatabaseConverter[GulliverConfiguration.Instance.ProjectDatabaseStorageType];
            }
        }



        /// <summary>
        /// Totals are added to, never replaced, so the progress ratio starts from zero only if
        /// ResetConversionStepCounters ran before the steps were added.
        /// </summary>
        static internal void AddToConversionStepTotal(int numberOfStepsToAdd)
        {
            Instance.conversionStepsTotal += numberOfStepsToAdd;
        }


        static public void OnConversionStepCompletedInternal()
        {
            // Counted even when nobody subscribes, so the done count always matches the work.
            // Example: after totals of 3 and 2 are added, the third call reports (3, 5).
            Instance.conversionStepsDone++;
            if (OnConversionStepCompleted != null)
            {
                OnConversionStepCompleted(Instance.conversionStepsDone, Instance.conversionStepsTotal);
            }
        }

        static internal void ResetConversionStepCounters()
        {
            Instance.conversionStepsDone = 0;
            Instance.conversionStepsTotal = 0;
        }

        /// <summary>
        /// Gets the project database version provider
        /// </summary>
        static IVersionProvider ProjectDatabaseVersionProvider
        {
            get
            {
                // Fetched from the factory on every access and not cached, so each version
                // property reflects whatever provider the factory returns at that moment.
                return VersionProviderFactory.GetProjectDatabaseVersionProvider();
            }
        }
        /// <summary>
        /// Gets the current Gulliver version of the executing instance
        /// </summary>
        public static string CurrentVersionGUIString
        {
            get
            {
                return ProjectDatabaseVersionProvider.CurrentSoftwareVersion.GUIVersionString;
            }
        }

        /// <summary>
        /// Gets the  Database version of the executing instance
        /// </summary>
        public static string CurrentVersionDBString
        {
            get
            {
                return ProjectDatabaseVersionProvider.CurrentSoftwareVersion.DBVersion.ToString();
            }
        }

        /// <summary>
        /// Gets the opened project's gulliver version
        /// </summary>

        public static string LoadedProjectGUIString
        {
            get
            {
                // Reads the opened project's version, whereas CurrentVersionGUIString reads the
                // running software's version.
                return ProjectDatabaseVersionProvider.CurrentDatabaseVersion.GUIVersionString;
            }
        }

        /// <summary>
        /// Gets the opened project's database version
        /// </summary>

        public static string LoadedProjectDBString
        {
            get
            {
                return ProjectDatabaseVersionProvider.CurrentDatabaseVersion.DBVersion.ToString();
            }
        }

        /// <summary>
        /// Gets the current Project Version - Database + Client
        /// </summary>
        public static ApplicationVersion CurrentProjectVersion
        {
            get
            {
                return ProjectDatabaseVersionProvider.CurrentDatabaseVersion;
            }
        }

        /// <summary>
        /// Gets the original Project Version - Database + Client
        /// </summary>
        public static ApplicationVersion CurrentProjectOriginalVersion
        {
            get
            {
                // The provider's original version of the project, as opposed to
                // CurrentProjectVersion. BeforeConvertProjectDatabase checks both against the
                // minimum conversion version.
                return ProjectDatabaseVersionProvider.CurrentDatabaseOriginalVersion;
            }
        }

        /// <summary>
        /// Gets the current Software Version - Database + Client
        /// </summary>
        public static ApplicationVersion CurrentSoftwareVersion
        {
            get
            {
                return ProjectDatabaseVersionProvider.CurrentSoftwareVersion;
            }
        }

        
        /// <summary>
        /// Check if the ProductType Column exists 
        /// </summary>
        public static bool IsProductTypeColumnExists
        {
            get
            {
                // The cast requires the cached converter to derive from
                // ProjectDatabaseConverterBase. Any other converter type throws
                // InvalidCastException.
                return ((ProjectDatabaseConverterBase)ProjectDatabaseConverter).IsProductTypeColumnExists;
            }
        }

        /// <summary>
        /// Gets the current Software Version string
        /// </summary>
        public static string CurrentProjectVersionString
        {
            get
            {
                // Returns the running software's version text, the same value as
                // CurrentSoftwareVersion.ToString(), not the opened project's version.
                return ProjectDatabaseVersionProvider.CurrentSoftwareVersion.ToString();
            }
        }

        public static ProductType LoadedProductType
        {
            get
            {
                return ProjectDatabaseVersionProvider.CurrentDatabaseVersion.VersionProductType;
            }
        }

        /// <summary>
        /// messages that come from the project converter chain
        /// </summary>
        public static ConversionMessagesStore ProjectConversionMessageStore
        {
            get
            {
                return Instance.projectConversionMessageStore;
            }
        }

        /// <summary>
        /// Cleared at the start of each conversion by BeforeConvertProjectDatabase, so it holds
        /// only the messages from the latest run.
        /// </summary>
        private ConversionMessagesStore projectConversionMessageStore = new ConversionMessagesStore();

        #endregion Properties


        #region Public Methods

        /// <summary>
        /// Each overload forwards to the converter for the configured storage type. The overloads
        /// differ only in which version is passed in as an ApplicationVersion and which is returned
        /// as a string.
        /// </summary>
        internal static VersionComparisonResult IsProjectConversionNecessary(out string databaseVersion, out string softwareVersion, out bool isConvertible)
        {
            return ProjectDatabaseConverter.IsConversionNecessary(out databaseVersion, out softwareVersion, out isConvertible, String.Empty);
        }

        internal static VersionComparisonResult IsProjectConversionNecessaryForMappedProduct(out string databaseVersion, out string softwareVersion, out bool isConvertible, ProductType productType)
        {
            return ProjectDatabaseConverter.IsConversionNecessaryForMappedProduct(out databaseVersion, out softwareVersion, out isConvertible, productType);
        }

        internal static VersionComparisonResult IsProjectConversionNecessaryForMappedProduct(out string databaseVersion, ApplicationVersion targetVersion, out bool isConvertible, ProductType productType)
        {
            return ProjectDatabaseConverter.IsConversionNecessaryForMappedProduct(out databaseVersion, targetVersion, out isConvertible, productType);
        }

        internal static VersionComparisonResult IsProjectConversionNecessaryForMappedProduct(ApplicationVersion databaseVersion, out string targetVersion, out bool isConvertible, ProductType productType)
        {
            return ProjectDatabaseConverter.IsConversionNecessaryForMappedProduct(databaseVersion, out targetVersion, out isConvertible, productType);
        }
        

        internal static void ConvertProjectDatabase(CancellationToken convertToken = default(CancellationToken))
        {
            // The using block disposes the handle even when Convert throws, so the product
            // configuration switched by BeforeConvertProjectDatabase is always restored. If the
            // pre-check itself throws, nothing has been switched yet.
            using (BeforeConvertProjectDatabase())
            {
                // The token is stored on the shared, cached converter and stays there until the
                // next conversion overwrites it. The default token never signals cancellation.
                ProjectDatabaseConverter.ConvertToken = convertToken;
                ProjectDatabaseConverter.Convert();
            }
        }

        internal static void ConvertProjectDatabase(ApplicationVersion fromVersion, ApplicationVersion toVersion, CancellationToken convertToken = default(CancellationToken))
        {
            using (BeforeConvertProjectDatabase())
            {
                ProjectDatabaseConverter.ConvertToken = convertToken;
                // When toVersion is below the software's database version, disposal still restores
                // the configuration but skips the post conversion callbacks.
                ProjectDatabaseConverter.Convert(fromVersion, toVersion);
            }
        }

        public static void WriteInitialVersionToProjectDatabase()
        {
            ProjectDatabaseConverter.WriteInitialVersionToDatabase();
        }

        /// <summary>
        /// Must be called before anything reads ProjectDatabaseConverter. Converters already cached
        /// are not rebuilt when a new delegate is supplied.
        /// </summary>
        internal static void Initialize(Func<DatabaseConverterBase> projectDatabaseConverter)
        {
            Instance.projectDatabaseConverterDelegate = projectDatabaseConverter;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Checks that the project can be opened by the running product and switches
        /// the configuration to the project's product for the duration of the conversion
        /// </summary>
        private static DisposableHandle BeforeConvertProjectDatabase()
        {
            // Cleared before any check, so messages from an earlier conversion cannot be mixed
            // with this one's, even when a check below throws.
            ProjectConversionMessageStore.Clear();
            DisposableHandle handle = null;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ProjectAll"))
            {
                using (IBelridorDataReader reader = provider.ExecuteReader())
                {
                    GulliverApplicationId? applicationId = null;
                    ProductType dbProductType = ProductType.Unknown;

                    // Only the first row is read. If the column is missing or there is no row, the
                    // type becomes ProductType.Gulliver when the running software passes
                    // IsQuantumProduct, and otherwise stays Unknown.
                    if (reader.ColumnExists("ProductType") && reader.Read())
                    {
                        dbProductType = (ProductType)reader.GetByte("ProductType");
                    }
                    else if (ProductTypeExtensionMethods.IsQuantumProduct(GulliverConfiguration.Instance.ProductType))
                    {
                        dbProductType = ProductType.Gulliver;
                    }

                    // Chooses the application id the conversion runs under. RadioRA2 and
                    // QuantumResi share one id. Any type not listed, Unknown included, leaves
                    // applicationId null, so the configuration is not switched later.
                    switch (dbProductType)
                    {
                        case ProductType.StandaloneQS:
                            applicationId = GulliverApplicationId.StandaloneQS;
                            break;
                        case ProductType.RadioRA2:
                        case ProductType.QuantumResi:
                            applicationId = GulliverApplicationId.QuantumResi;
                            break;
                        case ProductType.Gulliver:
                            applicationId = GulliverApplicationId.DesignAndSetup;
                            break;
                        case ProductType.Quantum:
                            applicationId = GulliverApplicationId.MergedQuantum;
                            break;
                        case ProductType.MyRoom:
                            applicationId = GulliverApplicationId.MyRoom;
                            break;
                    }

                    ProductType softwareProductType = GulliverConfiguration.Instance.ProductType;

                    // Checks only when both types are known and differ. Two exceptions pass: a
                    // ProductType.Gulliver project always suits software that passes
                    // IsQuantumProduct, and ProductType.MyRoom software accepts any project whose
                    // database version passes IsDBVersionSupportedForMyRoom.
                    if (dbProductType != default(ProductType)
                        && softwareProductType != default(ProductType)
                        && !(dbProductType == ProductType.Gulliver && ProductTypeExtensionMethods.IsQuantumProduct(softwareProductType))
                        && !softwareProductType.Equals(dbProductType)
                        && !(DatabaseVersionExtensionMethods.IsDBVersionSupportedForMyRoom(CurrentProjectVersion.DBVersion) && softwareProductType == ProductType.MyRoom))
                    {
                        string message = string.Empty;

                        // This mismatch may still convert. It fails only when the current or
                        // original project version is below MinQVersionForLDConversion, or when
                        // the user lacks the channel access; otherwise message stays empty and
                        // conversion runs under the project's product.
                        if (ProductTypeExtensionMethods.IsQuantumProduct(dbProductType) && ProductTypeExtensionMethods.IsStandAloneProduct(softwareProductType))
                        {
                            if (CurrentProjectVersion.GUIVersion < DatabaseVersionExtensionMethods.MinQVersionForLDConversion
                                || CurrentProjectOriginalVersion.GUIVersion < DatabaseVersionExtensionMethods.MinQVersionForLDConversion)
                            {
                                message = BelridorI18NReader.GetReader().GetInstance().GetString(
                                    I18NStringKey.MessageQuantumProjectVersionTooOldForConversion,
                                    new object[] { DatabaseVersionExtensionMethods.MinQVersionForLDConversion.ToString() });
                            }
                            else if (!ChannelTypesExtensionMethods.HasMyRoomOrQuantumChannelAccess(UserManager.Instance.GetCurrentUser().ChannelTypes))
                            {
                                message = BelridorI18NReader.GetReader().GetInstance().GetString(
                                    I18NStringKey.MessageNoChannelAccessForQuantumProjectConversion, (CultureInfo)null);
                            }
                        }
                        else
                        {
                            // Every other mismatch fails, and the message names the project's
                            // product by its I18NInformationAttribute text.
                            message = BelridorI18NReader.GetReader().GetInstance().GetString(
                                I18NStringKey.MessageProjectCreatedWithDifferentProduct,
                                new object[] { BelridorEnum.GetValueString(dbProductType, typeof(I18NInformationAttribute), (CultureInfo)null) });
                        }

                        // An empty message means the mismatch is allowed. The Warning exception is
                        // thrown before the configuration is changed, so nothing needs restoring.
                        if (!string.IsNullOrEmpty(message))
                        {
                            throw new BelridorUnsupportedDatabaseException(message, ExceptionSeverity.Warning);
                        }
                    }

                    // Stays zero when the column is absent or NULL, and IsSanctionedState then
                    // decides for that zero value.
                    uint selectedStateId = 0;
                    if (reader.ColumnExists("SelectedStateID") && reader.GetUInt32("SelectedStateID").HasValue)
                    {
                        selectedStateId = reader.GetUInt32("SelectedStateID").Value;
                    }

                    // Runs after the product checks, so a project that fails both reports only the
                    // product message.
                    if (LocationUtility.IsSanctionedState(selectedStateId))
                    {
                        throw new BelridorUnsupportedDatabaseException(
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MessageProjectInSanctionedState, (CultureInfo)null),
                            ExceptionSeverity.Warning);
                    }

                    if (applicationId.HasValue)
                    {
                        // Captures the configuration's current product type and application id
                        // before the two lines below overwrite them. On disposal they are passed
                        // back to AfterConvertProjectDatabase together with dbProductType.
                        handle = DisposableHandle.Create<ProductType, GulliverApplicationId, ProductType>(
                            AfterConvertProjectDatabase,
                            GulliverConfiguration.Instance.ProductType,
                            GulliverConfiguration.Instance.CurrentApplicationId,
                            dbProductType);
                        GulliverConfiguration.Instance.SetProductType(dbProductType);
                        GulliverConfiguration.Instance.CurrentApplicationId = applicationId.Value;
                    }
                }
            }

            // When no application id was mapped, a handle without a callback is returned, so the
            // caller's using block always has something to dispose.
            if (handle == null)
            {
                handle = new DisposableHandle(null);
            }

            return handle;
        }

        /// <summary>
        /// Restores the software's product configuration and runs the post conversion callbacks
        /// once the project is at the software's database version
        /// </summary>
        private static void AfterConvertProjectDatabase(ProductType softwareProductType, GulliverApplicationId softwareApplicationId, ProductType dbProductType)
        {
            // The software's configuration is restored first, so the callbacks below run under the
            // software's product while still receiving the project's dbProductType.
            GulliverConfiguration.Instance.SetProductType(softwareProductType);
            GulliverConfiguration.Instance.CurrentApplicationId = softwareApplicationId;

            // Callbacks run only when the project now has the software's database version. A
            // conversion that stopped short, or one that targeted a lower version, leaves them
            // out.
            if (CurrentProjectVersion.DBVersion.Equals(CurrentSoftwareVersion.DBVersion))
            {
                if (BeforePostConversionCallbacks != null)
                {
                    BeforePostConversionCallbacks(null, EventArgs.Empty);
                }

                ProjectDatabaseConverter.RunPostConversionCallbacks(softwareApplicationId, dbProductType, OnPostConversionStepDone);
            }
        }

        /// <summary>
        /// Passes the converter's progress callback on to the static OnPostConversionStepCompleted
        /// event, with the counts unchanged.
        /// </summary>
        private static void OnPostConversionStepDone(int completeSteps, int totalSteps)
        {
            if (OnPostConversionStepCompleted != null)
            {
                OnPostConversionStepCompleted(completeSteps, totalSteps);
            }
        }

        #endregion Private Methods
    }
}
