/*
 * Drives database upgrades for a converter. Subclasses register version-to-version steps through
 * the fluent builder. Convert hands the source version, the target version and this converter to a
 * command-processing algorithm object that is created on first use. Both that algorithm object and
 * the conversion-information object (connection, transaction, script processor) are created once
 * and then reused, so every step and every post-conversion callback shares the same conversion
 * information. Version checks all end in CalculateIsConversionNecessary. After a conversion,
 * RunPostConversionCallbacks invokes the registered fix-up methods in order and reports progress
 * after each one.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Database conversion base
    /// </summary>
    public abstract class DatabaseConverterBase : ConverterBase
    {
        /// <summary>
        /// Version provider
        /// </summary>
        protected IVersionProvider versionProvider;
        /// <summary>
        /// Set to true by the builder's MarkAsLatestVersion; it starts false for every converter
        /// instance.
        /// </summary>
        private bool finalVersionSet = false;

        /// <summary>
        /// Sets the version provider - For internal framework use only.
        /// </summary>
        /// <param name="provider">Version provider object</param>
        internal void SetVersionProvider(IVersionProvider provider)
        {
            // Replaces any provider set earlier; a null argument is stored unchanged.
            versionProvider = provider;
        }

        /// <summary>
        /// Both caches start null and are filled on first access by DBConversionInformation and
        /// DatabaseConverterCommonAlgo. The abstract factory methods therefore run at most once per
        /// converter, unless they return null.
        /// </summary>
        private IDBConversionInformation dbConversionInformation = null;
        private IDatabaseConverterCommonAlgo databaseConverterAlgo = null;

        /// <summary>
        /// Generates the database conversion class - DB converters should implement this to initialize the required database class.
        /// </summary>
        /// <returns>IDBConversionInformation object</returns>
        protected abstract IDBConversionInformation GenerateDBConversionInformation();

        /// <summary>
        /// Creates a new instance of the command processor, if this is to be customized, otherwise defaults to the common implementation
        /// </summary>
        /// <returns></returns>
        protected abstract IDatabaseConverterCommonAlgo NewDatabaseConverterCommonAlgo();

        /// <summary>
        /// The Database Converter command processor object
        /// </summary>
        protected IDatabaseConverterCommonAlgo DatabaseConverterCommonAlgo
        {
            get
            {
                if (this.databaseConverterAlgo == null)
                {
                    this.databaseConverterAlgo = NewDatabaseConverterCommonAlgo();
                }

                return this.databaseConverterAlgo;
            }
        }


        /// <summary>
        /// Converts project database from source version to target version. DBConverter methods use this method usually.
        /// </summary>
        /// <param name="fromVersion">Source version</param>
        /// <param name="toVersion">Target version</param>
        protected void ConvertDatabase(DatabaseVersion fromVersion, DatabaseVersion toVersion)
        {
            // Passes the chosen versions to the common algorithm together with the registered
            // ConversionData, the shared conversion information and ConvertToken, so subclasses
            // only pick the two versions.
            this.DatabaseConverterCommonAlgo.ConvertDatabase(fromVersion, toVersion, ConversionData, DBConversionInformation, ConvertToken);
        }

        /// <summary>
        /// Empty conversion method to be used if only a DB-schema-version-bump is needed without any data conversion
        /// </summary>
        /// <param name="dbConversionInformation">DB Conversion Information Object</param>
        protected static void EmptyConversionRoutine(IDBConversionInformation dbConversionInformation) { }

        // Fluent API Builder below

        /// <summary>
        /// Converter fluent API start method for database conversions
        /// </summary>
        /// <param name="major">Database major number</param>
        /// <param name="minor">Database minor number</param>
        /// <returns></returns>
        protected FluentConversionBuilder AddConversionsForMinorVersion(byte major, byte minor)
        {
            // Each call returns a new builder whose release counter starts at 0, so the first To
            // in a chain always converts from release 0 of this major.minor.
            return new FluentConversionBuilder(this, major, minor);
        }

        protected DatabaseConverterBase()
            : base()
        { }


        /// <summary>
        /// Gets the application version from database.
        /// </summary>
        /// <param name="provider">db provider</param>
        /// <returns></returns>
        protected ApplicationVersion GetApplicationVersion(IDBProvider provider)
        {
            // Reading the version is delegated to the algorithm object; the provider is neither
            // opened nor disposed here.
            return this.DatabaseConverterCommonAlgo.GetApplicationVersion(provider);
        }
        
        /// <summary>
        /// Writes database version
        /// </summary>
        /// <param name="provider">db provider</param>
        /// <param name="applicationVersion">version to write</param>
        protected void WriteDatabaseVersion(IDBProvider provider, ApplicationVersion applicationVersion)
        {
            // Only the three database-version numbers are bound; the GUI version and product type
            // are not written here. The provider must already be set up for a command that takes
            // @MajorVersion, @MinorVersion and @ReleaseVersion, and the caller keeps ownership of
            // it.
            provider.Add("@MajorVersion", applicationVersion.DBVersion.MajorVersion);
            provider.Add("@MinorVersion", applicationVersion.DBVersion.MinorVersion);
            provider.Add("@ReleaseVersion", applicationVersion.DBVersion.ReleaseVersion);
            provider.ExecuteNonQuery();
        }
        /// <summary>
        /// Indicates whether the database is static
        /// </summary>
        internal virtual bool IsStaticDatabase
        {
            // Defaults to a non-static database; derived converters override this to return true.
            get { return false; }
        }

        /// <summary>
        /// Get DBConversion Information object
        /// </summary>
        internal IDBConversionInformation DBConversionInformation
        {
            get {
                // Generated on first access and then reused, so every step of one conversion sees
                // the same connection and transaction state.
                if (dbConversionInformation == null)
                    dbConversionInformation = GenerateDBConversionInformation();
                return dbConversionInformation; }
        }

        #region Actual Conversion

        /// <summary>
        /// This method should be implemented in all DB converter classes to parse the appropriate 
        /// conversion pattern and call the database conversion method with the correct source and target parameters.
        /// </summary>
        public virtual void Convert()
        {
            // Converts from the version recorded in the database to the version of the running
            // software.
            this.Convert(CurrentDatabaseVersion, CurrentSoftwareVersion);
        }

        /// <summary>
        /// This method is used to convert database explicitly.
        /// </summary>
        /// <param name="fromVersion">Source DB Version</param>
        /// <param name="toVersion">Target SW Version</param>
        public void Convert(ApplicationVersion fromVersion, ApplicationVersion toVersion)
        {
            // Null arguments fall back to the current versions, so Convert(null, null) behaves
            // like the parameterless Convert.
            fromVersion = fromVersion ?? CurrentDatabaseVersion;
            toVersion = toVersion ?? CurrentSoftwareVersion;
            
            this.DatabaseConverterCommonAlgo.Convert(fromVersion, toVersion, this);
        }
        /// <summary>
        /// Checks if database conversion is required
        /// </summary>
        /// <param name="databaseVersion">Database version</param>
        /// <param name="softwareVersion">Software version</param>
        /// <param name="isConvertible">Is project file GUI version exists</param>
        /// <param name="databasePath">Path of the database (.gul file) to be checked if different from the default active project file</param>
        public DatabaseVersionManager.VersionComparisonResult IsConversionNecessary(out string databaseVersion, out string softwareVersion, out bool isConvertible, string databasePath = "")
        {
            // Delegates unchanged to CalculateIsConversionNecessary, which fills the three out
            // values.
            return CalculateIsConversionNecessary(out databaseVersion, out softwareVersion, out isConvertible, databasePath);
        }

        /// <summary>
        /// Checks if database conversion is required for a mapped application
        /// </summary>
        /// <param name="mappedDatabaseVersionText">Database version</param>
        /// <param name="mappedsoftwareVersionText">Software version</param>
        /// <param name="isConvertible">Is project file GUI version exists</param>
        /// <param name="productType">Destination Product Type</param>
        public DatabaseVersionManager.VersionComparisonResult IsConversionNecessaryForMappedProduct(out string mappedDatabaseVersionText, out string mappedsoftwareVersionText, out bool isConvertible, ProductType productType)
        {
            // The target is always the running software's version, and its GUI version string is
            // reported back as the software text after the comparison.
            var targetApplicationVersion = this.CurrentSoftwareVersion;

            var toReturn = IsConversionNecessaryForMappedProduct(out mappedDatabaseVersionText, targetApplicationVersion, out isConvertible, productType);
            mappedsoftwareVersionText = targetApplicationVersion.GUIVersionString;
            return toReturn;
        }
        
        internal DatabaseVersionManager.VersionComparisonResult IsConversionNecessaryForMappedProduct(out string mappedDatabaseVersionText, ApplicationVersion targetApplicationVersion, out bool isConvertible, ProductType productType)
        {
            // The source is the version provider's current database version, and its GUI version
            // string becomes the database text.
            var sourceApplicationVersion = this.VersionProvider.CurrentDatabaseVersion;
            var toReturn = IsConversionNecessaryForMappedProduct(sourceApplicationVersion, targetApplicationVersion, out isConvertible, productType);
            mappedDatabaseVersionText = sourceApplicationVersion.GUIVersionString;
            return toReturn;
        }

        /// <summary>
        /// Works like the overload above, but the caller supplies the source version and the target
        /// is the current software version.
        /// </summary>
        internal DatabaseVersionManager.VersionComparisonResult IsConversionNecessaryForMappedProduct(ApplicationVersion sourceApplicationVersion, out string mappedsoftwareVersionText, out bool isConvertible, ProductType productType)
        {
            var targetApplicationVersion = this.CurrentSoftwareVersion;

            var toReturn = IsConversionNecessaryForMappedProduct(sourceApplicationVersion, targetApplicationVersion, out isConvertible, productType);
            mappedsoftwareVersionText = targetApplicationVersion.GUIVersionString;
            return toReturn;
        }

        /// <summary>
        /// This default ignores productType and compares only the source and target versions;
        /// derived converters can override it to take the product into account.
        /// </summary>
        internal virtual DatabaseVersionManager.VersionComparisonResult IsConversionNecessaryForMappedProduct(ApplicationVersion sourceApplicationVersion, ApplicationVersion targetApplicationVersion, out bool isConvertible, ProductType productType)
        {
            return CalculateIsConversionNecessary(sourceApplicationVersion, targetApplicationVersion, out isConvertible);
        }

        /// <summary>
        /// Write the current software version into version information in database
        /// </summary>
        public void WriteInitialVersionToDatabase()
        {
            // Stamps the running software version through the single-argument WriteVersion without
            // running any conversion step.
            this.WriteVersion(CurrentSoftwareVersion);
        }

        /// <summary>
        /// Run the post-conversion callback methods to enable GL objects to apply any post conversion fixing bugs
        /// assigned to them (e.g. assign default sensors for occupancy or daylighting if exists)
        /// </summary>
        /// <param name="dbProductType"></param>
        internal void RunPostConversionCallbacks(GulliverApplicationId softwareApplicationId, ProductType dbProductType, Action<int, int> onPostConversionStepDone = null)
        {
            // The counter is 1-based, so the progress callback receives (step, total); with nine
            // callbacks it is called with (1, 9) through (9, 9).
            var i = 0;
            // Callbacks run in list order. Each target method receives the application id, the
            // product type and the shared conversion information as its three arguments, in that
            // order.
            foreach (var postCallBackInfo in this.PostConversionCallbacks)
            {
                i++;

                //// Call the method
                ConversionUtilities.ExecuteConversionMethod(postCallBackInfo.FullAssemblyName, postCallBackInfo.FullClassName,
                                     postCallBackInfo.MethodName, new object[] { softwareApplicationId, dbProductType, this.DBConversionInformation });
                // The progress callback is optional and fires after each method returns, so an
                // exception from a callback method ends the loop before that step is reported.
                if (onPostConversionStepDone != null)
                {
                    onPostConversionStepDone.Invoke(i, this.PostConversionCallbacks.Count);
                }
            }
        }
        #endregion

        #region Abstract Methods

        /// <summary>
        /// Write version information into project
        /// </summary>
        /// <param name="applicationVersion">current software application version</param>
        internal abstract void WriteVersion(ApplicationVersion applicationVersion, VersionOperationTypes operationType);
        #endregion

        // FluentConversionBuilder can't be static as it needs to have a haven to carry the current release
        protected record FluentConversionBuilder(DatabaseConverterBase Worker, byte Major, byte Minor)
        {
            #region Instance Fields

            /// <summary>
            /// The release reached so far in this builder's chain. Each To uses it as the source
            /// release and then advances it, which is why the builder holds state and returns
            /// itself.
            /// </summary>
            private ushort currentRelease = 0;

            #endregion

            #region Public Methods

            /// <summary>
            /// Registers a schema-version bump only. With Major 1, Minor 5 and current release 2,
            /// To(3) registers 1.5.2 to 1.5.3 with the empty routine and a step count of 0.
            /// </summary>
            public FluentConversionBuilder To(ushort nextRelease)
            {
                var fromVersion = new DatabaseVersion(Major, Minor, this.currentRelease);
                var toVersion = new DatabaseVersion(Major, Minor, nextRelease);
                this.Worker.AddConversionData(fromVersion, toVersion, DatabaseConverterBase.EmptyConversionRoutine,
                    0);
                this.currentRelease = nextRelease;

                return this;
            }

            public FluentConversionBuilder To(ushort nextRelease, params string[] syncFiles)
            {
                // Unknown scope makes the scripts apply to every product type.
                return this.To(nextRelease, ProductType.Unknown, syncFiles);
            }

            public FluentConversionBuilder To(ushort nextRelease, ProductType upgradeScope, params string[] syncFiles)
            {
                // Builds the resource folder name for this release. Major 1, Minor 5 and
                // nextRelease 3 give UpgradeTo_1_05._03, and each script is looked up as an
                // embedded resource named by the conversion assembly namespace, that folder and
                // the file name.
                var syncPath = $"UpgradeTo_{Major}_{Minor:00}._{nextRelease:00}";
                var fromVersion = new DatabaseVersion(Major, Minor, this.currentRelease);
                var toVersion = new DatabaseVersion(Major, Minor, nextRelease);
                // The script work is deferred: the lambda runs only when the conversion algorithm
                // executes this step. The last argument registers the number of files as the step
                // count.
                this.Worker.AddConversionData(fromVersion, toVersion, sqlConversionInformation =>
                {
                    if (!string.IsNullOrWhiteSpace(syncPath))
                    {
                        if (syncFiles != null)
                        {
                            const string syncAssemblyName = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion";
                            foreach (var syncFile in syncFiles)
                            {
                                // Scripts scoped to a product run only when that product matches
                                // the configured one; Unknown scope runs for all products.
                                if (upgradeScope.IsAny(ProductType.Unknown, GulliverConfiguration.Instance.ProductType))
                                {
                                    ConversionUtilities.ExecuteResourceAsScript(sqlConversionInformation,
                                        $"{syncAssemblyName}.{syncPath}.{syncFile}");
                                }

                                // Progress is reported for every file, even one skipped by the
                                // scope check, so the reported steps match the count registered
                                // for this step.
                                DatabaseVersionManager.OnConversionStepCompletedInternal();
                            }
                        }
                    }
                }, syncFiles.Length
                        );

                this.currentRelease = nextRelease;

                return this;
            }

            /// <summary>
            /// Actions run in the given order against the shared conversion information, and their
            /// number is registered as the step count.
            /// </summary>
            public FluentConversionBuilder To(ushort nextRelease, params Action<IDBConversionInformation>[] convertActions)
            {
                var fromVersion = new DatabaseVersion(Major, Minor, this.currentRelease);
                var toVersion = new DatabaseVersion(Major, Minor, nextRelease);
                this.Worker.AddConversionData(fromVersion, toVersion,
                    sqlConversionInformation =>
                    {
                        foreach (var convertAction in convertActions)
                        {
                            convertAction(sqlConversionInformation);
                        }   
                    }, convertActions.Length);
                this.currentRelease = nextRelease;

                return this;
            }

            public void ThenBumpMinorVersion()
            {
                // Links the last registered release to release 0 of the next minor version with no
                // data change, for example 1.5.3 to 1.6.0. It returns nothing, so it ends the
                // chain.
                this.Worker.AddConversionData(
                    new DatabaseVersion(Major, Minor, this.currentRelease),
                    new DatabaseVersion(Major, (byte)(Minor + 1), 0),
                    DatabaseConverterBase.EmptyConversionRoutine, 0);
            }

            public void MarkAsLatestVersion()
            {
                // Only sets the flag on the owning converter; no conversion step is registered.
                this.Worker.finalVersionSet = true;
            }

            #endregion
        }
    }
}
