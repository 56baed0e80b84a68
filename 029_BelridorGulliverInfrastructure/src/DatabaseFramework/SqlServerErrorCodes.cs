/*
 * Collects SQL Server and local-database error numbers so that handlers can compare exception
 * numbers against named constants instead of literals.
 */
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    public static class SqlServerErrorCodes
    {
        /// <summary>
        /// unchecked is required because 0x89C50107 is a uint literal above int.MaxValue, and a
        /// constant cast to int will not compile without it. The stored value is therefore a
        /// negative int, and so are the two constants below.
        /// </summary>
        internal const int LocalDatabaseRuntimeError_SpecifiedIntanceNotExist = unchecked((int)0x89C50107);

        internal const int LocalDatabaseRuntimeError_InstanceStartup          = unchecked((int)0x89C5010A);

        internal const int LocalDatabaseRuntimeError_CannotCreateInstance     = unchecked((int)0x89C50118);

        // Sql TimeOut error code.  This can occur when trying to execute a sql query, when trying
        // to login, and when the pending requests actually occur if the login didn't timeout.
        internal const int SqlTimeout = -2;

        internal const int SqlSeverityClass_DatabaseIntegritySuspect = 23;

        internal const int SqlSeverityClass_HardwareFailure = 24;


        // Error 0x E9 (decimal 233): Received when Named Pipe package prematurely broken. We have faced this error 
        // when during import a .lds project file the local database
        // connection fails randamly that results into failure of import/conversion/validation/verification etc...
        internal const int NoProcessOnTheOtherEnd = 0xE9;

        internal const int Error_LogicalPageCorruption = 605;

        internal const int Error_IOFailure = 823;

        internal const int Error_PageChecksum = 824;
        
        internal const int Error_PageMarkedSuspect = 829;

        internal const int SQL_DEADLOCK_ERROR_CODE = 1205;

        internal const int InvalidDatabase = 4060;

        /// <summary>
        /// This is the only public member, so it is the only code here usable from other
        /// assemblies.
        /// </summary>
        public const int Error_FileUsedByAnotherProcess = 5120;

        internal const int Error_DatabaseInitializationFailure = 5181;

        internal const int Error_TableCorruption = 8939;

        internal const int Error_PageLatchFailure = 8966;					
    }
}
