/*
 * Defines an attribute, allowed once per field, that tags a field with a DatabaseConnection value
 * readable through its settable property.
 */
using System;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    [global::System.AttributeUsage(
        global::System.AttributeTargets.Field,
        AllowMultiple = false)]
    public class DatabaseConnectionInfoAttribute : Attribute
    {

        public DatabaseConnection DatabaseConnection { get; set; }

        public DatabaseConnectionInfoAttribute(DatabaseConnection dbConnection)
        {
            DatabaseConnection = dbConnection;
        }
    }
}
