/*
 * Holds I18N message ids and keys for generic conversion, SQL timeout and database-corruption
 * errors, together with the AppDomain property names for product type, project storage type,
 * common connection string and conversion messages.
 */
using System.Resources;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    class Constants
    {
        public const int I18nGenericConversionExceptionMessageId = 6917;

        public const int I18nGenericSqlTimeoutExceptionMessageId = 20640;

        public const string I18nProjectDatabaseCorruptedMessageKey = "errors.projectDatabase.corruption";
        public const string I18nStaticDatabaseCorruptedMessageKey = "errors.staticDatabase.corruption";
        /// <summary>
        /// The property-name constants must match, character for character, wherever the same
        /// AppDomain properties are set and read.
        /// </summary>
        public const string AppDomainPropertyNameForProductType = "ProductType";
        public const string AppDomainPropertyNameForProjectDatabaseStorageType = "ProjectDatabaseStorageType";
        public const string AppDomainPropertyNameForCommonProjectConnectionString = "CommonProjectConnectionString";
        public const string AppDomainPropertyConversionMessages = "ConversionMessages";
        public const string InvalidCreateObjectParameter = "InvalidCreateObjectParameter";
    }
}
