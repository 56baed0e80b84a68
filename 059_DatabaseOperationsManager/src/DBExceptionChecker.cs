/*
 * Tells whether an exception is one of three SMO failure types, using plain type tests. Subclasses
 * also match, and a null exception yields false for every test.
 */
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System;

namespace DatabaseOperationsManager
{
    public class DBExceptionChecker : IDBExceptionChecker
    {
        public bool IsConnectionFailureException(Exception ex)
        {
            return ex is ConnectionFailureException;
        }

        public bool IsFailedOperationException(Exception ex)
        {
            return ex is FailedOperationException;
        }

        public bool IsExecutionFailureException(Exception ex)
        {
            return ex is ExecutionFailureException;
        }
    }
}
