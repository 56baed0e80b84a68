/*
 * An attribute that records, on an enum field, which GulliverApplicationId that field had in an
 * older database version. Several of them can sit on one field, one for each old version.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Configuration
{
    /// <summary>
    /// Maps DB version to GulliverApplicationId
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class DBVersionToGulliverApplicationIdMapAttribute : Attribute
    {
        /// <summary>
        /// Gets the old GulliverApplicationId perspective for a given OldVersion
        /// </summary>
        public int GulliverApplicationIdInOlderVersion { get; private set; }

        /// <summary>
        /// Gets the OldVersion
        /// </summary>
        public Version OldVersion { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oldVersion">older DB Version</param>
        /// <param name="oldGulliverApplicationId">Application Id in older version</param>
        public DBVersionToGulliverApplicationIdMapAttribute(string oldVersion, int oldGulliverApplicationId)
        {
            this.GulliverApplicationIdInOlderVersion = oldGulliverApplicationId;
            // The version text is parsed by System.Version: "2.0.4" gives Major 2, Minor 0, Build
            // 4. Text that cannot be parsed throws when the attribute is constructed, that is,
            // when reflection reads it.
            this.OldVersion = new Version(oldVersion);
        }
    }
}
