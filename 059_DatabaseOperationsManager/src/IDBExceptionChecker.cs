/*
 * Contract for classifying an exception as one of three database failure kinds.
 */
using System;

namespace DatabaseOperationsManager
{
    public interface IDBExceptionChecker
    {
        bool IsConnectionFailureException(Exception ex);
        bool IsFailedOperationException(Exception ex);
        bool IsExecutionFailureException(Exception ex);
    }
}
