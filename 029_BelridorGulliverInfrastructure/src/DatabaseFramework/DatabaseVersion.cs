/*
 * Represents a database schema version as major.minor.release and orders versions by packing them
 * into one 32-bit number: major in the top byte, minor in the next byte, release in the low 16
 * bits. A shared invalid instance stands for an unusable version; it equals other invalid versions
 * and sorts below every valid one, while null sorts below both. Equals, GetHashCode and the four
 * comparison operators all work on the packed value, but == and != keep reference comparison
 * because they are not overloaded. The extension class defines fixed version thresholds and uses
 * these operators to decide whether a database can be extracted or converted.
 */
using System;
using System.Xml.Serialization;
using System.Globalization;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    [Serializable]
    public class DatabaseVersion
    {
        #region Static Fields and Static Properties

        /// <summary>
        /// Created with the Invalid flag through the private constructor, so its version parts and
        /// packed value all stay 0.
        /// </summary>
        public static readonly DatabaseVersion InvalidDatabaseVersion = new DatabaseVersion(SpecialProcessingFlags.Invalid);

        #endregion Static Fields and Static Properties

        #region Instance Fields

        private readonly byte majorVersion;
        private readonly byte minorVersion;
        private readonly ushort releaseVersion;
        private readonly SpecialProcessingFlags specialProcessingFlags;

        // We will typically be converting the various version numbers into tables that allow
        // selection based on version from within a SQL query.  To make the comparison of one
        // version against another more efficient, we group the version components into an 
        // unsigned 32-bit value.  Then, when we create the tables within the database, we 
        // create as many columns as we need to represent our maximum version spectrum; no
        // need to create an unnecessarily ungainly record.
        private readonly UInt32 versionAsUInt32;

        #endregion Instance Fields

        #region Constructors & destructor

        private DatabaseVersion(SpecialProcessingFlags specialProcessingFlags)
        {
            this.specialProcessingFlags = specialProcessingFlags;
        }

        /// <summary>
        /// Chains to the private constructor with None, so every version built through this public
        /// constructor is valid.
        /// </summary>
        public DatabaseVersion(byte majorVersion, byte minorVersion, ushort releaseVersion)
            : this(SpecialProcessingFlags.None)
        {
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.releaseVersion = releaseVersion;

            // Example: 1.20.77 packs to (1 << 24) + (20 << 16) + 77 = 16777216 + 1310720 + 77 =
            // 18088013; because each part has its own bit range, numeric order of the packed value
            // matches version order.
            versionAsUInt32 = (((UInt32) majorVersion) << 24) + (((UInt32) minorVersion) << 16) + releaseVersion;
        }

        #endregion Constructors & destructor

        #region Instance Properties

        /// <summary>
        /// Returns 0 for an invalid version, so invalid versions hash to 0 and rank lowest in
        /// IsCurrentVersionLessThanProcessorVersion.
        /// </summary>
        private UInt32 VersionAsUInt32
        {
            get
            {
                if (!IsValid)
                {
                    return 0;
                }

                return versionAsUInt32;
            }
        }

        public bool IsValid
        {
            get
            {
                // Invalid is a flag bit, so validity is tested with a mask rather than with
                // equality.
                return ((specialProcessingFlags & SpecialProcessingFlags.Invalid) == 0);
            }
        }

        public byte MajorVersion
        {
            get
            {
                return majorVersion;
            }
        }

        public byte MinorVersion
        {
            get
            {
                return minorVersion;
            }
        }

        public ushort ReleaseVersion
        {
            get
            {
                return releaseVersion;
            }
        }

        #endregion Instance Properties

        #region Instance Methods

        /// <summary>
        /// Two invalid versions are equal whatever their parts, and a valid version never equals an
        /// invalid one; otherwise the packed values decide, so separate instances of 1.56.34 are
        /// equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            DatabaseVersion otherVersion = obj as DatabaseVersion;

            if (otherVersion == null)
            {
                return false;
            }

            bool thisVersionValid = IsValid;
            bool objVersionValid = otherVersion.IsValid;

            if (!thisVersionValid && !objVersionValid)
            {
                return true;
            }
            else if (!thisVersionValid || !objVersionValid)
            {
                return false;
            }

            return VersionAsUInt32.Equals(otherVersion.VersionAsUInt32);
        }

        /// <summary>
        /// Finds the current version is less than processor version.
        /// </summary>
        /// <param name="obj">Processor version</param>
        /// <returns></returns>
        public bool IsCurrentVersionLessThanProcessorVersion(Object obj)
        {
            bool isCurrentVersionLessThanProcessorVersion = false;

            DatabaseVersion otherVersion = obj as DatabaseVersion;
            if (otherVersion != null)
            {
                isCurrentVersionLessThanProcessorVersion = VersionAsUInt32 < otherVersion.VersionAsUInt32;
            }
            return isCurrentVersionLessThanProcessorVersion;
        }

        /// <summary>
        /// Hashes the packed value, matching Equals, so equal versions share a hash and all invalid
        /// versions hash to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)VersionAsUInt32;
        }

        #endregion Instance Methods

        #region Static Operators

        /// <summary>
        /// Orders null below everything and an invalid version below every valid one; two nulls or
        /// two invalid versions are not less than each other. The null checks use reference ==,
        /// which is not overloaded here, so they do not call back into these operators.
        /// </summary>
        public static bool operator <(DatabaseVersion databaseVersion1, DatabaseVersion databaseVersion2)
        {
            if ((databaseVersion1 == null) && (databaseVersion2 == null))
            {
                return false;
            }
            if (databaseVersion1 == null)
            {
                return true;
            }
            if (databaseVersion2 == null)
            {
                return false;
            }

            bool databaseVersion1IsValid = databaseVersion1.IsValid;
            bool databaseVersion2IsValid = databaseVersion2.IsValid;

            if (!databaseVersion1IsValid && !databaseVersion2IsValid)
            {
                return false;
            }
            if (!databaseVersion1IsValid)
            {
                return true;
            }
            if (!databaseVersion2IsValid)
            {
                return false;
            }

            return databaseVersion1.VersionAsUInt32 < databaseVersion2.VersionAsUInt32;
        }

        /// <summary>
        /// Mirror of &lt;: a non-null side beats null and a valid side beats an invalid one, while
        /// sides of equal rank give false.
        /// </summary>
        public static bool operator >(DatabaseVersion databaseVersion1, DatabaseVersion databaseVersion2)
        {
            if ((databaseVersion1 == null) && (databaseVersion2 == null))
            {
                return false;
            }
            if (databaseVersion1 == null)
            {
                return false;
            }
            if (databaseVersion2 == null)
            {
                return true;
            }

            bool databaseVersion1IsValid = databaseVersion1.IsValid;
            bool databaseVersion2IsValid = databaseVersion2.IsValid;

            if (!databaseVersion1IsValid && !databaseVersion2IsValid)
            {
                return false;
            }
            if (!databaseVersion1IsValid)
            {
                return false;
            }
            if (!databaseVersion2IsValid)
            {
                return true;
            }

            return databaseVersion1.VersionAsUInt32 > databaseVersion2.VersionAsUInt32;
        }

        /// <summary>
        /// Same ranking as &lt;, but returns true when both sides rank the same, including two
        /// nulls or two invalid versions.
        /// </summary>
        public static bool operator <=(DatabaseVersion databaseVersion1, DatabaseVersion databaseVersion2)
        {
            if ((databaseVersion1 == null) && (databaseVersion2 == null))
            {
                return true;
            }
            if (databaseVersion1 == null)
            {
                return true;
            }
            if (databaseVersion2 == null)
            {
                return false;
            }

            bool databaseVersion1IsValid = databaseVersion1.IsValid;
            bool databaseVersion2IsValid = databaseVersion2.IsValid;

            if (!databaseVersion1IsValid && !databaseVersion2IsValid)
            {
                return true;
            }
            if (!databaseVersion1IsValid)
            {
                return true;
            }
            if (!databaseVersion2IsValid)
            {
                return false;
            }

            return databaseVersion1.VersionAsUInt32 <= databaseVersion2.VersionAsUInt32;
        }

        /// <summary>
        /// Same ranking as &gt;, but returns true for equal ranks; for example, an invalid version
        /// &gt;= null is true because any non-null value beats null.
        /// </summary>
        public static bool operator >=(DatabaseVersion databaseVersion1, DatabaseVersion databaseVersion2)
        {
            if ((databaseVersion1 == null) && (databaseVersion2 == null))
            {
                return true;
            }
            if (databaseVersion1 == null)
            {
                return false;
            }
            if (databaseVersion2 == null)
            {
                return true;
            }

            bool databaseVersion1IsValid = databaseVersion1.IsValid;
            bool databaseVersion2IsValid = databaseVersion2.IsValid;

            if (!databaseVersion1IsValid && !databaseVersion2IsValid)
            {
                return true;
            }
            if (!databaseVersion1IsValid)
            {
                return false;
            }
            if (!databaseVersion2IsValid)
            {
                return true;
            }

            return databaseVersion1.VersionAsUInt32 >= databaseVersion2.VersionAsUInt32;
        }

        #endregion Static Operators

        #region Static Methods

        /// <summary>
        /// Converts the object to a readable string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (!IsValid)
            {
                // The null culture is cast to CultureInfo so that the call resolves to that
                // GetString overload.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.INVALID_DEFAULT, (CultureInfo)null);
            }

            // Valid versions print as dotted numbers, for example 1.56.34.
            return string.Format("{0}.{1}.{2}", MajorVersion, MinorVersion, ReleaseVersion);
        }

        #endregion Static Methods

        #region Support types

        [Flags]
        private enum SpecialProcessingFlags
        {
            None = 0x00,
            Invalid = 0x01,
        }
        #endregion Support types
    }

    /// <summary>
    /// Holds fixed thresholds for extraction and conversion checks; each getter builds a new
    /// instance, which still compares correctly because comparisons use packed values rather than
    /// references.
    /// </summary>
    public static class DatabaseVersionExtensionMethods
    {
        /// <summary>
        /// Gets the minimum supported extraction gui version.
        /// The lowest supported extraction version to design version has to be mentioned
        /// </summary>
        /// <value>
        /// The minimum supported extraction gui version.
        /// </value>
        public static DatabaseVersion MinimumSupportedExtractionGUIVersion
        {
            get
            {
                return new DatabaseVersion(2, 0, 0);
            }
        }

        public static DatabaseVersion MinSupportedExtractionDBVersion
        {
            get
            {
                return new DatabaseVersion(1, 20, 77);
            }
        }

        public static DatabaseVersion MinQVersionForLDConversion
        {
            get
            {
                return new DatabaseVersion(3, 2, 0);
            }
        }

        public static DatabaseVersion MinVersionForMyRoomConversion
        {
            get
            {
                return new DatabaseVersion(1, 56, 34);
            }
        }

        public static DatabaseVersion MaxVersionForMyRoomConversion
        {
            get
            {
                return new DatabaseVersion(1, 57, 0);
            }
        }

        public static bool IsDBVersionSupportedForMyRoom(this DatabaseVersion databaseVersion)
        {
            // Half-open range from 1.56.34 up to but excluding 1.57.0 (packed 20447266 to
            // 20512768); for example, 1.56.99 passes and 1.57.0 fails, and a null or invalid
            // version fails the >= test.
            return (databaseVersion >= DatabaseVersionExtensionMethods.MinVersionForMyRoomConversion &&
            databaseVersion < DatabaseVersionExtensionMethods.MaxVersionForMyRoomConversion);
        }

        public static bool IsExtractionSupported(this DatabaseVersion databaseVersion)
        {
            // Strictly greater than 1.20.77, so 1.20.77 itself is rejected and 1.20.78 is
            // accepted; null and invalid versions are always rejected.
            return databaseVersion > MinSupportedExtractionDBVersion;
        }
    }
}
