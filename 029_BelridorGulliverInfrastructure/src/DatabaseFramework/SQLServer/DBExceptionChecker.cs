/*
 * Classifies database exceptions for callers. Most checks hand the exception to a new
 * DatabaseOperationsManager.DBExceptionChecker created on each call, while the connection check
 * and the disk-space check also look at inner exceptions directly.
 */
using System;
using DatabaseOperationsManager;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    public class DBExceptionChecker
    {
        /// <summary>
        /// SqlException.Number value that IsSizeExceededError matches to report that the disk lacks
        /// space.
        /// </summary>
        private const int SpaceNotEnoughErrorNumber = 5149;

        /// <summary>
        /// Determines whether [is database connection exception] [the specified ex].
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <returns><c>true</c> if [is database connection exception] [the specified ex]; otherwise, <c>false</c>.</returns>
        public static bool IsDBConnectionException(NonBelridorException ex)
        {
            // The delegated connection-failure check receives ex.InnerException, not ex, and that
            // inner exception may be null.
            IDBExceptionChecker dbExceptionChecker = new DatabaseOperationsManager.DBExceptionChecker();
            // Only the inner exception is tested: any SqlException there counts as a connection
            // problem, whatever its number, as does a SQLTransportErrorException or anything the
            // delegated checker flags; the outer NonBelridorException itself is never inspected.
            return (ex.InnerException is SQLTransportErrorException) ||
                   (ex.InnerException is Microsoft.Data.SqlClient.SqlException) ||
                   dbExceptionChecker.IsConnectionFailureException(ex.InnerException);
        }

        /// <summary>
        /// Determines whether the exception [is failed operation exception].
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns><c>true</c> if exception [is failed operation exception]; otherwise, <c>false</c>.</returns>
        public static bool IsFailedOperationException(Exception ex)
        {
            IDBExceptionChecker dbExceptionChecker = new DatabaseOperationsManager.DBExceptionChecker();
            return dbExceptionChecker.IsFailedOperationException(ex);
        }

        /// <summary>
        /// Checks size exceeded Error condition
        /// </summary>
        /// <param name="ex">it is the current handled exeption</param>
        /// <returns>returns true if exception is because of space not available in disk</returns>
        public static bool IsSizeExceededError(Exception ex)
        {
            bool isSizeExceededError = false;
            // The SqlException must sit exactly two levels down, at
            // ex.InnerException.InnerException; one wrapped a single level or three levels deep is
            // not recognized. A null ex or a missing first inner exception yields false instead of
            // throwing.
            if (
                ex != null && ex.InnerException != null
                && ex.InnerException.InnerException is Microsoft.Data.SqlClient.SqlException
                    && ((Microsoft.Data.SqlClient.SqlException)ex.InnerException.InnerException).Number == SpaceNotEnoughErrorNumber)
            {
                isSizeExceededError = true;
            }
            return isSizeExceededError;
        }

        /// <summary>
        /// Determines whether the exception [is execution failure exception].
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns><c>true</c> if exception [is execution failure exception]; otherwise, <c>false</c>.</returns>
        public static bool IsExecutionFailureException(Exception ex)
        {
            IDBExceptionChecker dbExceptionChecker = new DatabaseOperationsManager.DBExceptionChecker();
            return dbExceptionChecker.IsExecutionFailureException(ex);
        }

        /// <summary>
        /// Determines whether the exception [is connection failure exception].
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns><c>true</c> if exception [is connection failure exception]; otherwise, <c>false</c>.</returns>
        public static bool IsConnectionFailureException(Exception ex)
        {
            // SQLDatabaseConverterCommonAlgo calls this to decide whether an unexpected exception
            // during conversion gets the same rollback handling as a SQL failure.
            IDBExceptionChecker dbExceptionChecker = new DatabaseOperationsManager.DBExceptionChecker();
            return dbExceptionChecker.IsConnectionFailureException(ex);
        }
    }
}
