/*
 * Pairs a GUI version with a database version and a product type so the three can be compared as
 * one value. One public constructor looks up the GUI version for a given database version through
 * a reference-info query; the other takes both versions directly. Both chain to the private
 * constructor, which starts from invalid versions. Validity rests on the database version alone,
 * while equality uses all three values. The ordering operators compare database versions first and
 * fall back to GUI versions only when the database versions are equal.
 */
using System;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Encapsulates the Application/GUI version and Database version
    /// </summary>
    public class ApplicationVersion
    {
        /// <summary>
        /// Keeps the invalid sentinel when the reference-info lookup returns no row.
        /// </summary>
        private readonly DatabaseVersion guiVersion;
        private readonly DatabaseVersion dbVersion;
        /// <summary>
        /// Left at the enum default for InvalidApplicationVersion, since the private constructor
        /// never assigns it.
        /// </summary>
        private readonly ProductType productType;
        /// <summary>
        /// Set to Invalid by the sentinel instance, and by the three-argument constructor when
        /// either version is invalid; the lookup constructor leaves it at None.
        /// </summary>
        private readonly SpecialProcessingFlags specialProcessingFlags;

        /// <summary>
        /// Shared starting point for every constructor. Both versions begin as the invalid
        /// sentinel, so a path that skips assigning one still holds a defined DatabaseVersion.
        /// </summary>
        private ApplicationVersion(SpecialProcessingFlags specialProcessingFlags)
        {
            //See:
            //https://stackoverflow.com/questions/5989016/is-it-bad-practice-to-call-an-overridable-virtual-method-from-a-class-constructo/5989066#comment24058872_5989066
            //I hope not because many apps will use virtually the same constructors and it's kind of bad to always call this from every constructor so instead I pulled this out.
            this.specialProcessingFlags = specialProcessingFlags;

            this.dbVersion = DatabaseVersion.InvalidDatabaseVersion;
            this.guiVersion = DatabaseVersion.InvalidDatabaseVersion;
        }

        /// <summary>
        /// Represents an invalid application version.
        /// </summary>
        public static readonly ApplicationVersion InvalidApplicationVersion = new(SpecialProcessingFlags.Invalid);

        /// <summary>
        /// Provides some high-level information about what this class should be doing - specifically whether to use a basic processing mode or start doing something a little more handled
        /// differently in certain methods.
        /// </summary>
        [Flags]
        private enum SpecialProcessingFlags
        {
            /// <summary>
            /// Declared as flags so values can be combined; None means ordinary processing.
            /// </summary>
            None = 0,
            /// <summary>
            /// Marks the sentinel instance and any instance built from an invalid version.
            /// </summary>
            Invalid = 0x1
        }

        /// <summary>
        /// Constructs an application version object based off of a dbVersion, and determine the GUI version by looking up the corresponding one in the reference info Database.
        /// </summary>
        /// <param name="databaseVersion"></param>
        public ApplicationVersion(DatabaseVersion databaseVersion) : this(SpecialProcessingFlags.None)
        {
            // The product type comes from the global configuration rather than from the caller, so
            // the GUI version found depends on which product is running.
            this.dbVersion = databaseVersion;
            this.productType = GulliverConfiguration.Instance.ProductType;
            using IDBProvider provider = DataAccessManager.NewReferenceInfoProvider("sel_ProdVerByTypeAndDBVer", true);
            // The parameters identify the row: the product as its integer enum value plus the
            // major, minor and release parts of the database version.
            provider.Add("@ProductInfoID", (int)this.productType);
            provider.Add("@DBMajorVersion", databaseVersion.MajorVersion);
            provider.Add("@DBMinorVersion", databaseVersion.MinorVersion);
            provider.Add("@DBReleaseVersion", databaseVersion.ReleaseVersion);

            var dataAccess = provider.ExecuteReader();
            // Only the first row is read; if the query matches several rows, the later ones are
            // ignored.
            if (dataAccess.Read())
            {
                // Major and minor are read as bytes and release as a non-null 16-bit value,
                // matching the three parts the DatabaseVersion constructor takes.
                this.guiVersion = new DatabaseVersion(dataAccess.GetByte("MajorVersion"), dataAccess.GetByte("MinorVersion"), dataAccess.GetNotNullUInt16("ReleaseVersion"));
            }
            else
            {
                // With no matching row the GUI version stays invalid, so ToString reports the
                // failure text, while IsValid can still be true because it looks only at the
                // database version.
                this.guiVersion = DatabaseVersion.InvalidDatabaseVersion;
            }
        }

        /// <summary>
        /// Constructs the application version object based with a database version, the current gui version,  and ProductType
        /// </summary>
        /// <param name="dbVersion"></param>
        /// <param name="guiVersion"></param>
        /// <param name="productType"></param>
        public ApplicationVersion(DatabaseVersion dbVersion, DatabaseVersion guiVersion, ProductType productType) : this(SpecialProcessingFlags.None)
        {
            this.dbVersion = dbVersion;
            this.guiVersion = guiVersion;
            this.productType = productType;
            // Recomputes the flags after the chained constructor has set None. Example: a valid
            // database version with an invalid GUI version yields Invalid.
            this.specialProcessingFlags = (dbVersion.IsValid && guiVersion.IsValid) ? SpecialProcessingFlags.None : SpecialProcessingFlags.Invalid;
        }

        /// <summary>
        /// Indicates whether this instance is a valid version.
        /// </summary>
        public bool IsValid => this.DBVersion is not null && this.DBVersion.IsValid;

        /// <summary>
        /// Gets the <see cref="DatabaseVersion"/> for the gui version stored in <see cref="guiVersion"/>
        /// </summary>
        public DatabaseVersion GUIVersion => guiVersion;

        /// <summary>
        /// Gets the <see cref="DatabaseVersion"/> for the database version stored in <see cref="dbVersion"/>
        /// </summary>
        public DatabaseVersion DBVersion => dbVersion;

        /// <summary>
        /// Gets the <see cref="ProductType"/> associated with this instance
        /// </summary>
        public ProductType VersionProductType => productType;

        /// <summary>
        /// Gets the GUIVersion as a string, it will return a blank string if it is not valid or null
        /// </summary>
        public string GUIVersionString
        {
            get
            {
                // A null GUI version gives an empty string, while an invalid but non-null one is
                // still formatted by its own ToString.
                if (guiVersion is null) return "";
                return guiVersion.ToString();
            }
        }

        /// <summary>
        /// Indicates if the object is equal to this one by comparing all the values
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object? obj)
        {
            // Null and any other type fail the pattern match and compare unequal.
            if (obj is not ApplicationVersion applicationInfo)
            {
                return false;
            }

            // Product type takes part in equality, so two instances with the same versions but
            // different products are not equal.
            return DBVersion.Equals(applicationInfo.DBVersion) && GUIVersion.Equals(applicationInfo.GUIVersion) && VersionProductType.Equals(applicationInfo.VersionProductType);
        }

        /// <summary>
        /// Generates a integer hashcode by combining the gui version integer hash codes and the dbversion integer hashcodes
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return HashCode.Combine(this.DBVersion, this.GUIVersion);
        }

        /// <summary>
        /// Returns a string for displaying the GUI Version
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Formatting needs both versions to be valid, unlike IsValid, which checks only the
            // database version.
            if (!this.DBVersion.IsValid || !this.GUIVersion.IsValid)
            {
                // Returns the localised failure text instead of formatting an invalid part.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FailedAppVersionString, (CultureInfo?)null);
            }

            // Shows the GUI version first, then the database version in square brackets, each
            // formatted by DatabaseVersion.ToString.
            return string.Format("{0} [{1}]", this.GUIVersion, this.DBVersion);
        }

        /// <summary>
        /// Uses the database versions to determine if this object is less than the input version.  If its equal, we use the GUI version to determine if its less or not.
        /// </summary>
        /// <param name="applicationVersion1"></param>
        /// <param name="applicationVersion2"></param>
        /// <returns></returns>
        public static bool operator <(ApplicationVersion applicationVersion1, ApplicationVersion applicationVersion2)
        {
            //null is equal to null
            if (applicationVersion1 is null && applicationVersion2 is null) return false;
            //placing a null here first, but if we are checking if its less, then its true meaning the left should be less than the right (we use the term left/right not first/second - we shouldn't care about order)
            if (applicationVersion1 is null && applicationVersion2 is not null) return true;
            //placing a null here after the previous check so we know applicationVersion1 won't be null here, but applicationVersion2 will be, return false otherwise we could throw an exception
            if (applicationVersion1 is not null && applicationVersion2 is null) return false;
            //Now we know both are valid
            //Technically we shouldn't fall back to sorting by GUIVersion if the database version doesn't match, but we don't have anything better right now, also we didn't originally
            //Do it this way. Rework this updated all the boolean operators
            if (Equals(applicationVersion1.DBVersion, applicationVersion2.DBVersion)) //Technically we shouldn't try to sort this way, we should only sort the database version, but shrug
            {
                // The static object.Equals above is also true when both DBVersion values are null,
                // so such a pair falls through to the GUI comparison. When the database versions
                // differ, the return below decides the result and the GUI versions are ignored
                // entirely.
                return applicationVersion1.GUIVersion < applicationVersion2.GUIVersion;
            }

            //otherwise true if the database version is less
            return applicationVersion1.DBVersion < applicationVersion2.DBVersion;
        }

        /// <summary>
        /// Uses database versions and then falls back to GUI versions
        /// </summary>
        /// <param name="applicationVersion1"></param>
        /// <param name="applicationVersion2"></param>
        /// <returns></returns>
        public static bool operator >(ApplicationVersion applicationVersion1, ApplicationVersion applicationVersion2)
        {
            //null is equal to null
            if (applicationVersion1 is null && applicationVersion2 is null) return false;
            //placing a null here first, but if we are checking if its less, then its true meaning the left should be less than the right (we use the term left/right not first/second - we shouldn't care about order)
            if (applicationVersion1 is null && applicationVersion2 is not null) return false;
            //placing a null here after the previous check so we know applicationVersion1 won't be null here, but applicationVersion2 will be, return true otherwise we could throw an exception
            if (applicationVersion1 is not null && applicationVersion2 is null) return true;
            //Now we know both are valid
            //Technically we shouldn't fall back to sorting by GUIVersion if the database version doesn't match, but we don't have anything better right now, also we didn't originally
            //Do it this way. Rework this updated all the boolean operators
            if (Equals(applicationVersion1.DBVersion, applicationVersion2.DBVersion)) //Technically we shouldn't try to sort this way, we should only sort the database version, but shrug
            {
                // Mirrors the less-than operator: only a tie on the database version lets the GUI
                // versions decide.
                return applicationVersion1.GUIVersion > applicationVersion2.GUIVersion;
            }

            //otherwise true if the database version is greater
            return applicationVersion1.DBVersion > applicationVersion2.DBVersion;
        }

        /// <summary>
        /// Uses database versions and then falls back to GUI versions
        /// </summary>
        /// <param name="applicationVersion1"></param>
        /// <param name="applicationVersion2"></param>
        /// <returns></returns>
        public static bool operator <=(ApplicationVersion applicationVersion1, ApplicationVersion applicationVersion2)
        {
            //null is equal to null
            if (applicationVersion1 is null && applicationVersion2 is null) return true;
            //placing a null here first, but if we are checking if its less, then its true meaning the left should be less than the right (we use the term left/right not first/second - we shouldn't care about order)
            if (applicationVersion1 is null && applicationVersion2 is not null) return true;
            //placing a null here after the previous check so we know applicationVersion1 won't be null here, but applicationVersion2 will be, return false otherwise we could throw an exception
            if (applicationVersion1 is not null && applicationVersion2 is null) return false;
            //Now we know both are valid
            //Technically we shouldn't fall back to sorting by GUIVersion if the database version doesn't match, but we don't have anything better right now, also we didn't originally
            //Do it this way. Rework this updated all the boolean operators
            if (Equals(applicationVersion1.DBVersion, applicationVersion2.DBVersion)) //Technically we shouldn't try to sort this way, we should only sort the database version, but shrug
            {
                // With equal database versions the result follows the GUI versions' <=, so two
                // instances that match in both versions return true.
                return applicationVersion1.GUIVersion <= applicationVersion2.GUIVersion;
            }

            //otherwise true if the database version is less
            return applicationVersion1.DBVersion <= applicationVersion2.DBVersion;
        }

        /// <summary>
        /// Uses database versions and then falls back to gui version
        /// </summary>
        /// <param name="applicationVersion1"></param>
        /// <param name="applicationVersion2"></param>
        /// <returns></returns>
        public static bool operator >=(ApplicationVersion applicationVersion1, ApplicationVersion applicationVersion2)
        {
            //null is equal to null
            if (applicationVersion1 is null && applicationVersion2 is null) return true;
            //placing a null here first, but if we are checking if its less, then its true meaning the left should be less than the right (we use the term left/right not first/second - we shouldn't care about order)
            if (applicationVersion1 is null && applicationVersion2 is not null) return false;
            //placing a null here after the previous check so we know applicationVersion1 won't be null here, but applicationVersion2 will be, return false otherwise we could throw an exception
            if (applicationVersion1 is not null && applicationVersion2 is null) return true;
            //Now we know both are valid
            //Technically we shouldn't fall back to sorting by GUIVersion if the database version doesn't match, but we don't have anything better right now, also we didn't originally
            //Do it this way. Rework this updated all the boolean operators
            if (Equals(applicationVersion1.DBVersion, applicationVersion2.DBVersion)) //Technically we shouldn't try to sort this way, we should only sort the database version, but shrug
            {
                // Same ordering rule as the other operators, applied with >=; together with <=,
                // this means equal database and GUI versions satisfy both operators.
                return applicationVersion1.GUIVersion >= applicationVersion2.GUIVersion;
            }

            //otherwise true if the database version is greater
            return applicationVersion1.DBVersion >= applicationVersion2.DBVersion;
        }
    }
}
