/*
 * Base for converters that bring a stored database up to the schema version of the running tool
 * through a chain of registered steps, each keyed by the version it starts from. Derived classes
 * fill the chain in PopulateConversionData and the callbacks in PopulatePostCallbacks; both run
 * lazily, the first time their property is read. The CalculateIsConversionNecessary overloads turn
 * a source and a target ApplicationVersion into a comparison result plus an isConvertible flag,
 * checking database versions first and GUI versions only on a tie.
 * ValidateConversionInformationDictionary checks that the registered steps form one unbroken
 * forward chain ending at the provider's assembly database version.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Encapsulates methods for converting the database between different schema versions.
    /// </summary>
    public abstract class ConverterBase
    {
        #region Private Fields

        /// <summary>
        /// Null until first read through ConversionData. It is keyed by each step's starting
        /// version, so at most one step can leave any given version.
        /// </summary>
        private Dictionary<DatabaseVersion, DatabaseConversionInformation>? conversionData;

        /// <summary>
        /// List of postConversionCallbacks associated with this converter.
        /// </summary>
        private List<PostConversionCallbackInfo>? postConversionCallbacks;

        private CancellationToken convertToken;
        #endregion

        #region Abstract Methods

        /// <summary>
        /// Gets the earliest database version that can be converted. The starting point for conversions.
        /// </summary>
        protected abstract DatabaseVersion EarliestConvertibleVersion { get; }

        /// <summary>
        /// Holds a reference to the version provider associated with this type of conversion.
        /// </summary>
        protected abstract IVersionProvider VersionProvider { get; }

        /// <summary>
        /// Populates the convert sequence.
        /// </summary>
        protected abstract void PopulateConversionData();

        /// <summary>
        /// Performs the database conversion to the latest version.
        /// </summary>
        /// <param name="fromVersion">From version.</param>
        /// <param name="toVersion">To version.</param>
        public abstract void RunConversion(DatabaseVersion fromVersion, DatabaseVersion toVersion);

        /// <summary>
        /// Writes the specified application version.
        /// </summary>
        /// <param name="applicationVersion">The application version.</param>
        public abstract void WriteVersion(ApplicationVersion applicationVersion);
        #endregion

        #region Protected Properties

        /// <summary>
        /// The information on what to do for every database version step up to the latest tool database version. The dictionary is empty if no Convert behavior has been defined. 
        /// </summary>
        protected Dictionary<DatabaseVersion, DatabaseConversionInformation> ConversionData
        {
            get
            {
                if (this.conversionData is null)
                {
                    // The empty dictionary is assigned before PopulateConversionData runs.
                    // AddConversionData calls made from it therefore re-enter this getter, find
                    // the field already set and add to it instead of recursing.
                    this.conversionData = [];
                    this.PopulateConversionData();
                }

                return this.conversionData!;
            }
        }

        /// <summary>
        /// The Post Conversion Callback data associated with this converter. An empty list indicates no callback is defined.
        /// </summary>
        protected List<PostConversionCallbackInfo> PostConversionCallbacks
        {
            get
            {
                if (this.postConversionCallbacks is null)
                {
                    // Same order as in ConversionData: the list exists before
                    // PopulatePostCallbacks runs. AddPostConversionCallback depends on this
                    // because it writes to the field directly.
                    this.postConversionCallbacks = [];
                    this.PopulatePostCallbacks();
                }

                return this.postConversionCallbacks;
            }
        }

        /// <summary>
        /// Gets the application/tool version for the tool corresponding to the conversion
        /// </summary>
        public ApplicationVersion CurrentSoftwareVersion
        {
            get
            {
                // Read from the provider on every access rather than cached, so it always reflects
                // what the version provider reports at that moment.
                return this.VersionProvider.CurrentSoftwareVersion;
            }
        }

        /// <summary>
        /// Gets the application/tool database version for the tool corresponding to the conversion
        /// </summary>
        public ApplicationVersion CurrentDatabaseVersion
        {
            get
            {
                // Same forwarding, for the version of the database currently open.
                return this.VersionProvider.CurrentDatabaseVersion;
            }
        }

        /// <summary>
        /// Gets or sets the convert token.
        /// </summary>
        /// <value>
        /// The convert token.
        /// </value>
        public CancellationToken ConvertToken
        {
            get
            {
                return convertToken;
            }

            set
            {
                convertToken = value;
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Adds a conversion method to be used by the converter
        /// </summary>
        /// <param name="fromVersion">The current database version thats been deserialized into the DB file.</param>
        /// <param name="toVersion">The database version this function will convert to.</param>
        /// <param name="conversionMethod">The conversion method to add.</param>
        /// <param name="numberOfSteps">The number of steps in this conversion method.</param>
        protected void AddConversionData(DatabaseVersion fromVersion, DatabaseVersion toVersion, System.Action<IDBConversionInformation> conversionMethod, int numberOfSteps)
        {
            // Dictionary.Add throws ArgumentException when a step from the same version is already
            // registered, so a duplicate start version fails while the steps are being populated.
            this.ConversionData.Add(fromVersion, new DatabaseConversionInformation(fromVersion, toVersion, conversionMethod, numberOfSteps));
        }

        /// <summary>
        /// Adds a conversion method to be used by the converter.
        /// </summary>
        /// <param name="fromVersion">The current database version thats been deserialized into the DB file.</param>
        /// <param name="toVersion">The database version this function will convert to.</param>
        /// <param name="conversionMethod">The conversion method to add.</param>
        /// <param name="StepCountMethod">The method to calculate the number of steps in this conversion method.</param>
        protected void AddConversionData(DatabaseVersion fromVersion, DatabaseVersion toVersion, System.Action<IDBConversionInformation> conversionMethod, System.Func<IDBConversionInformation, int> StepCountMethod)
        {
            // Keyed the same way as the fixed-count overload; here the number of steps is computed
            // later from the conversion information by StepCountMethod.
            this.ConversionData.Add(fromVersion, new DatabaseConversionInformation(fromVersion, toVersion, conversionMethod, StepCountMethod));
        }

        /// <summary>
        /// Adds a conversion method to be used by the converter
        /// </summary>
        /// <param name="fromVersion">The current database version thats been deserialized into the DB file.</param>
        /// <param name="toVersion">The database version this function will convert to.</param>
        /// <param name="conversionMethod">The conversion method to add.</param>
        /// <param name="numberOfSteps">The number of steps in this conversion method.</param>
        protected void AddConversionData(DatabaseVersion fromVersion, DatabaseVersion toVersion, System.Action<System.Xml.XmlDocument> conversionMethod, int numberOfSteps)
        {
            // This overload registers a step that works on an XmlDocument instead of an
            // IDBConversionInformation.
            this.ConversionData.Add(fromVersion, new DatabaseConversionInformation(fromVersion, toVersion, conversionMethod, numberOfSteps));
        }

        /// <summary>
        /// Calculates the database version comparison result.
        /// </summary>
        /// <param name="databaseVersionText">The source version.</param>
        /// <param name="softwareVersionText">The target version.</param>
        /// <param name="isConvertible">Whether the conversion is necessary</param>
        /// <param name="databasePath">If it is not null then will take current version from specified path.</param>
        /// <returns>The <see cref="DatabaseVersionManager.VersionComparisonResult"/>.</returns>
        protected DatabaseVersionManager.VersionComparisonResult CalculateIsConversionNecessary(out string databaseVersionText, out string softwareVersionText, out bool isConvertible, string databasePath = "")
        {
            // Delegates to the ApplicationVersion overload and reduces its results to text. Only
            // database versions are rendered, so a result decided by the GUI versions shows two
            // identical strings.
            DatabaseVersionManager.VersionComparisonResult result = this.CalculateIsConversionNecessary(out ApplicationVersion sourceApplicationVersion, out ApplicationVersion targetApplicationVersion, out isConvertible, databasePath);
            databaseVersionText = sourceApplicationVersion.DBVersion.ToString();
            softwareVersionText = targetApplicationVersion.DBVersion.ToString();
            return result;
        }

        protected DatabaseVersionManager.VersionComparisonResult CalculateIsConversionNecessary(out ApplicationVersion sourceApplicationVersion, out ApplicationVersion targetApplicationVersion, out bool isConvertible, string databasePath = "")
        {
            // A null or empty path means the database currently open, as reported by the version
            // provider; otherwise the version is read from the file at that path.
            if (string.IsNullOrEmpty(databasePath))
            {
                sourceApplicationVersion = this.VersionProvider.CurrentDatabaseVersion;
            }
            else
            {
                sourceApplicationVersion = this.VersionProvider.GetVersion(databasePath);
            }

            // The target is always the running tool's software version, not the version of the
            // database currently open.
            targetApplicationVersion = this.CurrentSoftwareVersion;

            return this.CalculateIsConversionNecessary(sourceApplicationVersion, targetApplicationVersion, out isConvertible);
        }

        protected DatabaseVersionManager.VersionComparisonResult CalculateIsConversionNecessary(ApplicationVersion sourceApplicationVersion, ApplicationVersion targetApplicationVersion, out bool isConvertible)
        {
            // Substituting the shared sentinel means the database comparison below returns Unknown
            // whenever either side was invalid, whatever the original instance held.
            if (sourceApplicationVersion.DBVersion is null || !sourceApplicationVersion.IsValid)
            {
                //make sure its a valid version and someone isnt passing in null
                sourceApplicationVersion = ApplicationVersion.InvalidApplicationVersion;
            }

            if (targetApplicationVersion.DBVersion is null || !targetApplicationVersion.IsValid)
            {
                //make sure its a valid version and someone isnt passing in null
                targetApplicationVersion = ApplicationVersion.InvalidApplicationVersion;
            }

            DatabaseVersionManager.VersionComparisonResult result = this.CalculateDatabaseVersionComparisonResult(sourceApplicationVersion, targetApplicationVersion, out isConvertible);
            // Only a tie on the database version reaches the GUI comparison, which overwrites both
            // the result and isConvertible. So equal database versions with a lower source GUI
            // version report GUIVersionLower with isConvertible true, even when no step starts at
            // that database version.
            if (result is DatabaseVersionManager.VersionComparisonResult.DatabaseVersionSame) //if the database version is the same, we can check the GUI versions to determine what to do
            {
                result = this.CalculateGUIVersionComparisonResult(sourceApplicationVersion, targetApplicationVersion, out isConvertible);
            }

            return result;
        }

        /// <summary>
        /// Calculates the GUI version comparison result.
        /// </summary>
        /// <param name="sourceApplicationVersion"></param>
        /// <param name="targetApplicationVersion"></param>
        /// <param name="isConvertible"></param>
        /// <returns></returns>
        protected DatabaseVersionManager.VersionComparisonResult CalculateGUIVersionComparisonResult(ApplicationVersion sourceApplicationVersion, ApplicationVersion targetApplicationVersion, out bool isConvertible)
        {
            // Unknown and false remain when none of the three GUI comparisons holds for the pair.
            DatabaseVersionManager.VersionComparisonResult result = DatabaseVersionManager.VersionComparisonResult.Unknown;
            isConvertible = false;

            if (sourceApplicationVersion.GUIVersion > targetApplicationVersion.GUIVersion)
            {
                //the GUI version is higher
                result = DatabaseVersionManager.VersionComparisonResult.GUIVersionHigher;
            }
            else if (sourceApplicationVersion.GUIVersion.Equals(targetApplicationVersion.GUIVersion))
            {
                //they're the same
                result = DatabaseVersionManager.VersionComparisonResult.GUIVersionSame;
            }
            else if (sourceApplicationVersion.GUIVersion < targetApplicationVersion.GUIVersion)
            {
                //the GUI version is lower
                result = DatabaseVersionManager.VersionComparisonResult.GUIVersionLower;
                // Only a lower source GUI version counts as convertible; a same or higher one
                // leaves the flag false.
                isConvertible = true;
            }

            return result;
        }

        /// <summary>
        /// Determines wether a DB conversion should occur.
        /// </summary>
        /// <param name="sourceApplicationVersion"></param>
        /// <param name="targetApplicationVersion"></param>
        /// <param name="isConvertible"></param>
        /// <returns></returns>
        private DatabaseVersionManager.VersionComparisonResult CalculateDatabaseVersionComparisonResult(ApplicationVersion sourceApplicationVersion, ApplicationVersion targetApplicationVersion, out bool isConvertible)
        {
            // Reading Keys goes through the ConversionData getter, so this may be the call that
            // first populates the steps.
            ICollection<DatabaseVersion> keys = this.ConversionData.Keys;

            if (!sourceApplicationVersion.IsValid || !targetApplicationVersion.IsValid)
            {
                //If either version is invalid then we don't have valid information to compare

                isConvertible = sourceApplicationVersion.DBVersion is not null && keys.Contains(sourceApplicationVersion.DBVersion);
                // Unknown is returned whenever either side is invalid, even though isConvertible
                // above may be true if the source database version has a registered step.
                return DatabaseVersionManager.VersionComparisonResult.Unknown;
            }
            else
            {
                // Set before the comparison, so it reflects only whether a step starts at the
                // source database version; a source higher than the target can still report true.
                // Example: a source at a version with a registered step and a target one step
                // later gives DatabaseVersionLower with true.
                isConvertible = keys.Contains(sourceApplicationVersion.DBVersion);

                if (sourceApplicationVersion.DBVersion > targetApplicationVersion.DBVersion)
                {
                    //DB version is higher
                    return DatabaseVersionManager.VersionComparisonResult.DatabaseVersionHigher;
                }
                else if (sourceApplicationVersion.DBVersion.Equals(targetApplicationVersion.DBVersion))
                {
                    //they're the same
                    return DatabaseVersionManager.VersionComparisonResult.DatabaseVersionSame;
                }

                //if they're not the same or higher then they must be lower
                return DatabaseVersionManager.VersionComparisonResult.DatabaseVersionLower;
            }
        }

        /// <summary>
        /// Adds the post conversion callback.
        /// </summary>
        /// <param name="fullAssemblyName">Full name of the assembly.</param>
        /// <param name="fullClassName">Full name of the class.</param>
        /// <param name="methodName">Name of the method.</param>
        protected void AddPostConversionCallback(string fullAssemblyName, string fullClassName, string methodName)
        {
            // Writes to the field rather than the property, so it relies on the
            // PostConversionCallbacks getter having created the list. Calls made from
            // PopulatePostCallbacks meet this because the getter assigns the list before invoking
            // it.
            postConversionCallbacks!.Add(new PostConversionCallbackInfo(fullAssemblyName, fullClassName, methodName));
        }

        /// <summary>
        /// Empty callback overriden by inheritors.
        /// </summary>
        protected virtual void PopulatePostCallbacks()
        {
        }

        #endregion

        #region Internal methods
        /// <summary>
        /// Validates the conversion information dictionary.
        /// </summary>
        /// <returns>true if the validation has passed</returns>
        /// <exception cref="System.Exception">
        /// There is no Conversion method information.
        /// or
        /// Latest DatabaseVersion not defined.
        /// or
        /// Converter's Latest DatabaseVersion is invalid.
        /// or
        /// There is an undefined conversion step
        /// or
        /// ConversionStep "+ current + " does not have a conversion method defined.
        /// or
        /// The step " + current + " transitions to step that is earlier in the order. The latest DB version is not valid.
        /// </exception>
        internal bool ValidateConversionInformationDictionary()
        {
            // The provider's assembly database version is the version at which the chain of steps
            // must end.
            DatabaseVersion latestDBVersion = this.VersionProvider.AssemblyDatabaseVersion;

            if (this.ConversionData is null)
            {
                throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionMethodNotDefined));
            }

            // Having no registered steps counts as valid, and the latest-version checks below are
            // then skipped.
            if (this.ConversionData.Count is 0)
            {
                //There is no conversion defined.
                return true;
            }


            if (latestDBVersion is null)
            {
                throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionLatestVersionNotDefined)); //The latest DB version is not defined by the selected converter.
            }
            else if (!latestDBVersion.IsValid)
            {
                throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionLatestVersionInvalid)); //The latest DB version specified by the converter is invalid.
            }

            DatabaseVersion? firstStart = null;
            DatabaseVersion? lastEnd = null;
            foreach (DatabaseConversionInformation value in this.ConversionData.Values)
            {
                if (value is null)
                {
                    throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionStepUnDefined)); //There is an undefined conversion step.
                }

                // Each step must move strictly forward: a backward step and a step that keeps the
                // version both throw. This also guarantees that the chain walk below advances on
                // every pass.
                if (value.FromVersion > value.ToVersion)
                {
                    throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionMethodModifiesOlder, new object[] { value })); //The conversion step " + value.ToString() + " modifies an older DB version. This is not allowed.
                }
                else if (value.FromVersion.Equals(value.ToVersion))
                {
                    throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionStepDoesNotModifyVersion, new object[] { value })); //The conversion step " + value.ToString() + " does not modify the version. This is not allowed.
                }

                // firstStart tracks the lowest starting version and lastEnd the highest ending
                // version over all steps, whatever order the dictionary returns them in.
                if (firstStart is null || value.FromVersion < firstStart)
                {
                    firstStart = value.FromVersion;
                }

                if (lastEnd is null || value.ToVersion > lastEnd)
                {
                    lastEnd = value.ToVersion;
                }
            }

            // The highest end version must equal the latest version exactly; ending above it and
            // ending below it each throw with a different localised message.
            if (lastEnd > latestDBVersion)
            {
                throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionEndVersionMismatch, new object[] { lastEnd!, latestDBVersion })); //The DB conversion steps ends with " + lastEnd.ToString() + " but the latest DB version is defined as " + latestDBVersion.ToString() + ".
            }
            else if (lastEnd < latestDBVersion)
            {
                throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionEndVersionLessMismatch, new object[] { lastEnd!, latestDBVersion })); //The DB conversion steps ends with " + lastEnd.ToString() + " but the latest DB version is defined as " + latestDBVersion.ToString() + ".
            }

            int numberOfStepsBetweenVersions = 0;
            // Walks the chain from the lowest start version, following each step's ToVersion until
            // lastEnd. Reaching a version that no step leaves throws, and since no step ends
            // beyond lastEnd, the walk cannot run past it.
            for (DatabaseVersion current = firstStart!; !current.Equals(lastEnd);)
            {
                if (!this.ConversionData.ContainsKey(current))
                {
                    throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionStepUndefined, new object[] { current })); //There is an undefined conversion step " + current.ToString() + ".
                }
                else if (this.ConversionData[current] is null)
                {
                    throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionStepMissingMethod, new object[] { current })); //ConversionStep " + current.ToString() + " does not have a conversion method defined.
                }

                current = this.ConversionData[current].ToVersion;
                numberOfStepsBetweenVersions++;
            }


            // Counting the walked steps catches steps that lie off the main chain. Example: steps
            // from v1 to v2, v2 to v3 and v3 to v4, plus an extra step from v1b to v3 with v1b
            // between v1 and v2, pass every check above, but the walk from v1 covers 3 steps
            // against 4 registered, so this throws.
            if (numberOfStepsBetweenVersions != this.ConversionData.Count)
            {
                throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.ConversionStepConnectionMismatch, new object[] { numberOfStepsBetweenVersions, this.ConversionData.Count })); //The calculated number of steps between the first step and latest DB version is " + numberOfStepsBetweenVersions.ToString() + " but the number of steps specified is " + this.ConversionData.Count + "."
            }

            // Reaching this point means every registered step lies on the single chain from
            // firstStart to the latest version.
            return true;
        }

        #endregion
    }
}
