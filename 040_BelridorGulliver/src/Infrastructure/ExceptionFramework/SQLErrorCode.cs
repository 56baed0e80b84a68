/*
 * The database error codes that SQLInvalidDatabaseException.SQLErrorCode carries and the start compares with: the
 * SQLite result code of a file that is not a database (SQLITE_NOTADB, 26), as the catalogue database reports it.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public enum SQLErrorCode
    {
        NOT_A_DATABASE_ERROR = 26,
    }
}
