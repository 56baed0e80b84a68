/*
 * Provides the shared error handling for the import data objects: failures are logged and then
 * rethrown as one of the exception types the import expects.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement
{
    /// <summary>
    /// Base class for importing a DTO from MyProjects. Meant to encapsulate utility methods.
    /// </summary>
    [BelridorLogging]
    public abstract class MyProjectImportDataObjectBase
    {
        protected static ILogger<MyProjectImportDataObjectBase> Log => BelridorLogging<MyProjectImportDataObjectBase>.Log;

        /// <summary>
        /// Always logs the exception, then rethrows. For an aggregate, it throws the first inner
        /// exception as is if it is a service-request failure or timeout, and wraps any other in a
        /// BelridorException. An aggregate with no inner exceptions is logged only.
        /// </summary>
        protected void ProcessException(Exception exception, string debugLogMessage)
        {
            Log.LogError(exception, "{DebugLogMessage}", debugLogMessage);

            AggregateException aggregateException = exception as AggregateException;

            if (aggregateException != null)
            {
                aggregateException.Handle(innerException =>
                {
                    if (innerException is ServiceRequestFailureException || innerException is TimeoutException)
                    {
                        throw innerException;
                    }
                    else
                    {
                        throw new BelridorException(innerException.Message, innerException);
                    }
                });
            }
            else
            {
                if (exception is BelridorException)
                {
                    throw exception;
                }
                else
                {
                    throw new BelridorException(exception.Message, exception);
                }
            }
        }

        /// <summary>
        /// Only logs; it throws nothing, so the caller goes on with its own fallback value.
        /// </summary>
        protected void ProcessGuidParseError(string errorMsg)
        {
            var exception = new Exception(errorMsg);
            Log.LogError(exception);
        }
    }
}
