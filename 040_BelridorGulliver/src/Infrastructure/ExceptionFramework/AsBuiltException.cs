/*
 * A CrashReportingException subtype that adds nothing and passes its message, inner exception and
 * list of file paths straight to the base.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    /// <summary>
    /// Exception class for project as built process errors.
    /// </summary>
    [Serializable]
    public class AsBuiltException : CrashReportingException
    {
        public AsBuiltException(string message, Exception innerException, List<string> asBuiltProjectFilePath)
            : base(message, innerException, asBuiltProjectFilePath)
        {
        }
    }
}
